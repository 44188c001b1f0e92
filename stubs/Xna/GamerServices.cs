// Stands in for XNA's Microsoft.Xna.Framework.GamerServices (the Xbox sign-in service), which MonoGame lacks.
// Nothing is signed in and no guide is ever shown.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public static class Guide
    {
        public static bool IsVisible
        {
            get { return false; }
        }
    }
}

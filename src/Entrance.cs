/*
 * Creates a physics body with one rectangular fixture for a store entrance and draws its texture
 * at a fixed depth. LoadContent must run before any Entrance is built, because the constructor
 * sizes the fixture from EntranceTexture.
 */
using System.Xml.Serialization;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using FarseerPhysics.Controllers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace WithFarseer
{
    public class Entrance : Wall
    {
       [XmlIgnore]
        public static Texture2D EntranceTexture;

       Fixture entranceFixture;

       public Entrance() { }

       public Entrance(Vector2 position)
        {
            // Creates a new Physics Body for the entrance, and gives it an entranceFixture.
            Body body = BodyFactory.CreateBody(GameObject.world, this);
            objBody = body;
            this.Position = position;

            // The texture's pixel size is converted to simulation units and used as the fixture's
            // full extent.
            float width = ConvertUnits.ToSimUnits(EntranceTexture.Width);
            float height = ConvertUnits.ToSimUnits(EntranceTexture.Height);

            // The rectangle covers the whole texture with its corner at the body origin. It is
            // then shifted down by 200 pixels in sim units, so the collision area sits below the
            // drawn position.
            Vertices rect = PolygonTools.CreateRectangle(width / 2f, height / 2f, new Vector2(width / 2, height / 2), 0);
            rect.Translate(new Vector2(0, ConvertUnits.ToSimUnits(200)));

            PolygonShape shape = new PolygonShape(rect, 1f);

            entranceFixture = body.CreateFixture(shape);
            entranceFixture.Friction = 0.1f;
            entranceFixture.Restitution = 0f;
        }

       public static void LoadContent(ContentManager content)
       {
           EntranceTexture = content.Load<Texture2D>(@"images\store_blank_entranceback");
        }

        public void Draw(GameCanvas canvas)
        {
            canvas.DrawWithDepth(EntranceTexture, Position, .11f);
        }



    }
}

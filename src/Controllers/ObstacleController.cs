/*
 * Holds an empty controller class with only a constructor.
 */
namespace WithFarseer.Controllers
{
    class ObstacleController
    {
        public ObstacleController()
        {
        }
    }
}

/*
 * Static obstacle in the physics world: the constructor creates a body, sizes a rectangular
 * fixture from the obstacle's texture, and records its position and pixel size. LoadContent fills
 * a shared texture dictionary keyed by parsed file name. It must run before any obstacle is
 * constructed or drawn, since both look up ObstacleType there.
 */
using System.Collections.Generic;
using System.IO;
using FarseerPhysics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Common;
using System.Xml.Serialization;

namespace WithFarseer.Obstacles
{
    public class Obstacle : GameObject
    {
        [XmlIgnore]
        public static Dictionary<string, Texture2D> ObstacleTextures = new Dictionary<string, Texture2D>();

        public string ObstacleType;
        Fixture obstacleFixture;

        /// <summary>
        /// Creates only the body; type, position and fixture stay unset.
        /// </summary>
        public Obstacle()
        {
            objBody = BodyFactory.CreateBody(world, this);    
        }

        public Obstacle(Vector2 position, string obstacleType)
        {
            Body body = BodyFactory.CreateBody(world, this);
            objBody = body;
            Position = position;
            oPosition = position;
            ObstacleType = obstacleType;
            // Half extents in simulation units for CreateRectangle; the pixel halves use integer
            // division before conversion.
            float width = ConvertUnits.ToSimUnits(ObstacleTextures[ObstacleType].Width / 2);
            float height = ConvertUnits.ToSimUnits(ObstacleTextures[ObstacleType].Height / 2);
            oWidth = ObstacleTextures[ObstacleType].Width;
            oHeight = ObstacleTextures[ObstacleType].Height;

            Vertices fixture;
            // store_coffee gets a box over the whole texture, its center offset by the half
            // extents so the box starts at the body origin. Every other type gets a box half the
            // texture's height, centered at three quarters of it: a texture 100 high is solid from
            // 50 to 100 pixels down.
            if (ObstacleType == "store_coffee")
            {
                fixture = PolygonTools.CreateRectangle(width, height, new Vector2(width, height), 0f);
            }
            else
            {
                fixture = PolygonTools.CreateRectangle(width, height / 2f, new Vector2(width, height * 3f / 2f), 0f);
            }
            
            // Density 1, low friction and no bounce.
            PolygonShape obstacleShape = new PolygonShape(fixture, 1f);
            obstacleFixture = body.CreateFixture(obstacleShape);
            obstacleFixture.Friction = 0.1f;
            obstacleFixture.Restitution = 0.0f;
            objFixture = obstacleFixture;
        }

        public static void LoadContent(ContentManager content)
        {
            // Every file in the obstacles folder under the content root becomes an entry;
            // Dictionary.Add throws on a duplicate key, so two files parsing to one name, or a
            // second call, fail.
            DirectoryInfo dirInf = new DirectoryInfo(content.RootDirectory + "//images//obstacles");

            //Grab all file info
            var imgInfo = dirInf.GetFiles("*.*");
            
            //Loop through file info
            foreach (FileInfo fI in imgInfo)
            {
                //Parse the name of the file
                string name = ParseName(fI.Name);

                //Load the texture based on name
                ObstacleTextures.Add(name, content.Load<Texture2D>("images\\obstacles\\"+name));
            }
        }

        public void Draw(GameCanvas canvas)
        {
            canvas.DrawObject(0, 0, Position, ObstacleTextures[ObstacleType], true);
        }
    }
}

/*
 * Builds physics walls sized from a texture table keyed by wall type, and draws them. LoadContent
 * fills WallTextures from every file in the content images\walls folder, so it must run before any
 * Wall is constructed or drawn. A type missing from the table throws KeyNotFoundException. The
 * type "wall_s" is handled as a top-of-wall tile, both in its collision shape and when drawn.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace WithFarseer
{
    public class Wall : GameObject
    {
        [XmlIgnore]
        public static Dictionary<string, Texture2D> WallTextures = new Dictionary<string, Texture2D>();

        public string WallType;

        Fixture wallFixture;

        public Wall()
        {
            objBody = BodyFactory.CreateBody(GameObject.world, this);
        }

        public Wall(Vector2 position, string wallType)
        {

            // Creates a new Physics Body for a wall, and gives it a WallFixture.
            Body body = BodyFactory.CreateBody(GameObject.world, this);
            objBody = body;
            this.Position = position;
            oPosition = position;
            WallType = wallType;

            // oWidth and oHeight keep the size in pixels, while width and height hold the sim-unit
            // size used for the fixture.
            float width = ConvertUnits.ToSimUnits(WallTextures[WallType].Width);
            float height = ConvertUnits.ToSimUnits(WallTextures[WallType].Height);
            oWidth = WallTextures[WallType].Width;
            oHeight = WallTextures[WallType].Height;
            Vertices rect;
            // Cut off the end of special "top-of-wall-floor" tiles.
            if (WallType == "wall_s")
            {
                // The boxes are shorter than the texture and shifted down. With a 90-pixel-tall
                // texture, wall_s collides from 24 to 96 pixels below the top, and other walls
                // from about 11 to 91.
                rect = PolygonTools.CreateRectangle(width / 2f, height / 2.5f, new Vector2(width / 2, height / 1.5f), 0);
            }
            else
            {
                rect = PolygonTools.CreateRectangle(width / 2f, height / 2.25f, new Vector2(width / 2, height / 1.75f), 0);
            }

            PolygonShape shape = new PolygonShape(rect, 1f);

            wallFixture = body.CreateFixture(shape); // Change "shape" to other shape for different behavior
            wallFixture.Friction = 0.1f;
            wallFixture.Restitution = 0f;

            objFixture = wallFixture;

        }

        public static void LoadContent(ContentManager content)
        {
            // Load textures for all walls.
            DirectoryInfo wallDir = new DirectoryInfo(content.RootDirectory + "//images//walls");
            FileInfo[] fInfo = wallDir.GetFiles("*.*");
            // ParseName turns each file name into the key. Two files that produce the same name
            // make Dictionary.Add throw.
            foreach (FileInfo file in fInfo)
            {
                string wallName = GameObject.ParseName(file.Name);
                WallTextures.Add(wallName, content.Load<Texture2D>(@"images\walls\" + wallName));
            }

        }

        public void Draw(GameCanvas canvas) // Specifying "top" bool means to draw extra top row tiles after drawing characters.
        {
            bool top = (WallType == "wall_s");
            // The texture lookup uses the same WallType key as the constructor, so an unknown type
            // fails here too.
            canvas.DrawWall(0, 0, this.Position, WallTextures[WallType], top);
        }

    }
}

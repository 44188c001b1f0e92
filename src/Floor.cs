/*
 * Draws a floor tile from a shared texture table keyed by name. The table is filled by
 * LoadContent, one entry per file in the floors folder, and must be loaded before a tile is built
 * with a type, because that constructor reads the tile's width and height from its texture. Each
 * tile keeps only its type name and position, and Draw looks the texture up again each frame.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace WithFarseer
{
    // A floor tile: drawn behind everything else, it collides with nothing.
    public class Floor : GameObject
    {
        [XmlIgnore]
        public static Dictionary<string, Texture2D> FloorTextures = new Dictionary<string, Texture2D>();

        /// <summary>
        /// The key into FloorTextures; as a public field it is written out when a level is
        /// serialized.
        /// </summary>
        public string FloorType;

        /// <summary>
        /// Parameterless, as XmlSerializer needs; it sets no type or size.
        /// </summary>
        public Floor()
        {
            objBody = BodyFactory.CreateBody(GameObject.world, this);
        }

        public Floor(Vector2 position, string floorType)
        {
            objBody = BodyFactory.CreateBody(GameObject.world, this);
            this.Position = position;
            oPosition = position;
            FloorType = floorType;
            // Throws KeyNotFoundException if LoadContent has not added this type.
            oWidth = FloorTextures[FloorType].Width;
            oHeight = FloorTextures[FloorType].Height;
        }

        public static void LoadContent(ContentManager content)
        {
            // Load textures for all floors.
            DirectoryInfo floorDir = new DirectoryInfo(content.RootDirectory + "//images//floors");
            foreach (FileInfo file in floorDir.GetFiles("*.*"))
            {
                string floorName = GameObject.ParseName(file.Name);
                // Add throws on a duplicate key, so a second LoadContent call, or two files that
                // ParseName maps to one name, raises ArgumentException.
                FloorTextures.Add(floorName, content.Load<Texture2D>(@"images\floors\" + floorName));
            }
        }

        public void Draw(GameCanvas canvas)
        {
            canvas.DrawWithDepth(FloorTextures[FloorType], Position, 1f);
        }
    }
}

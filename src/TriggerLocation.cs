/*
 * Rectangular zone that reports whether the player's position is inside it and draws itself with
 * its text through the canvas, using a font that the static LoadContent loads once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using WithFarseer.Characters;
using WithFarseer.Controllers;
using WithFarseer.Obstacles;
using WithFarseer.Levels;
using System.Xml.Serialization;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using FarseerPhysics.Collision.Shapes;

namespace WithFarseer
{
    public class TriggerLocation
    {
        public Vector2 Position;
        public Vector2 Size;
        public string Text = "";
        protected static SpriteFont font;

        public static void LoadContent(ContentManager content)
        {
            font = content.Load<SpriteFont>("font\\blackfontday");
        }

        public TriggerLocation()
        {
        }

        /// <summary>
        /// end is stored as Size, not as a corner: the zone runs from start to start+end.
        /// </summary>
        public TriggerLocation(Vector2 start, Vector2 end, string text)
        {
            Position = start;
            Size = end;
            Text = text;
        }

        public bool PlayerAtTrigger(Player player)
        {
            // Strict comparisons, so a position exactly on an edge is outside, and a zero or
            // negative Size never matches.
            if (player.Position.X > Position.X && player.Position.X < Position.X + Size.X && player.Position.Y > Position.Y && player.Position.Y < Position.Y + Size.Y)
            {
                return true; 
            }
            else
            {
                return false; 
            }
        }

        public void Draw(GameCanvas canvas, GameTime gameTime)
        {
            // font stays null until LoadContent has run.
            canvas.DrawTriggerLocation(Position, Size, Text, font);
        }
    }
}

/*
 * Player character that stores its gender and, on each update, records run and shove input, flags
 * whether it stands in any kiosk's zone of the level, and runs down a short coffee timer. It then
 * passes the movement vector on to the two-argument Update. Its head textures live in static
 * fields that LoadContent fills once.
 */
using FarseerPhysics.Dynamics;
using FarseerPhysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.Content;
using FarseerPhysics.Dynamics.Joints;
using System.Xml.Serialization;
using WithFarseer.Obstacles;
namespace WithFarseer.Characters
{
    public class Player : Character
    {
        const int IMAGE_WIDTH = 69;
        const int IMAGE_HEIGHT = 102;
        public int gender;
        public int imgWidth
        {
            get { return IMAGE_WIDTH; }
        }

        public int imgHeight
        {
            get { return IMAGE_HEIGHT; }
        }

        [XmlIgnore]
        public static Texture2D AlanHeadTexture;
        public static Texture2D AnnieHeadTexture;
        public Cop escort;
        private Body feetBody;
        private Vector2 direction = Vector2.Zero;
        private bool animateDown = false;
        [XmlIgnore]
        public bool AtKiosk = false;
        public int battleNum = 0;
        public bool PlayRegisterSound = false;

        public Player(World world, Vector2 startPos, int gender) : base(world, startPos, gender)
        {
            this.gender = gender;
        }

        public static void LoadContent(ContentManager content)
        {
            AlanHeadTexture = content.Load<Texture2D>("images//alan_head");
            AnnieHeadTexture = content.Load<Texture2D>("images//annie_head");
        }

        public void Update(GameTime gameTime, Vector2 vector, bool run, bool shove, Level level)
        {
            // RunningPrev takes the old value before Running is overwritten, so the two hold the
            // last and the current run input.
            RunningPrev = Running;
            Running = run;
            Shove = shove;
            // Cleared first so it stays false when no kiosk matches; the loop stops at the first
            // match.
            AtKiosk = false;

            foreach (Obstacle c in level.mapKiosks)
            {
                // The zone is as wide as the kiosk texture and is shifted down a quarter of its
                // height, with integer division: a texture 80 high gives Y strictly between
                // Position.Y+20 and Position.Y+100.
                if (Position.X < c.Position.X + Obstacle.ObstacleTextures[c.ObstacleType].Width && Position.X > c.Position.X && Position.Y > c.Position.Y + Obstacle.ObstacleTextures[c.ObstacleType].Height / 4 && Position.Y < c.Position.Y + (Obstacle.ObstacleTextures[c.ObstacleType].Height * 5 / 4))
                {
                    AtKiosk = true;
                    break; 
                }
            }

            if (PlayerGettingCoffee)
            {
                // Adding half the elapsed seconds means the 0.5 limit is passed after about one
                // second of game time, roughly 60 frames of 1/60 s.
                moneyTime += (float)gameTime.ElapsedGameTime.TotalSeconds / 2;

                if (moneyTime > 0.5) {
                    PlayerGettingCoffee = false;
                    moneyTime = 0;
                }
            }


            Update(gameTime, vector);
        }

        public override void Draw(GameCanvas canvas, GameTime gameTime)
        {
            base.Draw(canvas, gameTime);
        }
    }
}

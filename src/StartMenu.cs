/*
 * Runs the character-select screen and the walk-in that follows it. The first Draw overload shows
 * the backdrop, both doors and the two figures, animating whichever ones are flagged. The second
 * overload slides the doors apart by a counter and draws the chosen character. Update steps the
 * physics world, creates the chosen Character on its first call from the gender flag, and from
 * then on keeps walking it upward. LoadContent must precede any Draw, and Update must run before
 * the second overload because that overload draws chosen.
 */
using WithFarseer.Characters;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics.Dynamics;

namespace WithFarseer
{
    class StartMenu
    {
        protected static Texture2D screen;
        protected static Texture2D door;
        protected static Texture2D AnnieImage;//direction (column#) state (row#)
        protected static Texture2D AlanImage;//direction (column#) state (row#)
        /// <summary>
        /// Frame 0 is the standing frame, and the walking frames cycle from 1 through 6.
        /// </summary>
        private int frameNumAlan = 0;
        private int frameNumAnnie = 0;
        protected Vector2 anniePos;
        protected Vector2 alanPos;
        public bool annie;
        public bool alan;
        public bool init;
        public Character chosen;

        /// <summary>
        /// Seconds left before each figure's next walking frame.
        /// </summary>
        private float walkdelayAlan = 0.1f;
        private float walkdelayAnnie = 0.1f;

        public StartMenu()
        {
            // Pixel positions of the two figures. Both Draw overloads use them, and Update uses
            // them as the spawn point for the chosen Character.
            anniePos = new Vector2(707, 563);
            alanPos = new Vector2(554, 569);
            alan = false;
            annie = false;
            init = true;
        }

        public static void LoadContent(ContentManager content)
        {
            screen = content.Load<Texture2D>(@"images\startscreen");
            AlanImage = content.Load<Texture2D>(@"images\FILM STRIP_scaled");
            AnnieImage = content.Load<Texture2D>(@"images\annie");
            door = content.Load<Texture2D>(@"images\startscreen_door");
        }

        public void Update(bool gender, World world, GameTime gameTime)
        {
            // Every call, including the first, steps the world by the frame's elapsed seconds.
            world.Step((float)gameTime.ElapsedGameTime.TotalSeconds);
            
            // If gender is true the character spawns at alanPos with texture 0, otherwise at
            // anniePos with texture 2. Clearing init stops any further spawn, so later calls only
            // push the same character at (0, -1.5); setting init back to true respawns it.
            if (gender && init)
            {
                this.chosen = new Character(world, alanPos, 0);
                chosen.Update(gameTime,new Vector2(0,-1.5f));
                init = false;
            }
            else if(init)
            {
                this.chosen = new Character(world, anniePos, 2);
                chosen.Update(gameTime, new Vector2(0, -1.5f));
                init = false;
            }
            else
            {
                chosen.Update(gameTime, new Vector2(0, -1.5f));
            }
        }

        public void Draw(GameCanvas canvas, GameTime gameTime, bool alanImg, bool annieImg, bool text)
        {
            canvas.DrawWithDepth(screen, Vector2.Zero,1.0f);

            if (text)
            {
                canvas.DrawWithDepth(door, new Vector2(636, 291), 0.5f);
                canvas.DrawWithDepth(door, new Vector2(498, 291), 0.5f);

                if (alanImg)
                {
                    // The first flagged draw jumps from frame 0 to frame 1. After that, elapsed
                    // time counts walkdelay down and the frame advances every 0.1 s, wrapping from
                    // 6 back to 1. At 60 fps that is about six draws per frame.
                    if (frameNumAlan == 0)
                    {
                        frameNumAlan = 1;
                    }
                    else
                    {
                        walkdelayAlan -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (walkdelayAlan <= 0)
                        {
                            frameNumAlan += 1;
                            if (frameNumAlan > 6)
                            {
                                frameNumAlan = 1;
                            }
                            walkdelayAlan = 0.1f;
                        }
                    }
                    canvas.DrawObject(frameNumAlan, 2, alanPos, AlanImage, false);
                }
                else
                {
                    // An unflagged figure is drawn on frame 0 of row 2. Its counter is not reset,
                    // so when it is flagged again the animation resumes from where it stopped.
                    canvas.DrawObject(0, 2, alanPos, AlanImage, false);
                }
                if (annieImg)
                {
                    if (frameNumAnnie == 0)
                    {
                        frameNumAnnie = 1;
                    }
                    else
                    {
                        walkdelayAnnie -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (walkdelayAnnie <= 0)
                        {
                            frameNumAnnie += 1;
                            if (frameNumAnnie > 6) 
                            {
                                frameNumAnnie = 1;
                            }
                            walkdelayAnnie = 0.1f;
                        }
                    }
                    canvas.DrawObject(frameNumAnnie, 2, anniePos, AnnieImage, false);
                }
                else
                {
                    canvas.DrawObject(0, 2, anniePos, AnnieImage, false);
                }
                if (text)
                {
                    // The prompt is drawn at 1.5 scale at a fixed screen position.
                    canvas.DrawText(GameCanvas.font, "Choose your character", 1.5f, new Vector2(390,435), Color.Black);
                }
            }
        }

        public void Draw(GameCanvas canvas, GameTime gameTime, bool gender, int counter)
        {
            canvas.DrawWithDepth(screen, Vector2.Zero, 1.0f);

            // Each door moves 2 pixels per counter step, capped at 141. Counter 50 gives 100,
            // while counter 80 gives 160, which is clamped to 141 and leaves the doors at x = 777
            // and 357.
            float counterMove = counter * 2;
            if (counterMove > (141))
            {
                counterMove = 141;
            }
            canvas.DrawWithDepth(door, new Vector2(636 + counterMove, 291), 0.5f);
            canvas.DrawWithDepth(door, new Vector2(498 - counterMove, 291), 0.5f);

            this.chosen.Draw(canvas, gameTime);

            // With gender true, Update spawns the moving character at Alan's spot, so here the
            // idle figure drawn is the unchosen one, Annie. With gender false the reverse holds.
            if (gender)
            {
                canvas.DrawObject(0, 2, anniePos, AnnieImage, false);
            }
            else
            {
                canvas.DrawObject(0, 2, alanPos, AlanImage, false);
            }
        }
    }
}

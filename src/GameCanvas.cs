using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics;

using WithFarseer.Characters;
using WithFarseer.Miscellaneous;
using WithFarseer.Environment;

/* The GameCanvas pretty much sits on top of
 * Microsoft's SpriteBatch class. 
 * */

namespace WithFarseer
{
    public class GameCanvas
    {
        //Actual on-screen dimensions
        public const int GAME_WIDTH = 1280;
        public const int GAME_HEIGHT = 720;

        //The dimensions of the game's world.
        public const int WORLD_WIDTH = 3300;
        public const int WORLD_HEIGHT = 1425;

        protected GraphicsDeviceManager graphics;
        protected SpriteBatch spriteBatch;  //Batches Texture2D's together for optimization.

        protected Rectangle bounds;  //Bounds of the canvas; may not be used.

        //One of the main weapons of the GameCanvas;
        //We can draw any arbitrary line onto a Texture2D object.
        //Makes for easier "collision" detection for the player [see DrawLine(...) for more details].
        protected Texture2D lineTexture;  //The texture of the line.

        //Large texture objects that will take up the entirety of the game window can be loaded here.
        //"background" isn't used, but may be in the future (it was something from the past...).
        protected Texture2D background;  //Just a preload; unused.
        public Texture2D optionsMenu;  //The "Congradulations!" screen
        public Texture2D winMenu;  //The "You won! Good job you 'crook'!" screen
        public Texture2D loser_stock;  //The "You ran out of stock!" screen.
        public Texture2D loser_thief;
        public Texture2D loser_caught;

        public Texture2D underline;  //The underlining effect on the text selection text.
        protected Vector2 backgroundSize;  //Not really used...

        //Various speech bubbles not really used. In the future they may be (maybe).
        public Texture2D cop_bubble;
        public Texture2D cop_bubble1;
        public Texture2D cop_bubble2;
        public Texture2D thief_bubble;
        public Texture2D thief_bubble1;
        public Texture2D thief_bubble2;
        public Texture2D speaker_bubble;
        public Texture2D exclamation;
        public Texture2D money_sign;  //The symbol of someone giving you money.
        public Texture2D zButtonTexture;  //The symbol that prompts the player to press the Z button.
        public Texture2D credits;  //The game's credits.
        public Texture2D pause;  //The pause menu.
        public Texture2D winner_final;  //The Alan wins screen.

        public Texture2D clock;  //The clock prop.
        public Texture2D coffeeTex;  //Early-stage alert thing; may or may not be used.
        public Texture2D miranda;  // ??? No relevant use.

        public Texture2D wanted_empty; //stars
        public Texture2D wanted_blue;
        public Texture2D wanted_red;
        public Texture2D wanted_white;

        public Texture2D stamina_empty;  //The stamina bar
        public Texture2D stamina_full;

        private Texture2D rex;  //This is just a little "rectangle" sketch replacement until the globs are drawn.
        
        protected Texture2D[] message;  //Could have been part of an earlier obsolete conversation thing.

        public static SpriteFont font;  //Font for both dialogue and UI.

        private bool fullscreen;  //Whether the game is fullscreen.

        public Matrix cameraTransform;  //The camera. Used by spriteBatch.Begin(...) to draw objects in the right position.
        public Vector2 cameraPosition;  //The member function the camera uses to popular its cameraTransform (camera matrix) object.
        
        public bool IsFullscreen  //What happens when you try to call GameCanvas.IsFullscreen();
        {
            get
            {
                return fullscreen;
            }
            set
            {
                //If we're wanting to change the screen...
                if (fullscreen != value && graphics != null)
                {
                    //Prepare the backbuffer and apply to the next next drawn frame.
                    //The draw() method clears the backbuffer AFTER the frame has been drawn on the user's end,
                    //so applying change immediately will erase the frame!
                    //We want this to make it all fancy and refresh at the end of a frame =)
                    graphics.IsFullScreen = value;
                }
                fullscreen = value;
            }
        }

        /// <summary>
        /// Returns the width of the Canvas (in-game; not of the actual window).
        /// </summary>
        public int Width
        {
            get { return GAME_WIDTH; }
        }

        /// <summary>
        /// Returns the height of the Canvas (in-game; not of the actual window).
        /// </summary>
        public int Height
        {
            get { return GAME_HEIGHT; }
        }

        /// <summary>
        /// Returns the width of the world.
        /// </summary>
        public int worldWidth
        {
            get { return WORLD_WIDTH; }
        }


        /// <summary>
        /// Returns the height of the world.
        /// </summary>
        public int worldHeight
        {
            get { return WORLD_HEIGHT; }
        }

        /// <summary>
        /// Creates a new GameCanvas manager to be used in the specified Microsoft.Xna.Framework.Game.
        /// Automatically enables fullscreen mode.
        /// </summary>
        /// <param name="game">The game using this canvas.</param>
        public GameCanvas(Game game)
        {
            // XNA requires the GraphicsDeviceManager to be created in the Game constructor, before
            // Game.Initialize creates the device.
            this.graphics = new GraphicsDeviceManager(game);
            fullscreen = true;
        }

        /// <summary>
        /// Toggles whatever "fullscreen" mode the game is currently in.
        /// </summary>
        public void toggleFull()
        {
            // toggleFull applies the stored flag without inverting it, so set IsFullscreen first.
            graphics.PreferredBackBufferWidth = GAME_WIDTH;  //The "backbuffer" gets cleared on the next frame. This confers it to prepare.
            graphics.PreferredBackBufferHeight = GAME_HEIGHT;
            graphics.IsFullScreen = this.fullscreen;
            graphics.ApplyChanges();  //Wait until the next "frame" ends, then apply change.

        }

        /// <summary>
        /// Initializes a new canvas.
        /// </summary>
        /// <param name="game">The game using this canvas.</param>
        public void Initialize(Game game)
        {
            //Requests following drawings to assume all objects are formatted accordingly.
            spriteBatch = new SpriteBatch(game.GraphicsDevice);

            graphics.PreferredBackBufferWidth = GAME_WIDTH;  //Dimensions for the backbuffer; what we "draw" to at a time.
            graphics.PreferredBackBufferHeight = GAME_HEIGHT;
            graphics.IsFullScreen = this.fullscreen;
            graphics.ApplyChanges();

            //Define the line texture. This is used as a "desperate" collision checker.
            lineTexture = new Texture2D(game.GraphicsDevice, 1, 1);
            // A single white pixel that Draw stretches to any rectangle and tints with any Color.
            lineTexture.SetData(new Color[] { Color.White });
            
        }

        /// <summary>
        /// Loads the content of any of the video game's images.
        /// </summary>
        /// <param name="content">The content manager (Game.Content) used to load images.</param>
        public void LoadContent(ContentManager content)
        {
            //Load backgrounds.
            background = content.Load<Texture2D>("images\\background_hallway_new");
            font = content.Load<SpriteFont>("font\\blackfontday");
            optionsMenu = content.Load<Texture2D>("images\\options");
            underline = content.Load<Texture2D>("images\\black_line");
            cop_bubble = content.Load<Texture2D>("images\\cop_bubble");
            thief_bubble = content.Load<Texture2D>("images\\thief_bubble");
            cop_bubble1 = content.Load<Texture2D>("images\\cop_bubble1");
            thief_bubble1 = content.Load<Texture2D>("images\\thief_bubble1");
            cop_bubble2 = content.Load<Texture2D>("images\\cop_bubble2");
            thief_bubble2 = content.Load<Texture2D>("images\\thief_bubble2");
            speaker_bubble = content.Load<Texture2D>("images\\speaker_bubble");
            exclamation = content.Load<Texture2D>("images\\alan_alarm");
            money_sign = content.Load<Texture2D>("images\\gift");
            zButtonTexture = content.Load<Texture2D>("images\\z_button");
            loser_caught = content.Load<Texture2D>("images\\options_caught");
            loser_stock = content.Load<Texture2D>("images\\options_stock");
            loser_thief = content.Load<Texture2D>("images\\options_stole");
            winMenu = content.Load<Texture2D>("images\\winner");
            credits = content.Load<Texture2D>("images\\credits");
            pause = content.Load<Texture2D>("images\\pause");
            clock = content.Load<Texture2D>("images\\clock");
            coffeeTex = content.Load<Texture2D>("images\\red_money");
            miranda = content.Load<Texture2D>("images\\miranda");

            wanted_blue = content.Load<Texture2D>("images\\wanted_blue");
            wanted_red = content.Load<Texture2D>("images\\wanted_full");
            wanted_empty = content.Load<Texture2D>("images\\wanted_empty");
            wanted_white = content.Load<Texture2D>("images\\wanted_white");

            stamina_empty = content.Load<Texture2D>("images\\stamina_empty");
            stamina_full = content.Load<Texture2D>("images\\stamina_full");

            rex = new Texture2D(graphics.GraphicsDevice, 1, 1);
            rex.SetData(new Color[] { Color.White });
            winMenu = content.Load<Texture2D>("images\\winner");
            loser_caught = content.Load<Texture2D>("images\\options_caught");
            loser_stock = content.Load<Texture2D>("images\\options_stock");
            loser_thief = content.Load<Texture2D>("images\\options_stole");
            winner_final = content.Load<Texture2D>("images\\winner_final");

        }

        /// <summary>
        /// Used for map-editing; cleanly resets "canvas" to equal map-editor size.
        /// </summary>
        public void editScreen()
        {
            graphics.PreferredBackBufferWidth = GAME_WIDTH;  
            graphics.PreferredBackBufferHeight = GAME_HEIGHT;
            // The field is written directly rather than through IsFullscreen, which has the same
            // effect once ApplyChanges runs.
            fullscreen = false;
            graphics.IsFullScreen = false;
            graphics.ApplyChanges();
        }

        /// <summary>
        /// Start drawing objects (executes spriteBatch.Begin(...) for us).
        /// Map-editor version.
        /// </summary>
        public void Begin()
        {
            graphics.GraphicsDevice.Clear(Color.Black); 
            // No transform, so positions here are screen pixels.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
        }

        /// <summary>
        /// Start drawing objects, and specify if camera transformation should be applied (executes spriteBatch.Begin(...) for us).
        /// Also prepares the camera (transformMatrix)
        /// Main in-game version. 
        /// </summary>
        /// <param name="level">The level we're trying to draw in.</param>
        public void Begin(Level level)
        { 
            Player playerObject = level.player;

            //Clear background.
            graphics.GraphicsDevice.Clear(Color.Black);
            // Centers the screen on the player, offset by fractions of the sprite size. For
            // example, X=1000 and imgWidth=64 give 1000-640+48=408. Width/2 is integer division.
            cameraPosition = new Vector2(playerObject.Position.X - Width / 2 + (playerObject.imgWidth)*0.75f, playerObject.Position.Y - Height / 2 + playerObject.imgHeight*0.25f);

            float x = 0;
            float y = 0;

            //If we attempt to go beyond the bounds of Width or Height, prevent it.
            if (cameraPosition.X < level.minimumVector.X)
            {
                x = level.minimumVector.X;
            }
            else if (cameraPosition.X > level.maximumVector.X - Width)
            {
                x = level.maximumVector.X - Width;
            }
            else
            {
                x = cameraPosition.X;
            }

            if (cameraPosition.Y < level.minimumVector.Y)
            {
                y = level.minimumVector.Y;
            }
            else if (cameraPosition.Y > level.maximumVector.Y - Height)
            {
                y = level.maximumVector.Y - Height;
            }
            else
            {
                y = cameraPosition.Y;
            }
            if (playerObject.AtKiosk)
            {
                // This is the kiosk overview at scale 0.15, centered on the level. With min (0,0)
                // and max (3300,1425) the translation is (1650*0.15-640, 712.5*0.15-360) =
                // (-392.5, -253.125), so the level's midpoint lands at screen center. The clamped
                // x and y are not used here.
                cameraPosition = ((level.minimumVector + level.maximumVector) - new Vector2(Width, Height)/(0.15f))/2*0.15f;
                cameraTransform = Matrix.CreateScale(new Vector3(0.15f, 0.15f, 0)) * Matrix.CreateTranslation(new Vector3(-cameraPosition.X, -cameraPosition.Y, 0));
            }
            else
            {
                cameraTransform = Matrix.CreateScale(new Vector3(1, 1, 0)) * Matrix.CreateTranslation(new Vector3(-x, -y, 0));
            }
            // BackToFront draws higher layerDepth first, so smaller depth values appear in front.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, cameraTransform);
        }

        /// <summary>
        /// Start drawing objects (executes spriteBatch.Begin(...) for us).
        /// Overriding method, meant for smooth camera panning.
        /// </summary>
        /// <param name="playerPos">Player's position in the level.</param>
        /// <param name="zoom">Camera zoom.</param>
        /// <param name="cameraShift">Camera offset position.</param>
        public void Begin(Vector2 playerPos, float zoom, Vector2 cameraShift)
        {
            //Clear background.
            graphics.GraphicsDevice.Clear(Color.CornflowerBlue);

            // Position is scaled by zoom before the half-screen offset, because the translation is
            // applied after scaling. For example, X=1000 and zoom=2 give 2000-640=1360 before
            // cameraShift.
            cameraPosition = new Vector2(playerPos.X * zoom - Width / 2, playerPos.Y * zoom - Height / 2);
            cameraPosition += cameraShift;

            cameraTransform = Matrix.CreateScale(new Vector3(zoom, zoom, 0)) * Matrix.CreateTranslation(new Vector3(-cameraPosition.X, -cameraPosition.Y, 0));
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, cameraTransform);
        }

        /// <summary>
        /// An encapsulated method that finalizes all the things that SpriteBatch.Draw(...) normally does.
        /// This version handles inanimate/static objects. Automatically gets the dimensions of the object [image] for you.
        /// </summary>
        public void DrawObject(Texture2D image, Vector2 position, Color tint)
        {
            int width = image.Width;
            int height = image.Height;

            // Integer halves: a 101-pixel image moves 50 pixels, not 50.5.
            position.X = position.X - width / 2;
            position.Y = position.Y - height / 2;

            spriteBatch.Draw(image, position, tint);
        }

        /// <summary>
        /// An encapsulated method that finalizes all the things that SpriteBatch.Draw(...) normally does.
        /// This version handles animations/active objects whose agile sprites are dictated by two things.
        /// </summary>
        public void DrawObject(int frameNum, int dirNum, Vector2 Position, Texture2D tex, bool obstacle)
        {
            //Get the coordinates of what we want to draw; depends on the player's current state).
            int width = tex.Width / 7;
            int height = tex.Height / 4;
            // The sheet is a grid of 7 frames across by 4 directions down. The +1 moves the crop
            // one pixel right and down inside each cell.
            int x = (frameNum * (tex.Width / 7)) + 1;
            int y = (dirNum * (tex.Height / 4)) + 1;

            // Obstacles crop the full texture size and draw from their top-left corner; other
            // sprites are centered on Position.
            if (obstacle)
            {
                width = tex.Width;
                height = tex.Height;
            }

            Rectangle cropRect = new Rectangle(x, y, width, height);
            //Assuming the objects are properly spaced.
            float depth = 1.0f - Math.Min(Math.Max((Position.Y + height / 2) / 100000f, 0.00001f), 0.99999f);
            if (obstacle)
            {
                spriteBatch.Draw(tex, Position, cropRect, Color.White, 0f, Vector2.Zero, 1.0f, 
                                  SpriteEffects.None, depth);
            }       
            else
            {
                spriteBatch.Draw(tex, Position, cropRect, Color.White, 0f,
                                 new Vector2(width / 2, height / 2), 1.0f,  SpriteEffects.None, depth);
            }
        }

        /// <summary>
        /// An encapsulated method for drawing the stamina bar.
        /// </summary>
        public void DrawStamina(Texture2D tex, Texture2D back, Vector2 Position, int stamina)
        {
            // Crop width is 141 pixels plus stamina. For example, stamina=50 shows 191 pixels, and
            // a negative stamina shows fewer than 141. Depth 0.0001 puts the bar just in front of
            // its background at 0.0002.
            int narrowFactor = 141 + stamina; //this is the constant width for the full bar plus number of pixels left
            var stam_rect = new Rectangle(0, 0, narrowFactor, tex.Height);

            Rectangle back_rect = new Rectangle(0, 0, back.Width, back.Height);

            spriteBatch.Draw(tex, Position, stam_rect, Color.White, 0f, Vector2.Zero,
                                   1.0f, SpriteEffects.None, 0.0001f);

            spriteBatch.Draw(back, Position, back_rect, Color.White, 0f, Vector2.Zero,
                                   1.0f, SpriteEffects.None, 0.0002f);

        }

        /// <summary>
        /// An encapsulated method for drawing Alan's wanted stars.
        /// </summary>
        public void DrawWanted(Texture2D red, Texture2D white, Texture2D blue, Texture2D back, Vector2 Position, int wanted, int full_wanted, int wan)
        {

            // C# remainder keeps the sign, so a negative wan gives a negative value and neither
            // branch draws. For example, wan=450 gives 150 (red) and wan=451 gives 151 (blue), so
            // red shows for 151 ticks of every 300 and blue for 149.
            int screen_wan = wan % 300;

            if(wanted == full_wanted)
            {
                if (screen_wan <= 150 && screen_wan >= 0)
                {
                    spriteBatch.Draw(red, Position, new Rectangle(0, 0, red.Width, red.Height), Color.White, 0f, Vector2.Zero,
                                   1.0f, SpriteEffects.None, 0.0001f);
                }
                else if (screen_wan > 150 && screen_wan < 300)
                {
                    // The blue star is cropped using red's dimensions, so both textures are
                    // expected to be the same size.
                    spriteBatch.Draw(blue, Position, new Rectangle(0, 0, red.Width, red.Height), Color.White, 0f, Vector2.Zero,
                                   1.0f, SpriteEffects.None, 0.0001f);
                }
            }
            else
            {
                // Same cropping as the stamina bar: wanted=20 shows 161 pixels of the red stars
                // over the empty-star background.
                int narrowFactor = 141 + wanted; //this is the constant width for the full stars plus number stats
                var wan_rect = new Rectangle(0, 0, narrowFactor, red.Height);
                Rectangle back_rect = new Rectangle(0, 0, back.Width, back.Height);

                spriteBatch.Draw(red, Position, wan_rect, Color.White, 0f, Vector2.Zero,
                               1.0f, SpriteEffects.None, 0.0001f);

                spriteBatch.Draw(back, Position, back_rect, Color.White, 0f, Vector2.Zero,
                               1.0f, SpriteEffects.None, 0.0002f);
            }
        }

        /// <summary>
        /// Draw a speech bubble that utilizes multiple images.
        /// </summary>
        public void DrawSpeechBubble(int frameNum, Vector2 Position, Texture2D tex)
        {
            //Get the coordinates of what we want to draw; depends on the player's current state).
            int width = tex.Width / 6;
            // Six frames side by side in one row; depth 0 draws it in front of everything.
            int height = tex.Height / 1;
            int x = frameNum * (tex.Width / 6) + 1;
            int y = 0;

            float depth = 0f;

            Rectangle cropRect = new Rectangle(x, y, width, height);
            spriteBatch.Draw(tex, Position , cropRect, Color.White, 0f,
                                         Vector2.Zero, 1.0f, SpriteEffects.None, depth);
        }

        /// <summary>
        /// An encapsulated method that finalizes all the things that SpriteBatch.Draw(...) normally does.
        /// This version handles animations/active objects whose agile sprites are dictated by two things.
        /// </summary>
        public void DrawWall(int frameNum, int dirNum, Vector2 Position, Texture2D tex, bool ceil)
        {
            //Get the coordinates of what we want to draw; depends on the player's current state).
            int width = tex.Width / 7;
            int height = tex.Height / 4;
            int x = (frameNum * (tex.Width / 7)) + 1;
            int y = (dirNum * (tex.Height / 4)) + 1;

            // The full texture is drawn, so frameNum and dirNum only move the crop origin.
            width = tex.Width;
            height = tex.Height;

            Rectangle cropRect = new Rectangle(x, y, width, height);

            //Assuming the objects are properly spaced.
            float depth = 1.0f - Math.Min(Math.Max((Position.Y + height / 2) / 100000f, 0.00001f), 0.99999f);

            // Ceilings use fixed depth 0.01, in front of all Y-sorted sprites.
            if (ceil)
            {
                spriteBatch.Draw(tex, Position, cropRect, Color.White, 0f, Vector2.Zero, 1.0f,
                                  SpriteEffects.None, 0.01f);
            }
            else
            {
                spriteBatch.Draw(tex, Position, cropRect, Color.White, 0f, Vector2.Zero, 1.0f,
                                  SpriteEffects.None, depth);
            }
        }

        /// <summary>
        /// An encapsulated method that finalizes all the things that SpriteBatch.Draw(...) normally does.
        /// This version handles inanimate/static objects. Takes in a width and length.
        /// </summary>
        public void DrawObject(Texture2D image, Vector2 position, Vector2 scale, Color tint)
        {
            int width = image.Width;
            int height = image.Height;

            // The offset uses the unscaled size, so the image is centered on position only when
            // scale is 1.
            position.X = position.X - width / 2;
            position.Y = position.Y - height / 2;

            spriteBatch.Draw(image, position, null, tint, 0, new Vector2(0,0), scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Display someone who got stolen from. Takes in position of the object, and texture.
        /// </summary>
        public void DrawStolen(int frameNum, Vector2 Position, Texture2D tex)
        {
            // Three frames side by side; y here is a horizontal offset.
            int width = tex.Width / 3;
            int y = frameNum * (tex.Width / 3);

            Rectangle cropRect = new Rectangle(y, 0, width, tex.Height);
                
            //Assuming the objects are properly spaced.
            float depth = 1.0f - Math.Min(Math.Max((Position.Y + tex.Height / 2) / 100000f, 0.00001f), 0.99999f);

            spriteBatch.Draw(tex, Position, cropRect, Color.White, 0f, new Vector2(width / 2, tex.Height / 2), 1.0f,
                                  SpriteEffects.None, depth);

            // The exclamation sits one texture height above the sprite and shares its depth.
            spriteBatch.Draw(this.exclamation, Position 
                             - new Vector2(0, tex.Height), null, Color.White, 0f, 
                             new Vector2(exclamation.Width / 2, exclamation.Height / 2), 1.0f, 
                             SpriteEffects.None, depth);
        }

        /// <summary>
        /// Display someone who is paying you for being a good clerk!
        /// </summary>
        public void drawMoneySign(Vector2 Position, float time)
        {
            // Rises 200 pixels per unit of time, at 1.5 scale, almost at the front.
            this.spriteBatch.Draw(this.money_sign, Position - new Vector2(0, time*200), null, Color.White, 0f,
                             new Vector2(money_sign.Width / 2, money_sign.Height / 2), 1.5f,
                             SpriteEffects.None, 0.000001f);
        }

        /// <summary>
        /// Display someone who is paying you for being a good clerk!
        /// </summary>
        public void drawCoffee(Vector2 Position, float time)
        {
            this.spriteBatch.Draw(this.coffeeTex, Position - new Vector2(15,80) - new Vector2(0, time * 200), null, Color.White, 0f,
                             new Vector2(coffeeTex.Width / 2, coffeeTex.Height / 2), 1f,
                             SpriteEffects.None, 0.000001f);
        }

        public void DrawWithDepth(Texture2D texture, Vector2 position, float depth)
        {
            spriteBatch.Draw(texture, position, null, Color.White, 0f,
                 new Vector2(0, 0), 1f, SpriteEffects.None, depth);
        }

        public void DrawWithDepth(Texture2D texture, Vector2 position, float depth, float zoom)
        {
            spriteBatch.Draw(texture, position, null, Color.White, 0f,
                 new Vector2(0, 0), 1f/zoom, SpriteEffects.None, depth);
        }

        public void DrawWithScale(Texture2D texture, Vector2 position, float depth, float scale)
        {
            spriteBatch.Draw(texture, position, null, Color.White, 0f,
                 new Vector2(0, 0), scale, SpriteEffects.None, depth);
        }

        public void DrawStore(Texture2D texture, Vector2 position, Rectangle roof)
        {
            spriteBatch.Draw(texture, position, null, Color.White, 0f,
                 new Vector2(0, 0), 1f, SpriteEffects.None, 1f);
            // The texture is drawn twice: whole at the back (depth 1) and the roof region near the
            // front (0.01), so sprites pass between floor and roof.
            spriteBatch.Draw(texture, position, roof, Color.White, 0f,
                 new Vector2(0, 0), 1f, SpriteEffects.None, .01f);
        }

        public void DrawBar(Texture2D texture, Vector2 position, int amount)
        {
            // amount is out of 240. For example, 120 shows half the width; integer division rounds
            // down.
            spriteBatch.Draw(texture, position, new Rectangle(0, 0, (texture.Width * amount) / 240, texture.Height), Color.White, 0f,
                 new Vector2(0, 0), 1f, SpriteEffects.None, 0f);
        }

        public void DrawText(SpriteFont font, String text, float scale, Vector2 pos, Color color)
        {
            spriteBatch.DrawString(font, text, pos, color, 0, new Vector2(0,0), scale, SpriteEffects.None, 0f);
        }

        public void DrawText(SpriteFont font, String text, float scale, Vector2 pos, Color color, float depth)
        {
            spriteBatch.DrawString(font, text, pos, color, 0, new Vector2(0, 0), scale, SpriteEffects.None, depth);
        }

        /// <summary>
        /// Fills a rectangle with a given texture
        /// </summary>
        /// <param name="texture">Texture that is used to fill the Rectangle area. Takes any non-symmetrical shape to use (Rectangle makes more sense).</param>
        /// <param name="rect">Rectangle destination</param>
        public void DrawRectangle(Texture2D texture, Rectangle rect)
        {
            // Color.White*0.5f halves all channels, which with AlphaBlend's premultiplied alpha
            // gives 50% opacity.
            spriteBatch.Draw(texture, rect, Color.White*0.5f);
        }

        /// <summary>
        /// Temporary patch for the rectangles; they look like squares, but they're globs of yellow now!
        /// </summary>
        public void DrawRectangleLikeAMan(Vector2 position, int width, int height, Color color, float depth)
        {
            // The source rectangle reaches past the 1x1 texture. With the default clamp sampler
            // every pixel reads the single white texel, so the whole area takes color.
            spriteBatch.Draw(rex, position, new Rectangle(0, 0, width, height), color, 0.0f, 
                new Vector2(0, 0), 1, SpriteEffects.None, depth);
        }

        /// <summary>
        /// Draw a line. Technically draws a 1xN (1 by long) line, and then "spins" it
        /// on its center; so it looks like it's a line in the direction of the arrow key you pressed.
        /// </summary>
        /// <param name="start">Where the line starts.</param>
        /// <param name="end">Where the line ends.</param>
        /// <param name="zoom">How much we've zoomed onto the player.</param>
        public void DrawLine(Vector2 start, Vector2 end, float zoom)
        {
            Vector2 diff = end - start;
            float angle = (float)Math.Atan2(diff.Y, diff.X);
            // Rotation is about start because the origin is (0,0). Thickness max(1, 1/zoom) keeps
            // the line at least one screen pixel at zoom below 1.
            spriteBatch.Draw(lineTexture,
                new Rectangle((int)start.X, (int)start.Y, (int)diff.Length(), Math.Max(1, (int)(1 / zoom))),
                null,
                Color.Red, angle, new Vector2(0, 0), SpriteEffects.None, 0);
        }

        /// <summary>
        /// Shows a transparent red-colored box to represent the detection zone.
        /// </summary>
        /// <param name="start">Start corner.</param>
        /// <param name="end">End corner.</param>
        /// <param name="text">Text to display.</param>
        /// <param name="font">Font to use.</param>
        public void DrawTriggerLocation(Vector2 start, Vector2 end, String text, SpriteFont font)
        {
            // end gives the rectangle's width and height, not a second corner, and it is also the
            // wrapping bounds for the text. Depth 1e-14 keeps it in front.
            spriteBatch.Draw(lineTexture,
                new Rectangle((int)start.X, (int)start.Y, (int)end.X, (int)end.Y),
                null,
                Color.Red * 0.5f, 0, new Vector2(0, 0), SpriteEffects.None, 1e-14f);
            DrawText(font, ResizeString(end, text, 0.5f, font), 0.5f, start + new Vector2(10, 10), Color.White);
        }

        /// <summary>
        /// An encapsulated method that finalizes all the things that SpriteBatch.Draw(...) normally does.
        /// This version handles animations/active objects whose agile sprites are dictated by two things.
        /// </summary>
        public void DrawFallen(int frameNum, int dirNum, Vector2 Position, Texture2D tex, bool onFloor)
        {
            //Get the coordinates of what we want to draw; depends on the player's current state).
            int width = tex.Width / 13;
            // This sheet is 13 frames by 8 directions with no one-pixel offset. Depth uses Y+60
            // instead of half the height.
            int height = tex.Height / 8;
            int x = frameNum * width;
            int y = dirNum * height;
            Rectangle cropRect = new Rectangle(x, y, width, height);
            //Assuming the objects are properly spaced.
            float depth = 1.0f - Math.Min(Math.Max((Position.Y + 60) / 100000f, 0.00001f), 0.99999f);
            // At 0.98, fallen sprites lie behind nearly everything except floors at 1.
            if (onFloor)
                depth = .98f;

            //We want depth to be in reverse order of Position.Y
            //(To represent combining the first two dimensions of information into a single one).

            spriteBatch.Draw(tex, Position,
                cropRect, Color.White, 0, new Vector2(width / 2, height / 2 - 50), 1, SpriteEffects.None, depth);
        }

        /// <summary>
        /// Formats [breaks up] a string for a fixed area, maximum width/height bounds aside.
        /// Originally created as a patch for trigger-text, but has been extended to various dialogue-needs.
        /// </summary>
        public String ResizeString(Vector2 bounds, String input, float scale, SpriteFont font)
        {
            try
            {
                if(input.Length < 1)  //Nothing to format.
                {
                    return ""; 
                }

                int length = 0;  //Will be the length of the input.
                int premodifier = 0;
                // Grows length one word at a time while the next word still fits. Each pass moves
                // length past a space. premodifier becomes -1 when no space is left.
                while (font.MeasureString(input.Substring(0, length+premodifier)).X * scale < bounds.X && (premodifier != -1)) //return last word
                {
                    length = length + premodifier + 1;  //Make sure we're using proper format.
                    premodifier = input.Substring(length).IndexOf(' ');
                }
                if (premodifier == -1 && (font.MeasureString(input).X * scale < bounds.X))
                {
                    return input; //return the last characters
                }
                // Every recursion removes at least one character, so it ends only if bounds.X is
                // positive. With bounds.X <= 0 nothing is consumed and the recursion never stops.
                // A word wider than bounds is split after its first character.
                return (input.Substring(0, length) + " \n " + ResizeString(bounds, input.Substring(length), scale, font)); //return the text, a new line and the rest 
            }
            catch (Exception)
            {
                // Null input, or a character the font cannot measure, also ends up here and gives
                // an empty string.
                return "";  //Not enough room to format.
            }
        }


        /// <summary>
        /// Finalizes and draws everything to the screen.
        /// </summary>
        public void End()
        {
            spriteBatch.End();
        }
    }
}

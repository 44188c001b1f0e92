/*
 * Runs the whole game as one state machine over menus, tutorials, play, pause, options and the win
 * and loss screens. Each frame, Update reads input and acts on the branch for currentGameState,
 * and Draw works out a clamped camera and renders the matching screen. One Farseer world is reused
 * for every level. Its contact callbacks, hooked in Initialize, run inside world.Step and can
 * change the state mid-frame. Update and Draw share several frame counters: begin drives the level
 * intro countdown, drop slides the end panels in, counter times the character walk-in, and
 * leaveAnimCounter times the exit walk. Update writes begin and Draw reads it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xna = Microsoft.Xna.Framework;
using Input = Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using FarseerPhysics.Controllers;
using WithFarseer.Controllers;
using WithFarseer.Characters;
using WithFarseer.Obstacles;
using System.IO;

namespace WithFarseer
{
    /// <summary>
    /// XNA calls Initialize, then LoadContent, then Update and Draw on every frame. Each of those
    /// stages depends on fields that the earlier stages set.
    /// </summary>
    public class GameEngine : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        private GameCanvas canvas; // Stores all image, audio, and video information for the game

        /// <summary>
        /// Turns a level number into a Level inside the shared world. The last argument is 0 when
        /// male is set and 2 otherwise, at every call site.
        /// </summary>
        private LevelCreator levelCreator;
        private bool TimeForNewLevel = true;
        /// <summary>
        /// Null until the first CreateLevel call. Draw guards against null only when clamping the
        /// camera; the state branches dereference it directly, so they must only be reached after a
        /// level has been built.
        /// </summary>
        private Level level;
        /// <summary>
        /// The engine sets the alan, annie and init flags on this object directly whenever it
        /// leaves for a level or returns to the start menu.
        /// </summary>
        private StartMenu start;

        /// <summary>
        /// Read at the start of each Update and again in Draw. The hover underlines therefore
        /// reflect the mouse at draw time, not at update time.
        /// </summary>
        private Input.MouseState mouseState;
        /// <summary>
        /// Lets a click count only on the frame the left button goes from released to pressed. It
        /// is refreshed only in the StartMenu and Options branches. The pause, credits, game-over
        /// and winner screens test the raw pressed state instead, so holding the button down keeps
        /// triggering them.
        /// </summary>
        private Input.MouseState PreviousMouseState;
        private Point mousePosition;
        private Texture2D hoverTexture; // The start menu's hover highlight, made once in LoadContent

        /// <summary>
        /// Hit boxes are in screen pixels and are tested against the raw mouse position. The
        /// matching underlines are drawn at the camera position plus these coordinates, so the two
        /// line up on screen.
        /// </summary>
        private Rectangle resume = new Rectangle(600, 320, 250, 50); //Position of the cursor rectangle while in the pause menu
        private Rectangle optionsPause = new Rectangle(600, 225, 250, 50); //Position of the cursor rectangle while in the pause menu
        private Rectangle optionsQuit = new Rectangle(600, 410, 100, 50); //Position of the cursor rectangle while in the pause menu

        //Rectangles used in the Start Menu: Alan/Annie - New Game, LevelSelector, Options, Credits, Quit
        private Rectangle levelSelectorRect = new Rectangle(43, 226, 105, 190);
        /// <summary>
        /// alanRect and annieRect sit side by side at the bottom of the start screen. A click on
        /// either starts the walk-in toward level 1.
        /// </summary>
        private Rectangle alanRect = new Rectangle(500, 500, 115, 175);
        private Rectangle annieRect = new Rectangle(650, 500, 115, 175);
        private Rectangle exitRect = new Rectangle(950, 525, 350, 135);
        private Rectangle optionsRect = new Rectangle(0, 525, 350, 135);
        private Rectangle creditsRect = new Rectangle(0, 665, 350, 60);

        //Rectangles used in the Options Menu: On, Off, Fullscreen, Fullscreen Off, Back
        private Rectangle soundOn = new Rectangle(730, 300, 70, 50);
        private Rectangle soundOff = new Rectangle(920, 300, 110, 50);
        private Rectangle fullOn = new Rectangle(730, 400, 70, 50);
        private Rectangle fullOff = new Rectangle(920, 400, 100, 50);
        private Rectangle back = new Rectangle(240, 120, 160, 50);

        //Rectangles used in the winning screen: To Start Screen, Next Level, - Game Over
        private Rectangle retry = new Rectangle(780, 360, 170, 50);
        private Rectangle toStart = new Rectangle(320, 360, 295, 50);
        private Rectangle next = new Rectangle(700, 360, 320, 50);
        /// <summary>
        /// This is the only button on the final win panel. That panel is shown once no level
        /// remains after the current one.
        /// </summary>
        private Rectangle happyEnding = new Rectangle(554, 414, 320, 50);

        private bool init = false;

        /// <summary>
        /// Cleared at the start of every Playing frame. A value that survives into GameOver was
        /// therefore set later in that same frame, either by the stock check or by ContactStarted.
        /// DrawLoseMenu picks its image from it.
        /// </summary>
        public bool stock_loss = false; //Trigger for win-state: Too many thieves (stock-out)
        /// <summary>
        /// Set only by ContactStarted, when the player touches a cop while player.escort is set.
        /// DrawLoseMenu checks it before stock_loss.
        /// </summary>
        public bool cop_loss = false; //Trigger for win-state: Too many cops
        private bool leaveAnim = false; //Trigger for an animation that takes place on successful completion of the level
        /// <summary>
        /// Counts the frames of the exit walk. When it reaches 75, the game switches to Winner and
        /// the counter is reset to 0.
        /// </summary>
        private int leaveAnimCounter = 0;

        public string highscoreFile;

        //All game state identifiers
        enum GameState { StartMenu, Playing, PauseMenu, LevelEditor, GameOver, Options, Credits, Winner, LevelSelector, Tutorial}

        /// <summary>
        /// Selects both the Update branch and the Draw branch. Any assignment to it takes effect on
        /// the next Update, or at once for a Draw that runs later in the same frame.
        /// </summary>
        GameState currentGameState;

        /// <summary>
        /// LevelMenu.Update returns one of three results: 0 means nothing was chosen, -1 means go
        /// back to the start menu, and any other value is the level number to load.
        /// </summary>
        static int LevelSelected = 0; //Indicates whether or not a level has just been chosen

        /// <summary>
        /// Created with zero gravity, so bodies move only through what the game code sets. Level
        /// changes remove its bodies instead of creating a new world, which keeps the contact
        /// handlers attached.
        /// </summary>
        protected World world;

        static protected SpriteFont font;

        /// <summary>
        /// The vertical slide offset for the win and lose panels. Each drawn frame adds 10 until it
        /// reaches 860, and the panel is drawn at drop - 860. For example, drop 0 gives -860 (off
        /// screen above), drop 430 gives -430, and drop 860 gives 0 (in place). Each screen that
        /// enters the panels resets it to 0.
        /// </summary>
        private int drop = 0;
        /// <summary>
        /// Remembers which screen opened Options, so Back returns there. It also decides whether
        /// Options draws over the level or over the start menu, and which music track resumes when
        /// sound is turned on.
        /// </summary>
        GameState previousState;

        private bool InLevelEditorMode;
        private LevelEditor levelEditor;

        /// <summary>
        /// Read once at the top of each focused Update. The same reading is then passed to
        /// level.Update and to the player while at a kiosk.
        /// </summary>
        private InputController input;

        /// <summary>
        /// Static, and reset in Initialize and on every StartMenu frame.
        /// </summary>
        public static bool lost = false;
        public static bool lowStock = false;

        private bool gameStart = false; //To indicate if the game has started
        /// <summary>
        /// Set by the Alan or Annie click, or from LevelMenu.MaleSelected. It chooses the character
        /// code (0 or 2) for every later CreateLevel, including retry and next level.
        /// </summary>
        private bool male = false; //Alan or Annie

        /// <summary>
        /// Counts the frames after a character is clicked on the start screen. While gameStart is
        /// set, Update adds 1 per frame and the walk-in is drawn. The frame that sees counter above
        /// 100 (that is, 101) loads level 1 with its tutorial.
        /// </summary>
        private int counter = 0;

        //////////Audio//////
        private AudioManager soundGuy;
        /// <summary>
        /// The intro timeline of a level, in Update frames. From 0 to 199 the music is cut and
        /// physics is off. From 200 to 649 physics runs while level.Update receives a fixed vector,
        /// (0,-2) only from 350 to 449. From 650 the player's input is live while begin climbs to
        /// 800 and stops. Draw reads the same value to show LEVEL, READY, SET and SHOP and to play
        /// the beeps.
        /// </summary>
        private int begin = 0;
        /// <summary>
        /// Holds the item count from the previous Playing frame. Comparing against it detects the
        /// single frame on which level 1 goes from 2 to 3 items.
        /// </summary>
        private int previousNumberItemsObtained = 0;
        /////////////////////

        public static string destinationFile; //Path of the highscore file

        public LevelSelectorMenu LevelMenu; //For instantiation of LevelSelector
        public TutorialMenu Tutorial; //For instantiation of Tutorial
        /// <summary>
        /// Toggles between black and yellow every 20 begin frames. It colours the LEVEL and SHOP!!!
        /// text.
        /// </summary>
        private Color flash;

        /// <summary>
        /// The canvas is created here, before Initialize. Initialize then hands it the game, and
        /// every later stage uses it.
        /// </summary>
        public GameEngine()
        {
            Content.RootDirectory = "Content";

            canvas = new GameCanvas(this);
            // Registering the component lets base.Update drive it each frame.
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
        }

        /// <summary>
        /// Runs once before LoadContent. It builds the shared world and sets the starting state to
        /// the start menu.
        /// </summary>
        protected override void Initialize()
        {
            canvas.Initialize(this);

            world = new World(Xna.Vector2.Zero);

            input = new InputController();    

            TimeForNewLevel = true;

            levelCreator = new LevelCreator();

            InLevelEditorMode = false;

            currentGameState = GameState.StartMenu;
            start = new StartMenu();
            lost = false;
            lowStock = false;
            gameStart = false;
            counter = 0;
            drop = 0;

            // The handlers are hooked on the world that every level is built into. Because that
            // world is never replaced, they fire for all collisions in all levels.
            world.ContactManager.BeginContact += new BeginContactDelegate(ContactStarted);
            world.ContactManager.EndContact += new EndContactDelegate(ContactEnded);

            // Seeds the previous mouse state. A button already held at startup is then not read as
            // a fresh click on the first start-menu frame.
            PreviousMouseState = Input.Mouse.GetState();
            base.Initialize();
        }

        /// <summary>
        /// Each type's static LoadContent loads assets for that type. All of them must run before
        /// any instance is drawn.
        /// </summary>
        protected override void LoadContent()
        {
            // Load the graphics from the Content folder and LoadContent(ContentManager content) will be called for all objects
            canvas.LoadContent(Content);
            Player.LoadContent(Content);
            ShoppingList.LoadContent(Content);
            Character.LoadContent(Content);
            Floor.LoadContent(Content);
            Store.LoadContent(Content);
            Flower.LoadContent(Content);
            Wall.LoadContent(Content);
            Obstacle.LoadContent(Content);
            StartMenu.LoadContent(Content);
            // A 1x1 texture. The start-menu Draw writes a half-white pixel into it before
            // stretching it over the hovered button.
            hoverTexture = new Texture2D(GraphicsDevice, 1, 1, false, SurfaceFormat.Color);
            Entrance.LoadContent(Content);
            Level.LoadContent(Content);
            TriggerLocation.LoadContent(Content);
            LevelSelectorMenu.LoadContent(Content);
            TutorialMenu.LoadContent(Content);

            soundGuy = new AudioManager(Content);

            font = Content.Load<SpriteFont>("font\\blackfontday");

            // Content.RootDirectory is "Content" from the constructor, so this resolves to
            // highscore.txt inside that folder.
            destinationFile = Path.Combine(Content.RootDirectory, "highscore.txt");
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Runs one step of the current screen. Every branch works from the same mouse and input
        /// reading taken at the top of the frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            if (Microsoft.Xna.Framework.Input.GamePad.GetState(PlayerIndex.One).Buttons.Back == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                this.Exit();

            // Returning here also skips base.Update. Registered components are not updated while
            // the window lacks focus, and no counter advances.
            if (!IsActive)
            {
                // Keep the game paused when the game screen loses focus
                return;
            }

            input.ReadInput();

            mouseState = Input.Mouse.GetState();
            mousePosition = new Point(mouseState.X, mouseState.Y);

            switch (currentGameState)
            {
                // The level selector stays in this state until LevelMenu.Update returns a non-zero
                // code.
                case GameState.LevelSelector:
                    {
                        IsMouseVisible = true;
                        LevelSelected = LevelMenu.Update(mouseState);

                        if (LevelSelected != 0)
                        {
                            if (LevelSelected == -1) 
                            {
                                currentGameState = GameState.StartMenu;
                            }
                            else
                            {
                                // Levels 1 to 3 show a tutorial screen before play, and higher
                                // levels go straight to Playing. The level is built in both cases,
                                // so the tutorial can draw it behind itself.
                                if (LevelSelected <= 3)
                                {
                                    currentGameState = GameState.Tutorial;
                                    Tutorial = new TutorialMenu(LevelSelected, canvas);
                                }
                                else
                                {
                                    currentGameState = GameState.Playing;
                                }

                                TimeForNewLevel = false;
                                // The selector's own character choice sets male here. That choice
                                // then carries into retries and next levels.
                                if (LevelMenu.MaleSelected)
                                {
                                    start.alan = true;
                                    male = true;
                                    level = levelCreator.CreateLevel(LevelSelected, canvas, world, 0);
                                }
                                else
                                {
                                    start.annie = true;
                                    male = false;
                                    level = levelCreator.CreateLevel(LevelSelected, canvas, world, 2);
                                }
                            }
                        }
                        break;
                    }
                case GameState.Tutorial:
                    {
                        IsMouseVisible = true;
                        // Tutorial.Update returns false once the tutorial is finished, and play
                        // begins on the next frame.
                        if (!Tutorial.Update(mouseState, canvas))
                        {
                            currentGameState = GameState.Playing;
                        }
                        break;
                    }
                case GameState.StartMenu:
                    {
                        soundGuy.PlayMenu();
                        IsMouseVisible = true;
                        lost = false;
                        lowStock = false;

                        // After a character click, start.Update animates the walk-in for the next
                        // 101 frames. Only then is level 1 built and its tutorial shown.
                        if (gameStart) //Check to see if both characters have joined the scene
                        {
                            if (counter > 100)
                            {
                                gameStart = false;
                                counter = 0;

                                // Unlike the level selector, this path always begins at level 1
                                // and always shows its tutorial.
                                currentGameState = GameState.Tutorial;
                                Tutorial = new TutorialMenu(1, canvas);

                                TimeForNewLevel = false;
                                if (male)
                                {
                                    start.alan = true;
                                    level = levelCreator.CreateLevel(1, canvas, world, 0);
                                }
                                else
                                {
                                    start.annie = true;
                                    level = levelCreator.CreateLevel(1, canvas, world, 2);
                                }
                            }
                            else
                            {
                                start.Update(male, world, gameTime);
                                counter++;
                            }
                        }
                        else
                        {
                            // Every start-menu button requires the press edge: pressed now and
                            // released on the previous frame. Only the first matching rectangle in
                            // this order reacts.
                            if (mouseState.LeftButton == Input.ButtonState.Pressed && PreviousMouseState.LeftButton == Input.ButtonState.Released &&
                                alanRect.Contains(mousePosition))
                            {
                               
                                soundGuy.PlayClick();
                                gameStart = true;
                                male = true;
                                start.Update(true, world, gameTime);
                                // Created here so that the Winner screen, which reads
                                // LevelMenu.LevelSelection.Count, has a menu to read on this path
                                // too.
                                LevelMenu = new LevelSelectorMenu(canvas);
                            }
                            else if (mouseState.LeftButton == Input.ButtonState.Pressed && PreviousMouseState.LeftButton == Input.ButtonState.Released &&
                                optionsRect.Contains(mousePosition))
                            {
                                soundGuy.PlayClick();
                                currentGameState = GameState.Options;
                                previousState = GameState.StartMenu;
                            }
                            else if (mouseState.LeftButton == Input.ButtonState.Pressed && PreviousMouseState.LeftButton == Input.ButtonState.Released &&
                                creditsRect.Contains(mousePosition))
                            {
                                soundGuy.PlayClick();
                                currentGameState = GameState.Credits;
                            }
                            else if (mouseState.LeftButton == Input.ButtonState.Pressed && PreviousMouseState.LeftButton == Input.ButtonState.Released &&
                                annieRect.Contains(mousePosition))
                            {
                                soundGuy.PlayClick();
                                gameStart = true;
                                male = false;
                                start.Update(false, world, gameTime);
                                LevelMenu = new LevelSelectorMenu(canvas);
                            }
                            else if (mouseState.LeftButton == Input.ButtonState.Pressed && PreviousMouseState.LeftButton == Input.ButtonState.Released &&
                                exitRect.Contains(mousePosition))
                            {
                                soundGuy.PlayClick();
                                this.Exit();
                            }
                            else if (mouseState.LeftButton == Input.ButtonState.Pressed && PreviousMouseState.LeftButton == Input.ButtonState.Released &&
                                levelSelectorRect.Contains(mousePosition))
                            {
                                // No click sound plays on this button. It also clears any walk-in
                                // in progress before opening the selector.
                                LevelMenu = new LevelSelectorMenu(canvas);

                                gameStart = false;
                                counter = 0;

                                currentGameState = GameState.LevelSelector;
                            }
                        }

                        // Must stay after all the click tests. Moving it earlier would make the
                        // press edge undetectable.
                        PreviousMouseState = mouseState;
                        break;
                    }
                // Sound and fullscreen clicks stay on this screen. Only Back leaves, returning to
                // previousState.
                case GameState.Options: //Back goes to PauseMenu if "previousState" is as so, else to StartMenu
                    {
                        if (mouseState.LeftButton.Equals(Input.ButtonState.Pressed) && PreviousMouseState.LeftButton == Input.ButtonState.Released &&
                            soundOn.Contains(mousePosition))
                        {
                            soundGuy.PlayClick();
                            soundGuy.soundon = true;
                            // Resumes the track that fits where Options was opened from: in-level
                            // music for the pause menu, menu music otherwise.
                            if (previousState == GameState.PauseMenu)
                            {
                                soundGuy.PlayBossa();
                            }
                            else
                            {
                                soundGuy.PlayMenu();
                            }
                        }
                        else if (mouseState.LeftButton.Equals(Input.ButtonState.Pressed) && PreviousMouseState.LeftButton == Input.ButtonState.Released &&
                            soundOff.Contains(mousePosition))
                        {
                            soundGuy.PlayClick();
                            soundGuy.soundon = false;
                            soundGuy.CutMusic();
                        }
                        else if (mouseState.LeftButton == Input.ButtonState.Pressed && PreviousMouseState.LeftButton == Input.ButtonState.Released &&
                            fullOn.Contains(mousePosition))
                        {
                            soundGuy.PlayClick();
                            // DrawOptionsMenu underlines On or Off from canvas.IsFullscreen, so
                            // the flag is set here before toggleFull is called.
                            canvas.IsFullscreen = true;
                            canvas.toggleFull();
                        }
                        else if (mouseState.LeftButton == Input.ButtonState.Pressed && PreviousMouseState.LeftButton == Input.ButtonState.Released &&
                            fullOff.Contains(mousePosition))
                        {
                            soundGuy.PlayClick();
                            canvas.IsFullscreen = false;
                            canvas.toggleFull();
                        }
                        else if (mouseState.LeftButton.Equals(Input.ButtonState.Pressed) && PreviousMouseState.LeftButton == Input.ButtonState.Released &&
                            back.Contains(mousePosition))
                        {
                            soundGuy.PlayClick();
                            currentGameState = previousState;
                        }
                        PreviousMouseState = mouseState;
                        break;
                    }
                // Unlike Options, this has no press-edge test. Holding the button over Back counts
                // at once.
                case GameState.Credits: //Back goes to the start menu
                    {
                        if (mouseState.LeftButton.Equals(Input.ButtonState.Pressed) &&
                            back.Contains(mousePosition))
                        {
                            soundGuy.PlayClick();
                            currentGameState = GameState.StartMenu;
                            start.init = true;
                        }

                        break;
                    }
                case GameState.Playing:
                    {
                        IsMouseVisible = false;
                        // Both loss flags start each Playing frame cleared. Only a loss raised
                        // later in this frame, by the stock loop or by a contact during
                        // world.Step, reaches the GameOver screen.
                        stock_loss = false;
                        cop_loss = false;

                        SoundHelper.checkFX(level, soundGuy);

                        // The first 200 frames of a level run no physics and no level update, only
                        // silence. The LEVEL text and beeps in Draw fill this window.
                        if (begin < 200)
                        {
                            soundGuy.CutMusic();
                            begin++;
                        }
                        else if (begin < 350 && begin >= 200)
                        {
                            soundGuy.PlayBossa();
                            // From frame 200 physics steps by the real elapsed seconds, and
                            // level.Update receives a zero vector instead of player input.
                            world.Step((float)gameTime.ElapsedGameTime.TotalSeconds);
                            level.Update(gameTime, Vector2.Zero);
                            begin++;
                        }
                        else if (begin < 450 && begin >= 350)
                        {
                            world.Step((float)gameTime.ElapsedGameTime.TotalSeconds);
                            // This 100-frame window is the only intro phase in which a non-zero
                            // vector, (0,-2), is passed to level.Update. The exit walk later
                            // passes (0,2).
                            level.Update(gameTime, new Vector2(0f, -2f));
                            begin++;
                        }
                        else if (begin < 650 && begin >= 450)
                        {
                            world.Step((float)gameTime.ElapsedGameTime.TotalSeconds);
                            level.Update(gameTime, Vector2.Zero);
                            begin++;
                        }
                        else
                        {
                            // begin keeps climbing to 800 while play is live. Draw shows SHOP!!!
                            // from 650 to 799, then nothing.
                            if (begin < 800 && begin >= 650)
                            {
                                begin++;
                            }

                            // The first frame after the scripted phases removes every intro
                            // character from physics and empties the list. Play starts on the
                            // following frame.
                            if (level.intro.Count > 0)
                            {
                                foreach (WithFarseer.Characters.Character c in level.intro)
                                {
                                    level.world.RemoveBody(c.objBody);
                                }
                                level.intro.Clear();
                            }
                            else
                            {
                                // The raw key state is read here, not the InputController. Holding
                                // Escape enters the pause menu on the first frame it is seen.
                                if (Input.Keyboard.GetState().IsKeyDown(Input.Keys.Escape)) //Press Esc to pause game
                                {
                                    currentGameState = GameState.PauseMenu;

                                    IsMouseVisible = true;
                                }
                                else
                                {
                                    // After an exit is triggered, the level runs 75 more frames
                                    // with (0,2) passed to level.Update. It then switches to
                                    // Winner and resets begin, drop and the exit-walk fields.
                                    if (leaveAnim && leaveAnimCounter < 75)
                                    {
                                        world.Step((float)gameTime.ElapsedGameTime.TotalSeconds);
                                        level.Update(gameTime, new Vector2(0f, 2f));
                                        leaveAnimCounter++;
                                    }
                                    else if (leaveAnim && leaveAnimCounter >= 75)
                                    {
                                        begin = 0;
                                        currentGameState = GameState.Winner;
                                        drop = 0;
                                        leaveAnim = false;
                                        leaveAnimCounter = 0;
                                    }
                                    else
                                    {
                                        if (TimeForNewLevel)
                                        {
                                            TimeForNewLevel = false;
                                        }

                                        world.Step((float)gameTime.ElapsedGameTime.TotalSeconds);
                                        level.Update(gameTime, input);

                                        // The exit walk starts only once every listed item has
                                        // been obtained and the player stands inside the
                                        // entrance's horizontal span and below entrance.Y - 100.
                                        // For example, with the entrance at (1000, 600) and a
                                        // texture 180 wide, X must be strictly between 1000 and
                                        // 1180 and Y above 500.
                                        if (ShoppingList.itemsObtained.Count() == ShoppingList.itemsToGet.Count())
                                        {
                                            if (level.player.Position.X > level.entrance.Position.X && level.player.Position.X < level.entrance.Position.X + Entrance.EntranceTexture.Bounds.Width && level.player.Position.Y > level.entrance.Position.Y - 100)
                                            {
                                                leaveAnim = true;
                                            }
                                        }

                                        // At a kiosk, begin jumps to 800, which ends any countdown
                                        // text. The player gets an extra update with the raw input
                                        // vector, and the stock check is skipped for this frame.
                                        if (level.player.AtKiosk)
                                        {
                                            begin = 800;
                                            level.player.Update(gameTime, input.Vector, false, false, level);
                                        }
                                        else
                                        {
                                            // A store whose stock has reached 0 while its item is
                                            // still missing from the list ends the level as a
                                            // stock loss. The loop does not break, but every match
                                            // sets the same values.
                                            foreach (Store store in level.stores)
                                            {
                                                if (store.stock <= 0 && !ShoppingList.itemsObtained.Contains(store.storeItem))
                                                {
                                                    begin = 0;
                                                    drop = 0;
                                                    stock_loss = true;
                                                    currentGameState = GameState.GameOver;
                                                }
                                            }
                                        }

                                        // The player raises this flag and the engine consumes it
                                        // here. The register sound plays once per raise.
                                        if (level.player.PlayRegisterSound)
                                        {
                                            soundGuy.PlayRegister();
                                            level.player.PlayRegisterSound = false;
                                        }
                                    }

                                    // Fires once in level 1, on the frame the third item arrives.
                                    // Tutorial -1 then shows a mid-level screen, and play resumes
                                    // when it ends.
                                    if (ShoppingList.itemsObtained.Count == 3 && previousNumberItemsObtained == 2 && level.levelNumber == 1)
                                    {
                                        currentGameState = GameState.Tutorial;
                                        Tutorial = new TutorialMenu(-1, canvas);
                                    }

                                    previousNumberItemsObtained = ShoppingList.itemsObtained.Count;
                                }
                            }
                        }

                        break;
                    }
                // These buttons react to the raw pressed state with no press-edge test.
                case GameState.PauseMenu:
                    {
                        if (mouseState.LeftButton == Input.ButtonState.Pressed &&
                            resume.Contains(mousePosition))
                        {
                            soundGuy.PlayClick();
                            currentGameState = GameState.Playing;
                            IsMouseVisible = false;
                        }
                        else if (mouseState.LeftButton == Input.ButtonState.Pressed &&
                            optionsPause.Contains(mousePosition))
                        {
                            soundGuy.PlayClick();
                            previousState = GameState.PauseMenu;
                            currentGameState = GameState.Options;
                        }
                        else if (mouseState.LeftButton == Input.ButtonState.Pressed &&
                            optionsQuit.Contains(mousePosition))
                        {
                            soundGuy.PlayClick();
                            currentGameState = GameState.StartMenu;
                            begin = 0;
                            start.init = true;

                            // Removing every body empties the shared world. The next CreateLevel
                            // then starts without leftovers from this level.
                            foreach (Body b in world.BodyList)
                            {
                                world.RemoveBody(b);
                            }
                            IsMouseVisible = true;
                        }

                        break;
                    }
                // Physics runs before the editor and the level process input, as in normal play.
                case GameState.LevelEditor:
                    {
                        world.Step((float)gameTime.ElapsedGameTime.TotalSeconds);

                        levelEditor.Update(level, canvas);
                        level.LevelEditorModeUpdate(gameTime, input);

                        soundGuy.PlayMenu();

                        break;
                    }
                case GameState.GameOver:
                    {
                        // begin is held at 0 so the next level or retry starts its intro from the
                        // beginning.
                        begin = 0;
                        soundGuy.PlaySad();

                        IsMouseVisible = true;
                        if (mouseState.LeftButton.Equals(Input.ButtonState.Pressed) &&
                            retry.Contains(mousePosition))
                        {
                            soundGuy.PlayClick();

                            // The stream is opened and disposed at once, only to confirm that the
                            // level file can be opened before the world is torn down.
                            int toOpen = level.levelNumber;
                            String levelInfo = "Levels\\level_" + toOpen + ".xml";
                            TitleContainer.OpenStream(levelInfo).Dispose();

                            start.init = true;
                            foreach (Body b in world.BodyList)
                            {
                                world.RemoveBody(b);
                            }
                            // A retry goes straight to Playing with the same character. No
                            // tutorial is shown, even on levels 1 to 3.
                            if (male)
                            {
                                currentGameState = GameState.Playing;
                                start.alan = true;
                                level = levelCreator.CreateLevel(toOpen, canvas, world, 0); //male
                                TimeForNewLevel = false;
                            }
                            else
                            {
                                currentGameState = GameState.Playing;
                                start.annie = true;
                                level = levelCreator.CreateLevel(toOpen, canvas, world, 2); //female
                                TimeForNewLevel = false;
                            }

                            gameStart = false;
                            counter = 0;
                        }
                        else if (mouseState.LeftButton.Equals(Input.ButtonState.Pressed) &&
                            toStart.Contains(mousePosition))
                        {
                            soundGuy.PlayClick();
                            currentGameState = GameState.StartMenu;
                            start.init = true;
                            foreach (Body b in world.BodyList)
                            {
                                world.RemoveBody(b);
                            }
                        }

                        break;
                    }
                case GameState.Winner:
                    {
                        if (level.replace && level.levelNumber > 0)
                        {
                            int levelToChange = level.levelNumber;
                            String scoreCheck = level.score.ToString();
                            String[] lines = System.IO.File.ReadAllLines(destinationFile);

                            using (var writer = new StreamWriter(destinationFile))
                            {
                                for (int i = 1; i <= lines.Length; ++i)
                                {
                                    if (i == levelToChange)
                                    {
                                        writer.WriteLine(scoreCheck);
                                    }
                                    else
                                    {
                                        writer.WriteLine(lines[i - 1]);
                                    }
                                }
                            }
                        }

                        soundGuy.PlayHappy();

                        IsMouseVisible = true;
                        // A next level exists only while levelNumber is below the selector's level
                        // count. Otherwise only the final ending button is offered.
                        if (level.levelNumber < LevelMenu.LevelSelection.Count)
                        {
                            if (mouseState.LeftButton.Equals(Input.ButtonState.Pressed) &&
                                       toStart.Contains(mousePosition))
                            {
                                soundGuy.PlayClick();
                                currentGameState = GameState.StartMenu;
                                start.init = true;
                                foreach (Body b in world.BodyList)
                                {
                                    world.RemoveBody(b);
                                }
                            }
                            else if (mouseState.LeftButton.Equals(Input.ButtonState.Pressed) &&
                                next.Contains(mousePosition))
                            {
                                try
                                {
                                    // The timer on the finished level is reset before that level
                                    // is replaced.
                                    level.seconds = 0;
                                    level.minutes = 0;

                                    int toOpen = level.levelNumber + 1;
                                    String levelInfo = "Levels\\level_" + toOpen + ".xml";
                                    // If this level file is missing, the open throws
                                    // FileNotFoundException before any body is removed. The catch
                                    // below then sends the player to the start menu.
                                    TitleContainer.OpenStream(levelInfo).Dispose();

                                    start.init = true;
                                    foreach (Body b in world.BodyList)
                                    {
                                        world.RemoveBody(b);
                                    }

                                    // As in the level selector, levels 1 to 3 open with their
                                    // tutorial screens.
                                    if (toOpen <= 3)
                                    {
                                        currentGameState = GameState.Tutorial;
                                        Tutorial = new TutorialMenu(toOpen, canvas);
                                    }
                                    else
                                    {
                                        currentGameState = GameState.Playing;
                                    }
                                    TimeForNewLevel = false;
                                    if (male)
                                    {
                                        start.alan = true;
                                        level = levelCreator.CreateLevel(toOpen, canvas, world, 0); //male
                                    }
                                    else
                                    {
                                        start.annie = true;
                                        level = levelCreator.CreateLevel(toOpen, canvas, world, 2); //female
                                    }

                                    gameStart = false;
                                    counter = 0;
                                }
                                catch (FileNotFoundException)
                                {
                                    currentGameState = GameState.StartMenu;
                                    start.init = true;
                                    foreach (Body b in world.BodyList)
                                    {
                                        world.RemoveBody(b);
                                    }
                                    IsMouseVisible = true;
                                }
                            }
                        }
                        else
                        {
                            if (mouseState.LeftButton.Equals(Input.ButtonState.Pressed) &&
                                        happyEnding.Contains(mousePosition))
                            {
                                soundGuy.PlayClick();
                                currentGameState = GameState.StartMenu;
                                start.init = true;
                                foreach (Body b in world.BodyList)
                                {
                                    world.RemoveBody(b);
                                }
                            }
                        }

                        break;
                    }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Works out the camera used to place overlays. It then opens the canvas in the mode the
        /// screen needs and draws that screen. A single End at the bottom closes whichever Begin
        /// ran.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // Render the game to the screen
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // Read again here because the hover highlights must follow the cursor even on frames
            // where Update returned early.
            mouseState = Input.Mouse.GetState();
            mousePosition = new Point(mouseState.X, mouseState.Y);

            Vector2 camera;
            camera = new Vector2();
            // Each axis is clamped into [minimumVector, maximumVector - screen size]. For example,
            // with min X 0, max X 3000 and width 1280: -50 becomes 0, 2000 becomes 1720, and 900
            // stays 900. Overlays add this camera to their screen offsets, so they land on screen
            // while the hit boxes stay in raw screen pixels.
            if (level != null)
            {
                if (canvas.cameraPosition.X < level.minimumVector.X)
                {
                    camera.X = level.minimumVector.X;
                }
                else if (canvas.cameraPosition.X > level.maximumVector.X - canvas.Width)
                {
                    camera.X = level.maximumVector.X - canvas.Width;
                }
                else
                {
                    camera.X = canvas.cameraPosition.X;
                }

                if (canvas.cameraPosition.Y < level.minimumVector.Y)
                {
                    camera.Y = level.minimumVector.Y;
                }
                else if (canvas.cameraPosition.Y > level.maximumVector.Y - canvas.Height)
                {
                    camera.Y = level.maximumVector.Y - canvas.Height;
                }
                else
                {
                    camera.Y = canvas.cameraPosition.Y;
                }
            }
            else
            {
                camera = canvas.cameraPosition;
            }

            switch (currentGameState)
            {
                case GameState.LevelSelector:
                    {
                        canvas.Begin();
                        LevelMenu.Draw(canvas, gameTime);
                        break;
                    }

                // The level is drawn first, so the tutorial panel sits on top of it.
                case GameState.Tutorial:
                    {
                        canvas.Begin(level);
                        level.Draw(canvas, gameTime, font, true, this);
                        Tutorial.Draw(canvas, gameTime, camera);
                        break;
                    }

                case GameState.StartMenu:
                    {
                        canvas.Begin();

                        camera = Vector2.Zero;
                        // Menu music is requested from Draw as well as from Update on this screen.
                        soundGuy.PlayMenu();

                        if (gameStart)
                        {
                            start.Draw(canvas, gameTime, male, counter); //Draws the characters in, if one has clicked
                        }
                        else
                        {
                            // The hover highlight appears only while the button is up. Each hover
                            // writes the half-white pixel into hoverTexture and stretches it over
                            // that button's rectangle.
                            if (mouseState.LeftButton == Microsoft.Xna.Framework.Input.ButtonState.Released &&
                            alanRect.Contains(mousePosition))
                            {
                                Microsoft.Xna.Framework.Color[] color = new Microsoft.Xna.Framework.Color[1];
                                color[0] = Microsoft.Xna.Framework.Color.White * .5f;
                                hoverTexture.SetData<Microsoft.Xna.Framework.Color>(color);
                                canvas.DrawRectangle(hoverTexture, this.alanRect);
                                // Among the hover cases, only Alan passes true as the first flag
                                // and only Annie passes true as the second.
                                start.Draw(canvas, gameTime, true, false, true);

                            }
                            else if (mouseState.LeftButton == Microsoft.Xna.Framework.Input.ButtonState.Released &&
                                levelSelectorRect.Contains(mousePosition))
                            {
                                Microsoft.Xna.Framework.Color[] color = new Microsoft.Xna.Framework.Color[1];
                                color[0] = Microsoft.Xna.Framework.Color.White * .5f;
                                hoverTexture.SetData<Microsoft.Xna.Framework.Color>(color);
                                canvas.DrawRectangle(hoverTexture, this.levelSelectorRect);
                                start.Draw(canvas, gameTime, false, false, true);
                            }
                            else if (mouseState.LeftButton == Microsoft.Xna.Framework.Input.ButtonState.Released &&
                                optionsRect.Contains(mousePosition))
                            {
                                Microsoft.Xna.Framework.Color[] color = new Microsoft.Xna.Framework.Color[1];
                                color[0] = Microsoft.Xna.Framework.Color.White * .5f;
                                hoverTexture.SetData<Microsoft.Xna.Framework.Color>(color);
                                canvas.DrawRectangle(hoverTexture, this.optionsRect);
                                start.Draw(canvas, gameTime, false, false, true);
                            }
                            else if (mouseState.LeftButton == Microsoft.Xna.Framework.Input.ButtonState.Released &&
                                creditsRect.Contains(mousePosition))
                            {
                                Microsoft.Xna.Framework.Color[] color = new Microsoft.Xna.Framework.Color[1];
                                color[0] = Microsoft.Xna.Framework.Color.White * .5f;
                                hoverTexture.SetData<Microsoft.Xna.Framework.Color>(color);
                                canvas.DrawRectangle(hoverTexture, this.creditsRect);
                                start.Draw(canvas, gameTime, false, false, true);
                            }
                            else if (mouseState.LeftButton == Microsoft.Xna.Framework.Input.ButtonState.Released &&
                                annieRect.Contains(mousePosition))
                            {
                                Microsoft.Xna.Framework.Color[] color = new Microsoft.Xna.Framework.Color[1];
                                color[0] = Microsoft.Xna.Framework.Color.White * .5f;
                                hoverTexture.SetData<Microsoft.Xna.Framework.Color>(color);
                                canvas.DrawRectangle(hoverTexture, this.annieRect);
                                start.Draw(canvas, gameTime, false, true, true);
                            }
                            else if (mouseState.LeftButton == Microsoft.Xna.Framework.Input.ButtonState.Released &&
                                exitRect.Contains(mousePosition))
                            {
                                Microsoft.Xna.Framework.Color[] color = new Microsoft.Xna.Framework.Color[1];
                                color[0] = Microsoft.Xna.Framework.Color.White * .5f;
                                hoverTexture.SetData<Microsoft.Xna.Framework.Color>(color);
                                canvas.DrawRectangle(hoverTexture, this.exitRect);
                                start.Draw(canvas, gameTime, false, false, true);
                            }
                            else
                            {
                                start.Draw(canvas, gameTime, false, false, true);
                            }
                        }

                        break;
                    }
                case GameState.Credits:
                    {
                        canvas.Begin();
                        DrawCredits(gameTime, camera);
                        break;
                    }
                case GameState.Options:
                    {
                        // Opened from the start menu, Options uses the plain Begin with the camera
                        // at zero. Opened from pause, it draws over the level with Begin(level).
                        if (previousState == GameState.StartMenu)
                        {
                            canvas.Begin();
                            camera = Vector2.Zero;
                        }
                        else
                        {
                            canvas.Begin(level);
                        }

                        DrawOptionsMenu(gameTime, camera);

                        break;
                    }

                case GameState.Playing:
                    {
                        canvas.Begin(level);

                        level.Draw(canvas, gameTime, font, true, this);

                        // Each bubble is drawn 30 left of and 150 above the speaker's position.
                        // Drawing the speaking bubble clears speaking1, so the speaking1 bubble
                        // shows only on frames without speaking.
                        foreach (Thief thief in level.thieves)
                        {
                            if(thief.speaking)
                            {
                                if(thief.speechInt == 0)
                                    canvas.DrawWithDepth(canvas.thief_bubble, new Vector2((thief.Position.X - 30.0f), thief.Position.Y - 150.0f), 0.0f);
                                else
                                    canvas.DrawWithDepth(canvas.thief_bubble2, new Vector2((thief.Position.X - 30.0f), thief.Position.Y - 150.0f), 0.0f);
                                thief.speaking1 = false;
                            }
                            else if(thief.speaking1)
                            {
                                canvas.DrawWithDepth(canvas.thief_bubble1, new Vector2((thief.Position.X - 30.0f), thief.Position.Y - 150.0f), 0.0f);
                            }
                        }

                        foreach (Cop cop in level.cops)
                        {
                            if (cop.speaking)
                            {
                                if(cop.speechInt == 0)
                                    canvas.DrawWithDepth(canvas.cop_bubble, new Vector2((cop.Position.X - 30.0f), cop.Position.Y - 150.0f), 0.0f);
                                else
                                    canvas.DrawWithDepth(canvas.cop_bubble2, new Vector2((cop.Position.X - 30.0f), cop.Position.Y - 150.0f), 0.0f);
                                cop.speaking1 = false;
                            }
                            else if (cop.speaking1)
                            {
                                canvas.DrawWithDepth(canvas.cop_bubble1, new Vector2((cop.Position.X - 30.0f), cop.Position.Y - 150.0f), 0.0f);
                            }
                            else if (cop.readMiranda)
                            {
                                // The Miranda bubble shows only when neither speaking flag is set.
                                // Its frame comes from cop.mirandaFrame.
                                canvas.DrawSpeechBubble(cop.mirandaFrame,new Vector2((cop.Position.X - 30.0f), cop.Position.Y - 150.0f), canvas.miranda);
                            }
                        }

                        // flash flips on every draw frame where begin is a multiple of 20. If Draw
                        // runs several times at one begin value, it flips each time.
                        if (begin % 20 == 0 && begin < 999)
                        {
                            if (flash == Color.Black)
                            {
                                flash = Color.Yellow;
                            }
                            else
                            {
                                flash = Color.Black;
                            }
                        }

                        // The text windows follow the Update timeline. LEVEL shows from 50 to 199,
                        // READY from 450 to 549, SET from 550 to 649 and SHOP!!! from 650 to 799.
                        if (begin < 200 && begin >= 50)
                        {
                            canvas.DrawText(font, "LEVEL: " + level.levelNumber, 3, camera + new Vector2(400f, 100f), flash);
                        }
                        else if (begin < 550 && begin >= 450)
                        {
                            canvas.DrawText(font, "READY...", 4, camera + new Vector2(450f, 100f), Color.Black);
                        }
                        else if (begin < 650 && begin >= 550)
                        {
                            canvas.DrawText(font, "SET...", 4, camera + new Vector2(450f, 100f), Color.Black);
                        }
                        else if (begin < 800 && begin >= 650)
                        {
                            canvas.DrawText(font, "SHOP!!!", 4, camera + new Vector2(425f, 100f), flash);
                        }
                        // Low beeps play at begin 60, 80, and so on up to 180, giving seven, and
                        // then at 450 and 550. A high beep plays at 650. They are triggered from
                        // Draw, so each plays once per draw frame at that exact value.
                        if (begin >= 50 && begin < 200 && begin % 20 == 0) soundGuy.PlayLowBeep();
                        if (begin == 450 || begin == 550) soundGuy.PlayLowBeep();
                        if (begin == 650) soundGuy.PlayHighBeep();

                        break;
                    }
                case GameState.PauseMenu:
                    {
                        // Clearing AtKiosk on every pause frame stops the kiosk extra update from
                        // running when play resumes.
                        level.player.AtKiosk = false; //In case the player is in the middle of shopping

                        canvas.Begin(level);
                        DrawPauseMenu(gameTime, camera);
                        break;
                    }
                case GameState.LevelEditor:
                    {
                        float levelZoom = levelEditor.GetZoom();

                        canvas.Begin(level.player.Position, levelZoom, levelEditor.MoveCamera());

                        level.LevelEditorModeDraw(canvas, gameTime, levelZoom);

                        break;
                    }
                case GameState.GameOver:
                    {
                        canvas.Begin(level);
                        // drop reaches 860 after 86 drawn frames. The panel and its score text all
                        // share the same drop - 860 offset.
                        if (drop < 860)
                        {
                            drop += 10;
                        }
                        DrawLoseMenu(gameTime, camera + new Vector2(0f, drop - 360 - 500));
                        canvas.DrawText(GameCanvas.font, "High Score:", 1.5f, new Vector2(camera.X + 275, camera.Y + 550) + new Vector2(0, drop - 360 - 500), Color.Black);
                        canvas.DrawText(GameCanvas.font, level.highscore.ToString(), 1.5f, new Vector2(camera.X + 275, camera.Y + 600) + new Vector2(0, drop - 360 - 500), Color.Black);

                        break;
                    }
                case GameState.Winner:
                    {
                        canvas.Begin(level);
                        if (drop < 860)
                        {
                            drop += 10;
                        }
                        DrawWinMenu(gameTime, camera + new Vector2(0f, drop - 360 - 500));
                        // When the run set a new record, the left column shows the new score.
                        // Otherwise it shows the stored high score.
                        if (level.replace)
                        {
                            canvas.DrawText(GameCanvas.font, "New High Score:", 1.5f, new Vector2(camera.X + 275, camera.Y + 550) + new Vector2(0, drop - 360 - 500), Color.Black);
                            canvas.DrawText(GameCanvas.font, level.score.ToString(), 1.5f, new Vector2(camera.X + 275, camera.Y + 600) + new Vector2(0, drop - 360 - 500), Color.Black);
                        }
                        else
                        {
                            canvas.DrawText(GameCanvas.font, "High Score:", 1.5f, new Vector2(camera.X + 275, camera.Y + 550) + new Vector2(0, drop - 360 - 500), Color.Black);
                            canvas.DrawText(GameCanvas.font, level.highscore.ToString(), 1.5f, new Vector2(camera.X + 275, camera.Y + 600) + new Vector2(0, drop - 360 - 500), Color.Black);
                        }
                        canvas.DrawText(GameCanvas.font, "Your Score:", 1.5f, new Vector2(camera.X + 800, camera.Y + 550) + new Vector2(0, drop - 360 - 500), Color.Black);
                        canvas.DrawText(GameCanvas.font, level.score.ToString(), 1.5f, new Vector2(camera.X + 800, camera.Y + 600) + new Vector2(0, drop - 360 - 500), Color.Black);

                        break;
                    }
            }

            canvas.End();

            base.Draw(gameTime);
        }

        //Method for drawing the credits
        private void DrawCredits(GameTime gameTime, Vector2 tempCameraPos)
        {
            tempCameraPos = Vector2.Zero;
            start.Draw(canvas, gameTime, false, false, false);
            canvas.DrawWithScale(canvas.credits, new Vector2((int)tempCameraPos.X + 200, (int)tempCameraPos.Y + 75), 0.001f, 1.0f);

            if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                back.Contains(mousePosition))
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + back.X - 10, tempCameraPos.Y + back.Y + back.Height), 0.0f, .4f);
            }
        }

        //Method for drawing the Level Pause Menu
        private void DrawPauseMenu(GameTime gameTime, Vector2 tempCameraPos)
        {
            // Zeroing every velocity on each paused draw frame means the characters resume from
            // rest. Physics is not stepped here either way.
            foreach (Crowd c in level.crowd)
                c.Velocity = Vector2.Zero;
            foreach (Thief t in level.thieves)
                t.Velocity = Vector2.Zero;
            foreach (Cop c in level.cops)
                c.Velocity = Vector2.Zero;
            level.player.Velocity = Vector2.Zero;

            // The false argument is what the paused, options and end-panel screens pass, in place
            // of the true used during play and tutorial.
            level.Draw(canvas, gameTime, font, false, this);

            canvas.DrawWithScale(canvas.pause, new Vector2((int)tempCameraPos.X + 200, (int)tempCameraPos.Y + 75), 0.001f, 1.0f);

            if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                optionsPause.Contains(mousePosition))
            {
                // The options underline uses resume.Height as its vertical offset. Both rectangles
                // are 50 tall, so the result matches.
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + optionsPause.X, tempCameraPos.Y + optionsPause.Y + resume.Height), 0.0f, .5f);
            }
            else if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                resume.Contains(mousePosition))
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + resume.X, tempCameraPos.Y + resume.Y + resume.Height), 0.0f,.5f);
            }
            else if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                optionsQuit.Contains(mousePosition))
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + optionsQuit.X, tempCameraPos.Y + optionsQuit.Y + optionsQuit.Height), 0.0f, .5f);
            }
        }

        //Method for drawing the Options menu
        private void DrawOptionsMenu(GameTime gameTime, Vector2 tempCameraPos)
        {
            if (previousState == GameState.PauseMenu)
            {
                foreach (Crowd c in level.crowd)
                    c.Velocity = Vector2.Zero;
                foreach (Thief t in level.thieves)
                    t.Velocity = Vector2.Zero;
                foreach (Cop c in level.cops)
                    c.Velocity = Vector2.Zero;
                level.player.Velocity = Vector2.Zero;

                level.Draw(canvas, gameTime, font, false, this);

                canvas.DrawWithScale(canvas.optionsMenu, new Vector2((int)tempCameraPos.X + 200, (int)tempCameraPos.Y + 75), 0.001f, 1.0f);
            }
            else if (previousState == GameState.StartMenu)
            {
                start.Draw(canvas, gameTime, false, false, false);
                canvas.DrawWithScale(canvas.optionsMenu, new Vector2((int)tempCameraPos.X + 200, (int)tempCameraPos.Y + 75), 0.4f, 1.0f);

            }

            mousePosition = new Point(Input.Mouse.GetState().X, Input.Mouse.GetState().Y);

            // The current-setting marks come from soundGuy.soundon and canvas.IsFullscreen, which
            // the Options clicks in Update set.
            if (soundGuy.soundon)
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + soundOn.X, tempCameraPos.Y + soundOn.Y + soundOn.Height + 5), 0.0f, 0.2f);
            }
            else
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + soundOff.X + 10, tempCameraPos.Y + soundOff.Y + soundOff.Height + 5), 0.0f, 0.2f);
            }
            if (canvas.IsFullscreen)
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + fullOn.X, tempCameraPos.Y + fullOn.Y + fullOn.Height + 3), 0.0f, 0.2f);
            }
            else
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + fullOff.X + 10, tempCameraPos.Y + fullOff.Y + fullOff.Height + 3), 0.0f, 0.2f);
            }

            // Hovering a setting draws a second underline. On the already selected option it lands
            // on the same spot as the first.
            if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                soundOn.Contains(mousePosition))
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + soundOn.X, tempCameraPos.Y + soundOn.Y + soundOn.Height + 5), 0.0f, 0.2f);
            }
            else if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                soundOff.Contains(mousePosition))
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + soundOff.X + 10, tempCameraPos.Y + soundOff.Y + soundOff.Height + 5), 0.0f, 0.2f);
            }
            else if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                     fullOn.Contains(mousePosition))
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + fullOn.X, tempCameraPos.Y + fullOn.Y + fullOn.Height + 3), 0.0f, 0.2f);
            }
            else if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                     fullOff.Contains(mousePosition))
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + fullOff.X + 10, tempCameraPos.Y + fullOff.Y + fullOff.Height + 3), 0.0f, 0.2f);
            }
            else if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                back.Contains(mousePosition))
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + back.X - 10, tempCameraPos.Y + back.Y + back.Height), 0.0f, .4f);
            }
        }

        //Method for drawing the Loser menu
        private void DrawLoseMenu(GameTime gameTime, Vector2 tempCameraPos)
        {
            foreach (Crowd c in level.crowd)
                c.Velocity = Vector2.Zero;
            foreach (Thief t in level.thieves)
                t.Velocity = Vector2.Zero;
            foreach (Cop c in level.cops)
                c.Velocity = Vector2.Zero;
            level.player.Velocity = Vector2.Zero;

            level.Draw(canvas, gameTime, font, false, this);

            // The lose image is chosen in this order: cop_loss first, then stock_loss, and
            // loser_thief when neither is set.
            if (cop_loss)
            {
                canvas.DrawWithScale(canvas.loser_caught, new Vector2((int)tempCameraPos.X + 200, (int)tempCameraPos.Y + 75), 0.001f, 1.0f);
            }
            else if (stock_loss)
            {
                canvas.DrawWithScale(canvas.loser_stock, new Vector2((int)tempCameraPos.X + 200, (int)tempCameraPos.Y + 75), 0.001f, 1.0f);
            }
            else
            {
                canvas.DrawWithScale(canvas.loser_thief, new Vector2((int)tempCameraPos.X + 200, (int)tempCameraPos.Y + 75), 0.001f, 1.0f);
            }

            mousePosition = new Point(Input.Mouse.GetState().X, Input.Mouse.GetState().Y);
            if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                toStart.Contains(mousePosition))
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + toStart.X, tempCameraPos.Y + toStart.Y + toStart.Height + 5), 0.0f, .67f);
            }
            else if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                retry.Contains(mousePosition))
            {
                canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + retry.X, tempCameraPos.Y + retry.Y + retry.Height + 5), 0.0f, .36f);
            }
        }

        //Method for drawing the Winning menu
        private void DrawWinMenu(GameTime gameTime, Vector2 tempCameraPos)
        {
            foreach (Crowd c in level.crowd)
                c.Velocity = Vector2.Zero;
            foreach (Thief t in level.thieves)
                t.Velocity = Vector2.Zero;
            foreach (Cop c in level.cops)
                c.Velocity = Vector2.Zero;
            level.player.Velocity = Vector2.Zero;

            level.Draw(canvas, gameTime, font, false, this);

            // Uses the same level-count test as the Winner branch in Update, so the panel drawn
            // always matches the buttons that respond.
            if (level.levelNumber < LevelMenu.LevelSelection.Count)
            {
                canvas.DrawWithScale(canvas.winMenu, new Vector2((int)tempCameraPos.X + 200, (int)tempCameraPos.Y + 75), 0.001f, 1.0f);

                mousePosition = new Point(Input.Mouse.GetState().X, Input.Mouse.GetState().Y);
                if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                           next.Contains(mousePosition))
                {
                    canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + next.X, tempCameraPos.Y + next.Y + next.Height + 5), 0.0f, .74f);
                }
                else if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                         toStart.Contains(mousePosition))
                {
                    canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + toStart.X, tempCameraPos.Y + toStart.Y + toStart.Height + 5), 0.0f, .67f);
                }
            }
            else
            {
                canvas.DrawWithScale(canvas.winner_final, new Vector2((int)tempCameraPos.X + 200, (int)tempCameraPos.Y + 75), 0.001f, 1.0f);

                mousePosition = new Point(Input.Mouse.GetState().X, Input.Mouse.GetState().Y);
                if (mouseState.LeftButton.Equals(Input.ButtonState.Released) &&
                        happyEnding.Contains(mousePosition))
                {
                    canvas.DrawWithScale(canvas.underline, new Vector2(tempCameraPos.X + happyEnding.X, tempCameraPos.Y + happyEnding.Y + happyEnding.Height + 5), 0.0f, .67f);
                }
            }
        }

        /// <summary>
        /// Farseer calls this inside world.Step whenever two fixtures start touching. In order, it
        /// handles storefront pairing, intro pass-through, store doors and the coffee counter, and
        /// then player, thief and cop encounters. It always returns true, so it never disables a
        /// contact.
        /// </summary>
        private bool ContactStarted(Contact contact)
        {
            Body bodyA = contact.FixtureA.Body;
            Body bodyB = contact.FixtureB.Body;

            Store store = null;
            Character chacter = null;
            Fixture fixture = null;
            // When both bodies are characters, bodyB's character ends up in chacter.
            if (bodyA.UserData is Character)
            {
                chacter = (Character)bodyA.UserData;
            }
            if (bodyB.UserData is Character)
            {
                chacter = (Character)bodyB.UserData;
            }

            // Two characters touching while both are in the Store state stop colliding and record
            // each other in storeWith. The player and shopper pair is checked in both body orders.
            if (bodyA.UserData is Shopper)
            {
                Shopper shopper = (Shopper)bodyA.UserData;
                if (bodyB.UserData is Player)
                {
                    Player player = (Player)bodyB.UserData; 

                    if (shopper.CurrentState == Character.State.Store && player.CurrentState == Character.State.Store)
                    {
                        shopper.objFixture.IgnoreCollisionWith(player.objFixture);

                        shopper.storeWith.Add(player);
                        player.storeWith.Add(shopper);
                    }
                }
                else if (bodyB.UserData is Shopper)
                {
                    Shopper shopper2 = (Shopper)bodyB.UserData;

                    if (shopper.CurrentState == Character.State.Store && shopper2.CurrentState == Character.State.Store)
                    {
                        shopper.objFixture.IgnoreCollisionWith(shopper2.objFixture);

                        //Logic for characters who just walk around
                        shopper.storeWith.Add(shopper2);
                        shopper2.storeWith.Add(shopper);
                    }
                }
            }

            if (bodyB.UserData is Shopper)
            {
                Shopper shopper = (Shopper)bodyB.UserData;
                if (bodyA.UserData is Player)
                {
                    Player player = (Player)bodyA.UserData;

                    if (shopper.CurrentState == Character.State.Store && player.CurrentState == Character.State.Store)
                    {
                        shopper.objFixture.IgnoreCollisionWith(player.objFixture);

                        shopper.storeWith.Add(player);
                        player.storeWith.Add(shopper);
                    }
                }
            }

            // An intro character passes through non-intro characters, obstacles and walls. Two
            // intro characters still collide. Fixtures that are null are skipped.
            if (bodyA.UserData is Character)
            {
                Character character = (Character)bodyA.UserData;


                if (level.intro.Contains(character))
                {
                    if (bodyB.UserData is Character)
                    {
                        Character character2 = (Character)bodyB.UserData;
                        if (!level.intro.Contains(character2))
                            character.objFixture.IgnoreCollisionWith(character2.objFixture);
                    }
                        if (bodyB.UserData is Obstacle)
                        {
                            Obstacle obstacle = (Obstacle)bodyB.UserData;
                            if(obstacle.objFixture != null)
                                character.objFixture.IgnoreCollisionWith(obstacle.objFixture);
                        }
                        if (bodyB.UserData is Wall)
                        {
                            Wall wall = (Wall)bodyB.UserData;
                            if(wall.objFixture != null)
                                character.objFixture.IgnoreCollisionWith(wall.objFixture);
                        }
                }
            }

            if (bodyB.UserData is Character)
            {
                Character character = (Character)bodyB.UserData;
                if (level.intro.Contains(character))
                {
                    if (bodyA.UserData is Character)
                    {
                        Character character2 = (Character)bodyA.UserData;
                        if (!level.intro.Contains(character2))
                            character.objFixture.IgnoreCollisionWith(character2.objFixture);
                    }
                    if (bodyA.UserData is Obstacle)
                    {
                        Obstacle obstacle = (Obstacle)bodyA.UserData;
                        if (obstacle.objFixture != null)
                            character.objFixture.IgnoreCollisionWith(obstacle.objFixture);
                    }
                    if (bodyA.UserData is Wall)
                    {
                        Wall wall = (Wall)bodyA.UserData;
                        if (wall.objFixture != null)
                            character.objFixture.IgnoreCollisionWith(wall.objFixture);
                    }
                }
            }

            // fixture is taken from the store's side, so the door test below sees which part of
            // the store was hit.
            bool findStorefront = false;

            if (bodyA.UserData is Store)
            {
                store = (Store)bodyA.UserData;
                fixture = contact.FixtureA;
                findStorefront = true;
                //has it collided with a store
            }

            if (bodyB.UserData is Store)
            {
                store = (Store)bodyB.UserData;
                fixture = contact.FixtureB;
                findStorefront = true;
            }

            if (chacter != null)
            {
                if (findStorefront)
                {
                    // Only the store's Door fixture counts. The door then ignores that character
                    // so it can pass through, and enteringStore is called.
                    if (fixture == store.Door && (chacter is Player || chacter is Shopper))
                    {
                        store.Door.IgnoreCollisionWith(chacter.objFixture);

                        chacter.enteringStore(store);

                        //This is Character asking if the Player has collected their item - if so they will not send signals.
                        if (chacter is Player)
                        {
                            // The player is flagged with gotItem, and the register sound plays,
                            // only if this store's item is not yet on the obtained list.
                            if (!level.shoppingList.getItemsObtained.Contains(store.storeItem))
                            {
                                ((Player)chacter).gotItem = true;
                                soundGuy.PlayRegister();
                            }
                        }

                    }
                }
                else
                {
                    if (chacter is Player)
                    {
                        if (bodyA.UserData is Obstacle)
                        {
                            if(((Obstacle)bodyA.UserData).ObstacleType == "store_coffee")
                            {
                                // The coffee counter refills energy only when the player's Y
                                // exceeds the obstacle's Y by more than 340. For example, with the
                                // obstacle at Y 200, the player must be below Y 540.
                                if (chacter.Position.Y > ((Obstacle)bodyA.UserData).Position.Y + 340)
                                {
                                    chacter.restoreEnergy();
                                    chacter.GetCoffee = true;

                                    soundGuy.PlayCoffeeReg();
                                }
                            }
                        }
                        if (bodyB.UserData is Obstacle)
                        {
                            if (((Obstacle)bodyB.UserData).ObstacleType == "store_coffee")
                            {
                                if (chacter.Position.Y > ((Obstacle)bodyB.UserData).Position.Y + 340)
                                {
                                    chacter.restoreEnergy();
                                    chacter.GetCoffee = true;

                                    soundGuy.PlayCoffeeReg();
                                }
                            }
                        }
                    }
                }
            }

            Character characterA = null;
            Character characterB = null;

            if (bodyA.UserData is Character && bodyB.UserData is Character)
            {
                characterA = (Character)bodyA.UserData;
                characterB = (Character)bodyB.UserData;
                Thief thief = null;
                Player player = null;
                Cop cop = null;

                //This checks to see if the player is interacting with anyone - if Thief then steals the 'stock'
                if (characterA is Player || characterB is Player)
                {

                    // Shove partners are recorded both ways for any pair that includes the player.
                    // ContactEnded removes them, so the lists track current contact.
                    characterA.addShovee(characterB);
                    characterB.addShovee(characterA);

                    bool hitThief = false;
                    bool hitCop = false;
                    if (characterA is Player)
                    {
                        player = (Player)characterA;
                        if (characterB is Thief)
                            hitThief = true;
                        if (characterB is Cop)
                            hitCop = true;
                    }

                    if (characterB is Player)
                    {
                        player = (Player)characterB;
                        if (characterA is Thief)
                            hitThief = true;
                        if (characterA is Cop)
                            hitCop = true;
                    }

                    if (hitThief)
                    {
                        if (player == characterA)
                            thief = (Thief)characterB;
                        else
                            thief = (Thief)characterA;

                        // A thief steals only while the shopping list is non-empty and the thief
                        // is not already leaving.
                        if (level.shoppingList.length() > 0 && thief.currentState != Thief.State.Leaving)
                        {
                            level.thiefController.Kill(thief, player, true);
                            player.setStolen();
                        }
                    }

                    if (hitCop)
                    {
                        if (player == characterA)
                            cop = (Cop)characterB;
                        else
                            cop = (Cop)characterA;

                        // This sets GameOver from inside world.Step. The Playing branch cleared
                        // cop_loss earlier in the same frame, so the flag reaches the lose screen
                        // intact.
                        if (player.escort != null)
                        {
                            cop_loss = true;
                            drop = 0;
                            currentGameState = GameState.GameOver;
                        }
                    }
                }
                else
                {
                    // This is reached only when neither body is the player and one is a thief, so
                    // any cop found here is paired with that thief and both casts hold.
                    if (characterA is Thief || characterB is Thief)
                    {
                        bool hitCop = false;
                        if (characterA is Cop)
                        {
                            thief = (Thief)characterB;
                            cop = (Cop)characterA;
                            hitCop = true;
                        }
                        if (characterB is Cop)
                        {
                            thief = (Thief)characterA;
                            cop = (Cop)characterB;
                            hitCop = true;
                        }

                        // The thief that was touched is marked caught. Meanwhile the cop's target
                        // is given a fresh path from its own grid cell to the cell under the
                        // entrance.
                        if (hitCop && cop.target != null)
                        {
                            thief.caught = true;
                            cop.target.PathPointer = 0;
                            cop.speaking = true;
                            // The grid uses 90-pixel cells. For example, an entrance at (900, 700)
                            // with a texture 180 wide gives exit cell ((900 + 90) / 90, 720 / 90)
                            // = (11, 8).
                            int exitX = (int)(level.entrance.Position.X + Entrance.EntranceTexture.Bounds.Width / 2) / 90;
                            int exitY = (int)(level.entrance.Position.Y + 20) / 90;
                            cop.target.Path = level.pathfinder.FindPath(new Microsoft.Xna.Framework.Point((int)((cop.target.Position.X - 20) / 90), (int)((cop.target.Position.Y + 30) / 90)), new Point(exitX, exitY));
                            cop.target.goalCell = new Vector2(exitX, exitY);

                            //Begin escorting
                            cop.target.currentState = Thief.State.Leaving;
                            cop.currentState = Cop.State.Escorting;

                            // The target's timer restarts and the cop gets a walk delay of 0.2
                            // while escorting.
                            cop.target.currenttime = 0;
                            cop.walkdelay = 0.2f;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Undoes the shove pairing that ContactStarted made. It applies only to character pairs
        /// that include the player, which are the same pairs ContactStarted added.
        /// </summary>
        private void ContactEnded(Contact contact)
        {
            Body bodyA = contact.FixtureA.Body;
            Body bodyB = contact.FixtureB.Body;

            Character characterA = null;
            Character characterB = null;

            if (bodyA.UserData is Character && bodyB.UserData is Character)
            {
                characterA = (Character)bodyA.UserData;
                characterB = (Character)bodyB.UserData;

                if (characterA is Player || characterB is Player)
                {
                    characterA.removeShovee(characterB);
                    characterB.removeShovee(characterA);
                }
            }
        }
    }
}

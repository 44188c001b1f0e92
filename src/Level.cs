/*
 * Holds everything in one level: the player, the character lists with their controllers, map
 * pieces, stores, the timer and score, and the announcement state. The constructor only creates
 * the player, the empty lists and the shopping list. The controllers, entrance, camera bounds and
 * level number are assigned from outside, and Update needs copController, shopperController,
 * crowdController and thiefController set beforehand. The static LoadContent must run before Draw,
 * which draws the world, then either the zoomed-out map with store tags or the normal HUD. Draw
 * finishes with a trigger or stock announcement in a speech bubble.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using WithFarseer.Characters;
using WithFarseer.Controllers;
using WithFarseer.Obstacles;
using FarseerPhysics.Dynamics;

namespace WithFarseer
{
    /// <summary>
    /// Contains all simulation logic and game objects and that sort of thing, organized conveniently.
    /// </summary>
    public class Level
    {
        //what level is this
        public int levelNumber;

        // [HERE IS WHERE YOU NEED TO CHANGE LEVEL CONSTRUCTION] (1 of 6)
        // Each element is a collection of related objects, all of type GameObject and its descendents
        public Player player;
        /// <summary>
        /// CrowdController keeps a reference to this list object, so stores should be added to it
        /// rather than replacing it.
        /// </summary>
        public List<Store> stores;
        public List<GameObject> olist;

        //Character lists
        public List<Crowd> crowd;
        public List<Shopper> shoppers;
        public List<Thief> thieves;
        public List<Cop> cops;
        public List<Character> intro;//<--- used in intro sequence...

        //Controllers
        public CopController copController;
        public ShoppingList shoppingList;
        /// <summary>
        /// None of these controllers is created in the constructor. All but pathfinder are called
        /// from both Update overloads, so they must be assigned before the first update.
        /// </summary>
        public PathfindingController pathfinder;
        public CrowdController crowdController;
        public ShopperController shopperController;
        public ThiefController thiefController;

        //Map objects...
        public List<Floor> floorTiles;
        public List<Wall> walls;
        public List<Obstacle> obstacles;
        public List<Obstacle> mapKiosks;
        public List<TriggerLocation> triggers;
        public Entrance entrance;
        /// <summary>
        /// Together with maximumVector, this bounds the camera position used for HUD placement in
        /// Draw.
        /// </summary>
        public Vector2 minimumVector;
        public Vector2 maximumVector;

        public World world;
        /// <summary>
        /// Update compares score against this value and clears replace once score is not above it.
        /// </summary>
        public double highscore;
        public bool replace;
        /// <summary>
        /// Counts down by elapsed milliseconds in Update and drops straight to 0 once it would fall
        /// below 2000.
        /// </summary>
        public double score;
        /// <summary>
        /// minutes and seconds each accumulate the total elapsed time in their own unit; Draw shows
        /// floor(minutes) and floor(seconds % 60).
        /// </summary>
        public double minutes;
        public double seconds;
        public double highestPossible;

        //this variable manages how long you have to be in the spotlight to become wanted...
        private int wantedtimer;

        /// <summary>
        /// Places the player at (4500, 4500) facing direction 1. gender is passed through and later
        /// picks the head icon in Draw.
        /// </summary>
        public Level(World world, int gender)
        {
            // [HERE IS WHERE YOU NEED TO CHANGE LEVEL CONSTRUCTION] (2 of 6)
            this.world = world;
            // This is a static field, so every GameObject uses the world of the most recently
            // constructed level.
            GameObject.world = world;
            player = new Player(
                world,
                new Vector2(4500f, 4500f),
                gender);
            player.DirNum = 1;

            //shopping...
            stores = new List<Store>();
            shoppingList = new ShoppingList();

            //map components...
            floorTiles = new List<Floor>();
            walls = new List<Wall>();

            //list of all game objects that are added to the world...
            olist = new List<GameObject>();

            //character lists, init'ing each
            crowd = new List<Crowd>();
            shoppers = new List<Shopper>();
            thieves = new List<Thief>();
            cops = new List<Cop>();
            intro = new List<Character>();

            //objstacles n stuff
            obstacles = new List<Obstacle>();
            mapKiosks = new List<Obstacle>();
            triggers = new List<TriggerLocation>();

            //the following variables relate specifically to the high score system, which has since been removed from the game..
            replace = true;

            //the following relate to the timer and the wanted icon...
            seconds = 0;
            minutes = 0;
            wantedtimer = 0;
        }

        #region Assets

        /// <summary>
        /// These textures are shared by all levels and stay null until LoadContent runs.
        /// </summary>
        protected static Texture2D emptyCheckBox;
        protected static Texture2D checkedCheckBox;

        // The following are announcement textures...
        protected static Texture2D alarm;

        // Texture for the item store markers
        protected static Texture2D blue;
        protected static Texture2D green;
        protected static Texture2D grey;
        protected static Texture2D orange;
        protected static Texture2D pink;
        protected static Texture2D purple;
        protected static Texture2D red;
        protected static Texture2D teal;

        // Initializes the static textures
        public static void LoadContent(ContentManager content)
        {
            // Asset names are relative to the content manager's root directory.
            emptyCheckBox = content.Load<Texture2D>("images\\listbox");
            checkedCheckBox = content.Load<Texture2D>("images\\listcheck");

            alarm = content.Load<Texture2D>("images\\alan_alarm");

            // Item store markers
            blue = content.Load<Texture2D>("images\\maptag_blue");
            green = content.Load<Texture2D>("images\\maptag_green");
            grey = content.Load<Texture2D>("images\\maptag_grey");
            orange = content.Load<Texture2D>("images\\maptag_orange");
            pink = content.Load<Texture2D>("images\\maptag_pink");
            purple = content.Load<Texture2D>("images\\maptag_purple");
            red = content.Load<Texture2D>("images\\maptag_red");
            teal = content.Load<Texture2D>("images\\maptag_teal");
        }

        #endregion

        #region Update Methods...

        /// <summary>
        /// Runs one gameplay frame in a fixed order. The player moves first, then the shopping list
        /// uses the player's current store. After that come the cops, shoppers, crowd, thieves and
        /// finally the stores.
        /// </summary>
        public void Update(GameTime gameTime, InputController input)
        {
            // Accumulated milliseconds are handed to DrawWanted each frame; nothing in this class
            // resets it after construction.
            wantedtimer += gameTime.ElapsedGameTime.Milliseconds;

            //Used for the timer/scoring...
            minutes = minutes + gameTime.ElapsedGameTime.TotalMinutes;
            // This is total elapsed seconds, not the seconds part of the time; Draw takes % 60 for
            // display.
            seconds = seconds + gameTime.ElapsedGameTime.TotalSeconds;

            // Once score is at or below highscore, replace is cleared and nothing here sets it
            // back to true.
            if (score <= highscore)
            {
                replace = false;
            }

            //the time score is subtracted from the player's score...
            if (((score - gameTime.ElapsedGameTime.Milliseconds) >= 2000))
            {
                // For example, a score of 2010 with a 16 ms frame would become 1994, which is
                // under 2000, so the else branch sets it to 0.
                score = score - gameTime.ElapsedGameTime.Milliseconds;
            }
            else score = 0;

            player.Update(gameTime, input.Vector, input.Running, input.Shove, this);

            // Level
            shoppingList.Update(gameTime, player.storeIn);

            //reset linger for shopping list when caught...
            if(player.CurrentState == Character.State.Stolen)
            {
                // Clearing linger whenever the player is in the Stolen state restarts the shopping
                // list's linger count.
                shoppingList.linger = 0;
            }
            //Cop Stuff...
            copController.Update(gameTime, thieves);

            //shopper updates...
            shopperController.Update(gameTime, shoppers);
            //crowd updates...
             crowdController.Update(gameTime, crowd);

            //thief controller updates...
             thiefController.Update(gameTime,player);

            // Stores update last, after every character has moved this frame.
            foreach (Store store in stores)
            {
                store.Update(gameTime);
            }
        }

        //updated for intro sequence, and updated for string rendering...
        public void Update(GameTime gameTime, Vector2 velocity)
        {
            // This overload drives the intro sequence: the player moves by the given velocity with
            // running and shoving off. Score, timer and wanted time are not advanced, and stores
            // are not updated.
            player.Update(gameTime, velocity,false ,false, this);
            shoppingList.Update(gameTime,player.storeIn);

            copController.Update(gameTime, thieves);

            //shopper updates...
            shopperController.Update(gameTime, shoppers);
            //crowd updates...
            crowdController.Update(gameTime, crowd);

            //thief controller updates...
            thiefController.Update(gameTime, player);

            if (intro.Count > 0)
            {
                foreach (Character a in intro)
                {
                    // Intro characters walk straight up the screen, with negative Y, at their own
                    // speed, facing direction 1.
                    a.Velocity = new Vector2(0, -a.speed);
                    a.DirNum = 1;
                    a.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// In editor mode every NPC is updated with zero velocity so it stays in place. Only the
        /// player moves, with shoving disabled.
        /// </summary>
        public void LevelEditorModeUpdate(GameTime gameTime, InputController input)
        {
            foreach (Cop i in cops)
            {
                i.Velocity = Vector2.Zero;
                i.Update(gameTime, i.Velocity);
            }
            foreach (Thief i in thieves)
            {
                i.Velocity = Vector2.Zero;
                i.Update(gameTime, i.Velocity);
            }
            foreach (Crowd i in crowd)
            {
                i.Velocity = Vector2.Zero;
                i.Update(gameTime, i.Velocity);
            }
            foreach (Shopper i in shoppers)
            {
                i.Velocity = Vector2.Zero;
                i.Update(gameTime, i.Velocity);
            }
            player.Update(gameTime, input.Vector,input.Running,false, this);
        }
        #endregion

        #region Draw Method...

        // Updates the camera to the position of the given object.
        // If the object is ever near the border of the map, it won't
        // pass the border of the map.
        public void Draw(GameCanvas canvas, GameTime gameTime, SpriteFont font, bool text, Game game)
        {
            // The clamped position is used only to place HUD elements; canvas.cameraPosition
            // itself is left unchanged. For example, with maximumVector.X = 5000, a width of 1280
            // and a camera X of 4000, X becomes 3720.
            Vector2 tempCameraPos = new Vector2();
            if (canvas.cameraPosition.X < minimumVector.X)
            {
                tempCameraPos.X = minimumVector.X;
            }
            else if (canvas.cameraPosition.X > maximumVector.X - canvas.Width)
            {
                tempCameraPos.X = maximumVector.X - canvas.Width;
            }
            else
            {
                tempCameraPos.X = canvas.cameraPosition.X;
            }

            if (canvas.cameraPosition.Y < minimumVector.Y)
            {
                tempCameraPos.Y = minimumVector.Y;
            }
            else if (canvas.cameraPosition.Y > maximumVector.Y - canvas.Height)
            {
                tempCameraPos.Y = maximumVector.Y - canvas.Height;
            }
            else
            {
                tempCameraPos.Y = canvas.cameraPosition.Y;
            }

            // Draw order: floor, general objects, walls, then each character group, obstacles,
            // intro characters and the entrance.
            foreach (var i in floorTiles)
            {
                i.Draw(canvas);
            }

            foreach (var i in olist)
            {
                i.Draw(canvas, gameTime);
            }

            foreach (var i in walls)
            {
                i.Draw(canvas);
            }

            foreach (var i in crowd)
            {
                i.Draw(canvas, gameTime);
            }
            foreach (var i in shoppers)
            {
                i.Draw(canvas, gameTime);
            }
            foreach (var i in thieves)
            {
                i.Draw(canvas, gameTime);
            }
            foreach (var i in cops)
            {
                i.Draw(canvas, gameTime);
            }
            foreach (var i in obstacles)
            {
                i.Draw(canvas);
            }

            foreach (var a in intro)
            {
                a.Draw(canvas, gameTime);
            }

            if (entrance != null)
            {
                entrance.Draw(canvas);
            }

            // Stays 1 for the normal view; the kiosk branch lowers it, and the announcements below
            // use it to scale their placement.
            float iconZoom = 1;


            // Store icons 
            if (player.AtKiosk)
            {
                // At the kiosk, positions and font scales are divided by iconZoom. For example,
                // the clock text scale becomes 1.5 / 0.15 = 10.
                iconZoom = 0.15f;
                canvas.DrawWithDepth(canvas.clock, new Vector2((canvas.cameraPosition.X + 10) / iconZoom, (canvas.cameraPosition.Y + 10) / iconZoom), .001f, iconZoom);
                // Shows the time as MM:SS with zero padding; for example, minutes 3.5 and seconds
                // 210.4 give "03:30".
                canvas.DrawText(GameCanvas.font, ((Math.Floor(minutes) < 10) ? ("0" + Math.Floor(minutes)) : Math.Floor(minutes).ToString()) + ":"
                    + ((Math.Floor(seconds % 60) < 10) ? ("0" + Math.Floor(seconds % 60)) : Math.Floor(seconds % 60).ToString()), 1.5f / iconZoom, new Vector2((canvas.cameraPosition.X + 92) / iconZoom, (canvas.cameraPosition.Y + 19) / iconZoom), Color.Black);
                shoppingList.Draw(canvas, gameTime, iconZoom, tempCameraPos, this);
                // At the kiosk, stores are drawn here together with their tags; the later stock
                // loop skips drawing them in that case.
                for (int i = 0; i < stores.Count; i++)
                {
                    Store store = stores[i];
                    store.Draw(canvas, gameTime);
                    Texture2D currentTag;
                    Color tagColor;
                    // An item already on the obtained list always gets the grey tag, whatever the
                    // store's color.
                    if (shoppingList.getItemsObtained.Contains(store.storeItem))
                    {
                        currentTag = grey;
                    }
                    else if (store.ItemColor == "Red")
                    {
                        currentTag = red;
                        tagColor = Color.Red;
                    }
                    else if (store.ItemColor == "Orange")
                    {
                        currentTag = orange;
                        tagColor = Color.Orange;
                    }
                    else if (store.ItemColor == "Teal")
                    {
                        currentTag = teal;
                        tagColor = Color.Teal;
                    }
                    else if (store.ItemColor == "Green")
                    {
                        currentTag = green;
                        tagColor = Color.Green;
                    }
                    else if (store.ItemColor == "Blue")
                    {
                        currentTag = blue;
                        tagColor = Color.Blue;
                    }
                    else if (store.ItemColor == "Purple")
                    {
                        currentTag = purple;
                        tagColor = Color.Purple;
                    }
                    else
                    {
                        // Any ItemColor string not matched above, including differences in
                        // capitalization, falls back to grey.
                        currentTag = grey;
                        tagColor = Color.Gray;
                    }
                    // The tag is centred on the store's width and raised above the store by three
                    // quarters of its scaled height.
                    var stockLocation = store.Position + new Vector2(store.oWidth/2f - currentTag.Width/ (2 * iconZoom), - 3 * currentTag.Height / (4 * iconZoom));
                    canvas.DrawWithDepth(currentTag, stockLocation , 1E-13f, iconZoom);
                    // Two-digit stock counts start further left on the tag, at 1/4 of its width
                    // rather than 4/10, so the wider number stays on the tag.
                    if (store.stock >= 10)
                    {
                        canvas.DrawText(font, store.stock + "", 1 / iconZoom, stockLocation + new Vector2(currentTag.Width/4, 2 * currentTag.Height / 7) / iconZoom, Color.White);
                    }
                    else
                    {
                        canvas.DrawText(font, store.stock + "", 1 / iconZoom, stockLocation + new Vector2(4 * currentTag.Width / 10, 2 * currentTag.Height / 7) / iconZoom, Color.White);
                    }
                    
                }
                // Draws the player's icon
                
                Vector2 playerHeadIconLoc = player.Position - new Vector2((Player.AlanHeadTexture.Width / 2) * 6, (Player.AlanHeadTexture.Height / 2) * 6);
                // The head icon is drawn at 6x scale, offset by half its scaled size so it is
                // centred on the player; gender 0 selects the Alan head, any other value the Annie
                // head.
                if (player.gender == 0)
                {
                    canvas.DrawWithScale(Player.AlanHeadTexture, playerHeadIconLoc, 0f, 6f);
                } else
                {
                    canvas.DrawWithScale(Player.AnnieHeadTexture, playerHeadIconLoc, 0f, 6f);
                }
                
            }
            else
            {
                // Normal view: the clock, timer text, player and shopping list are placed relative
                // to the clamped camera position at zoom 1.
                canvas.DrawWithDepth(canvas.clock, new Vector2(tempCameraPos.X + 10, tempCameraPos.Y + 10), .001f);
                canvas.DrawText(GameCanvas.font, ((Math.Floor(minutes) < 10) ? ("0" + Math.Floor(minutes)) : Math.Floor(minutes).ToString()) + ":"
                    + ((Math.Floor(seconds % 60) < 10) ? ("0" + Math.Floor(seconds % 60)) : Math.Floor(seconds % 60).ToString()), 1.5f, new Vector2(tempCameraPos.X + 92, tempCameraPos.Y + 19), Color.Black);
                player.Draw(canvas, gameTime);
                shoppingList.Draw(canvas, gameTime, 1, tempCameraPos,this);//<-- needed to adjust where this draws...

                if (text)
                {
                    // The stamina and wanted bars sit just right of the screen centre near the
                    // bottom, with wanted stacked above stamina.
                    canvas.DrawStamina(canvas.stamina_full, canvas.stamina_empty, tempCameraPos + new Vector2(canvas.Width / 2 + 120, canvas.Height - canvas.stamina_empty.Height - 10),player.Energy);
                    canvas.DrawWanted(canvas.wanted_red, canvas.wanted_white, canvas.wanted_blue, canvas.wanted_empty, tempCameraPos + new Vector2(canvas.Width/ 2 + 120, canvas.Height - canvas.stamina_empty.Height * 2 - 20), player.threat_level, player.FULL_THREAT, wantedtimer);
                }
            }


            //Store stock announcements...            
            List<string> OutOfStockItems = new List<string>(); //<-- out of stock items...
            List<string> lowStockItems = new List<string>(); //<-- second level of notification, only show when three items are left in stock...
            // Maps an item name to its store so StockString can read the current stock count when
            // building the message.
            Dictionary<string, Store> lowStockStores = new Dictionary<string, Store>();

            foreach (Store store in stores)
            {
                // Without the kiosk view, stores are drawn here, so each store is drawn exactly
                // once per frame in either view.
                if (!player.AtKiosk)
                {
                    store.Draw(canvas, gameTime);
                }

                // Only an exact stock of 3 triggers the low-stock notice, and only for items the
                // player has not obtained yet.
                if (store.stock == 3 && !ShoppingList.itemsObtained.Contains(store.storeItem))
                {
                    try
                    {
                        // If two stores carry the same item, the second Add throws before the list
                        // Add, so the item is listed once; the exception is swallowed.
                        lowStockStores.Add(store.storeItem, store);
                        lowStockItems.Add(store.storeItem);
                    }
                    catch (ArgumentException)
                    {

                    }
                }
                // TimeOutOfStock increases once per Draw call, so each sold-out store is announced
                // for its first 300 drawn frames.
                if (store.stock == 0 && store.TimeOutOfStock < 300)
                {
                    store.TimeOutOfStock = store.TimeOutOfStock + 1;
                    OutOfStockItems.Add(store.storeItem);
                }
            }

            if (text)
            {
                if (levelNumber == 1)
                {
                    // While every item is obtained on level 1, this resets the timer to 651 each
                    // frame. The exit message therefore stays up, drawn in black because 651 is
                    // under 675, unless a trigger replaces it that frame.
                    if (ShoppingList.itemsObtained.Count == ShoppingList.itemsToGet.Count)
                    {
                        AnnouncementText = "Once you've obtained all your items, please EXIT the mall! "
                                            + "Thank you for shopping!";
                        AnnouncementTime = 651;
                    }
                }


                foreach (TriggerLocation t in triggers)
                {
                    // A trigger fires once: it shows its text for 700 frames and is removed from
                    // the list.
                    if (t.PlayerAtTrigger(player))
                    {
                        AnnouncementText = t.Text;
                        AnnouncementTime = 700;
                        triggers.Remove(t);
                        // Any second trigger with the same text is also removed, so the message
                        // cannot repeat from its twin location.
                        TriggerLocation otherT = triggers.Find(t2 => t.Text == t2.Text);
                        if (otherT != null)
                        {
                            triggers.Remove(otherT);
                        }
                        // Leaving the loop here is required, because continuing a foreach over a
                        // list that was just modified would throw.
                        break;
                    }
                }
                if (AnnouncementTime > 0)
                {
                    // Timers from 700 down to 676 give the first 25 frames, which are drawn in
                    // red; the rest are drawn in black.
                    if (AnnouncementTime > 675)
                    {
                        Announcement(tempCameraPos, canvas, AnnouncementText, font, .75f, iconZoom, Color.Red, true);
                    }
                    else Announcement(tempCameraPos, canvas, AnnouncementText, font, .75f, iconZoom, Color.Black, false);

                    // Stock announcements only appear once this counter reaches 0, so trigger and
                    // exit messages take priority.
                    AnnouncementTime--;
                }
                else StockAnnouncement(tempCameraPos, canvas, OutOfStockItems, lowStockItems, lowStockStores, font, .75f, iconZoom);
            }
        }

        /// <summary>
        /// Draws map axes from the origin to mark the top-left limit, then every object including
        /// triggers, without any HUD.
        /// </summary>
        public void LevelEditorModeDraw(GameCanvas canvas, GameTime gameTime, float zoom)
        {
            canvas.DrawLine(new Vector2(0,0), new Vector2(90000,0), zoom);
            canvas.DrawLine(new Vector2(0, 0), new Vector2(0, 90000), zoom);
            canvas.DrawText(GameCanvas.font, "This is the top left corner of the map, do not build past here", 1, new Vector2(0, 0),Color.Red);
            player.Draw(canvas, gameTime);
            foreach (var i in floorTiles)
            {
                
                i.Draw(canvas);
            }

            foreach (var i in walls)
            {
                i.Draw(canvas);
            }
            foreach (var i in stores)
            {
                i.Draw(canvas, gameTime);
            }
            foreach (var i in crowd)
            {
                i.Draw(canvas, gameTime);
            }
            foreach (var i in shoppers)
            {
                i.Draw(canvas, gameTime);
            }
            foreach (var i in thieves)
            {
                i.Draw(canvas, gameTime);
            }
            foreach (var i in cops)
            {
                i.Draw(canvas, gameTime);
            }
            foreach (var i in obstacles)
            {
                i.Draw(canvas);
            }
            foreach (var i in triggers)
            {
                i.Draw(canvas, gameTime);
            }
            if (entrance != null) entrance.Draw(canvas);
        }

        #endregion

        #region Announcements

        /// <summary>
        /// announce is recalculated by StockAnnouncement each time it runs. soldOutLast and
        /// lowStockLast hold the previous call's item lists for that comparison.
        /// </summary>
        public bool announcing = false;
        public bool announce;
        public bool justAnnounced = false;
        public List<string> soldOutLast=new List<string>();
        public List<string> lowStockLast = new List<string>();
        private string AnnouncementText;
        private int AnnouncementTime = 0;

        // New, less flexible announcement function with additional features
        public void Announcement(Vector2 tempCameraPos, GameCanvas canvas, string text, SpriteFont font, float fontSize, float zoom, Color color, bool newAnnouncement)
        {
            Vector2 timePos;
            if (zoom < 1)
            {
                timePos = (canvas.cameraPosition / zoom) + new Vector2(canvas.Width - 10, 10) / zoom - (new Vector2(canvas.speaker_bubble.Width, 0) / zoom);
            } else
            {
                timePos = tempCameraPos + new Vector2(canvas.Width - 10, 10) - new Vector2(canvas.speaker_bubble.Width, 0);
            }
                  
            canvas.DrawWithDepth(canvas.speaker_bubble, timePos, 1E-12f, zoom);
            canvas.DrawText(font, ResizeString(new Vector2(479, canvas.speaker_bubble.Height) / zoom, text, fontSize / zoom, font), fontSize / zoom, timePos + new Vector2(10, 10) / zoom, color);
        }

        //new stock announcement...
        public void StockAnnouncement(Vector2 tempCameraPos, GameCanvas canvas, List<string> OutOfStockItems, List<string> lowStockItems, Dictionary<string, Store> lowStockStores, SpriteFont font, float fontSize, float zoom)
        {
            // The change flags are only calculated when a list has one or two items; with none or
            // three or more, that list never sets announce.
            bool OutOfStockChanged = false;
            bool LowStockChanged = false;
            // Compares as sets, so the same items in a different order do not count as a change.
            if (OutOfStockItems.Any()&&OutOfStockItems.Count<3) OutOfStockChanged = !(new HashSet<string>(soldOutLast).SetEquals(OutOfStockItems)); //Any() means that there are any objects in the list, this reverses that
            if (lowStockItems.Any()&&lowStockItems.Count<3) LowStockChanged = !(new HashSet<string>(lowStockLast).SetEquals(lowStockItems)); //Any() means that there are any objects in the list, this reverses that
            if (OutOfStockChanged || LowStockChanged) announce = true; else announce = false;
            // Copies are taken before the message building below removes entries from the caller's
            // lists.
            soldOutLast = new List<string>(OutOfStockItems);
            lowStockLast = new List<string>(lowStockItems);
            Vector2 timePos;
            if (zoom < 1)
            {
                timePos = (canvas.cameraPosition / zoom) + new Vector2(canvas.Width, 0) / zoom - (new Vector2(canvas.speaker_bubble.Width, 0) / zoom);
            }
            else
            {
                timePos = tempCameraPos + new Vector2(canvas.Width, 0) - new Vector2(canvas.speaker_bubble.Width, 0);
            }
            // Out-of-stock items take precedence, and low-stock items are only announced when
            // nothing is sold out.
            if (OutOfStockItems.Count > 0)
            {
                canvas.DrawWithDepth(canvas.speaker_bubble, timePos, 1E-12f, zoom);
                string text = "";
                if (OutOfStockItems.Count > 2)
                {
                    // All but the last two items get "s, " appended. For example, Hat, Shoe and
                    // Sock give "Hats, Shoes and Socks are out of stock…".
                    while (OutOfStockItems.Count > 2)
                    {
                        text = text + OutOfStockItems[0] + "s, ";
                        OutOfStockItems.RemoveAt(0);
                    }
                    text = text + OutOfStockItems[0] + "s and " + OutOfStockItems[1] + "s are out of stock, hope you were able to get them!";
                }
                else if (OutOfStockItems.Count == 2)
                {
                    text = OutOfStockItems[0] + "s and " + OutOfStockItems[1] + "s are out of stock, hope you were able to get them!";
                }
                else
                { 
                    text = OutOfStockItems[0] + "s are out of stock, hope you were able to get one!";
                }
                canvas.DrawText(font, ResizeString(new Vector2(479, canvas.speaker_bubble.Height) / zoom, text, fontSize / zoom, font), fontSize / zoom, timePos + new Vector2(10, 10) / zoom, Color.Black);
            } else if (lowStockItems.Count > 0)
            {
                canvas.DrawWithDepth(canvas.speaker_bubble, timePos, 1E-12f, zoom);
                // Each entry is built by StockString, so text like "Only 3 Hats and 3 Shoes are
                // left in stock…" reads stock from the matching store.
                string text = "Only ";
                if (lowStockItems.Count > 2)
                {
                    while (lowStockItems.Count > 2)
                    {
                        text = text + StockString(lowStockItems, lowStockStores, 0) + ", ";
                        lowStockItems.RemoveAt(0);
                    }
                    text = text + StockString(lowStockItems, lowStockStores, 0) + " and " + StockString(lowStockItems, lowStockStores, 1) + " are left in stock, get them while you can!";
                }
                else if (lowStockItems.Count == 2)
                {
                    text = text + StockString(lowStockItems, lowStockStores, 0) + " and " + StockString(lowStockItems, lowStockStores, 1) + " are left in stock, get them while you can!";
                }
                else
                {
                    text = text + StockString(lowStockItems, lowStockStores, 0);
                    // StockString adds an "s" when stock is not 1, so a trailing 's' selects the
                    // plural wording; an item name already ending in 's' also reads as plural.
                    if (text[text.Length-1] == 's')
                    {
                        text = text + " are left in stock, get them while you can!";
                    } else
                    {
                        text = text + " is left in stock, get it while you can!";
                    }
                }
                canvas.DrawText(font, ResizeString(new Vector2(479, canvas.speaker_bubble.Height) / zoom, text, fontSize / zoom, font), fontSize / zoom, timePos + new Vector2(10, 10) / zoom, Color.Black);
            }
        }

        /// <summary>
        /// Looks up the item's store and returns, for example, "3 Hats", or "1 Hat" when exactly
        /// one is left. The item must be a key in lowStockStores.
        /// </summary>
        public string StockString(List<string> lowStockItems, Dictionary<string, Store> lowStockStores, int n)
        {
            if (lowStockStores[lowStockItems[n]].stock == 1)
            {
                return lowStockStores[lowStockItems[n]].stock + " " + lowStockItems[n];
            } else
            {
                return lowStockStores[lowStockItems[n]].stock + " " + lowStockItems[n] + "s";
            }
        }

        //very cheap function to make text fit within an in-game textbox object. This is fairly inefficient
        public string ResizeString(Vector2 bounds, string input, float scale, SpriteFont font)
        {
            // Greedy word wrap that returns the text with " \n " inserted before the first word
            // that would overflow, then wraps the remainder recursively. The input must be
            // non-empty, because the first Substring(1) needs at least one character.
            int startpos = 0;
            int length = 0;
            // Trace for "ab cd ef": after the first pass startpos is 1 and length is 1, so "ab" is
            // measured; then startpos becomes 3 and "ab cd" is measured. If that is too wide, the
            // loop stops with startpos at the start of "cd".
            while (font.MeasureString(input.Substring(0, startpos + length)).X * scale < bounds.X && length != -1)
            {
                startpos += length + 1;
                length = input.Substring(startpos).IndexOf(' ');
            }
            // length is -1 once no space remains, so the whole string is checked once more and
            // returned unchanged if it fits.
            if (length == -1 && font.MeasureString(input).X * scale < bounds.X)
            {
                return input;
            }
            // A first word that is already too wide is split after its first character, so a long
            // unbroken word is wrapped one character at a time.
            return input.Substring(0, startpos) + " \n " + ResizeString(bounds, input.Substring(startpos), scale, font);
        }
        #endregion
    }
}

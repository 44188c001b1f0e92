/*
 * Runs an in-game level editor by polling the mouse and keyboard once per frame and changing the
 * passed Level's lists directly. Update turns screen coordinates into world coordinates using the
 * camera position and the zoom kept here. On a fresh click it adds, edits or removes objects of
 * the kind chosen on a Windows Forms window, which runs its own message loop on a background
 * thread. Placement goes through AddObject and SnapToGrid, which use the ExistsObject hit test to
 * refuse overlaps and align to a 90-unit grid. Deletion uses the wider ExistsObjectOrNPC test.
 * Serialize is spread over several calls: it first opens a storage selector, then, once that
 * completes, writes the lists and computed bounds as XML.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using WithFarseer.Characters;
using WithFarseer.Obstacles;

namespace WithFarseer
{
    /// <summary>
    /// Contains code for the Level Editor.
    /// </summary>
    public class LevelEditor
    {
        /// <summary>
        /// Holds the pointer to the level passed
        /// </summary>
        public Level level;

        /// <summary>
        /// The form on which the levels are built
        /// </summary>
        LevelEditorForm form;

        /// <summary>
        /// The status of the button press for saving the game. This is by convention.
        /// Has to be an instance variable.
        /// </summary>
        bool GameSaveRequested = false;

        /// <summary>
        /// Zoom factor and old mouse state
        /// </summary>
        float zoom = 1f;
        /// <summary>
        /// Update uses this as the previous frame's state so that a click fires only on the frame a
        /// button goes down. GetZoom keeps its own copy below so that each method measures against
        /// its own last call.
        /// </summary>
        MouseState OldMouseState = Mouse.GetState();
        MouseState zOldMouseState = Mouse.GetState();
        
        /// <summary>
        /// Holds the shift of the camera position
        /// </summary>
        Vector2 CameraShift = new Vector2(0, 0);

        /// <summary>
        /// Variable to check if we're creating a trigger location
        /// </summary>
        bool CreatingTriggerLocation = false;

        /// <summary>
        /// The result of the Async function.
        /// </summary>
        IAsyncResult result;

        /// <summary>
        /// The main LevelEditor which creates the other forms
        /// </summary>
        /// <param name="content"></param>
        public LevelEditor(ContentManager content)
        {
            // The form gets a reference back to this editor. Update reads the form's
            // selectedGameObjectType and selectedOption each frame to decide what a click does.
            form = new LevelEditorForm(this, content);
			// Delegate BeginInvoke runs the form's message loop on a thread-pool thread, so the
			// game loop keeps running while the window is open.
			new System.Action(() => System.Windows.Forms.Application.Run(form)).BeginInvoke(null, null);
        }

        /// <summary>
        /// Code to update all the level editor.This handles the structs and locations added
        /// </summary>
        /// <param name="levelPassed"></param>
        /// <param name="canvas"></param>
        public void Update(Level levelPassed, GameCanvas canvas)
        {
            //Use this.level inside
            level = levelPassed;
            // World coordinates are (screen + camera) / zoom. For example, mouse X 100, camera X
            // 200 and zoom 0.5 give (100 + 200) / 0.5 = 600.
            MouseState mouse = Mouse.GetState();

            // Find the real position in the canvas from the screen.
            int mouseX = (int)((mouse.X + canvas.cameraPosition.X) / zoom);
            int mouseY = (int)((mouse.Y + canvas.cameraPosition.Y) / zoom);

            // True only when at least one button is down now and both were up last frame. Holding
            // a button does not repeat the action, and pressing the second button while the first
            // is held does nothing.
            if ((mouse.LeftButton == ButtonState.Pressed || mouse.RightButton == ButtonState.Pressed) && OldMouseState.LeftButton == ButtonState.Released && (OldMouseState.RightButton == ButtonState.Released))
            {

                if (mouse.LeftButton == ButtonState.Pressed && Keyboard.GetState().IsKeyDown(Keys.LeftShift))
                {
                    if (form.selectedGameObjectType == "Store")
                    {

                        Predicate<Store> ename = delegate(Store s)
                        {
                            // The box comes from the texture of this store's type. The comparisons
                            // are strict, so a click exactly on an edge misses.
                            return ((s.Position.X + Store.StoreTextures[s.StoreType].Bounds.Width) > mouseX && (s.Position.X) < mouseX && (s.Position.Y + Store.StoreTextures[s.StoreType].Bounds.Height) > mouseY && (s.Position.Y) < mouseY);
                        };

                        Store ecurrent;
                        // List.Find returns the first match in list order, or null if nothing is
                        // hit.
                        ecurrent = level.stores.Find(ename);
                        if (ecurrent != null)
                        {
                            StoreForm sForm = new StoreForm(ecurrent);
							// Each property window gets its own message loop on a separate pool
							// thread, so several can be open at once.
							new System.Action(() => System.Windows.Forms.Application.Run(sForm)).BeginInvoke(null, null);
                        }
                    }
                    else if (form.selectedGameObjectType == "Trigger Location")
                    {
                        Predicate<TriggerLocation> ename = delegate(TriggerLocation t)
                        {
                            return ((t.Position.X + t.Size.X) > mouseX && (t.Position.X) < mouseX && (t.Position.Y + t.Size.Y) > mouseY && (t.Position.Y) < mouseY);
                        };

                        TriggerLocation ecurrent;
                        ecurrent = level.triggers.Find(ename);
                        if (ecurrent != null)
                        {
                            TriggerLocationForm tForm = new TriggerLocationForm(ecurrent);
                            new System.Action(() => System.Windows.Forms.Application.Run(tForm)).BeginInvoke(null, null);
                        }
                    }
                    
                }

                // A plain left click places the selected kind at the cursor.
                if (mouse.LeftButton == ButtonState.Pressed && Keyboard.GetState().IsKeyUp(Keys.LeftShift))
                {
                    //Adding a new Trigger Location
                    if (form.selectedGameObjectType == "Trigger Location")
                    {
                        // Starts a zero-sized trigger at the click point. The flag tells later
                        // frames to stretch the last trigger in the list while the button stays
                        // down.
                        CreatingTriggerLocation = true;
                        level.triggers.Add(new TriggerLocation(new Vector2(mouseX, mouseY), new Vector2(0, 0), ""));
                    }

                    //Adding a new NPC to the level
                    else if (form.selectedGameObjectType == "NPC")
                    {
                        Vector2 pos = new Vector2(mouseX, mouseY);
                        // The NPC kind comes from selectedOption. An option other than these four
                        // adds nothing.
                        if (form.selectedOption == "Cop")
                        {
                            level.cops.Add(new Cop(level.world, pos, 26));
                        }
                        else if (form.selectedOption == "Thief")
                        {
                            level.thieves.Add(new Thief(level.world, pos, 27));
                        }
                        else if (form.selectedOption == "Crowd")
                        {
                            level.crowd.Add(new Crowd(level.world, pos, 28));
                        }
                        else if (form.selectedOption == "Shopper")
                        {
                            level.shoppers.Add(new Shopper(level.world, pos, 29));
                        }
                    }

                    //Adding a new obstacle
                    else if (form.selectedGameObjectType == "Obstacle")
                    {
                        // An exception from the texture lookup, for example an option with no
                        // texture, is swallowed, and the click then does nothing.
                        try
                        {
                            int oWidth = Obstacle.ObstacleTextures[form.selectedOption].Width;
                            int oHeight = Obstacle.ObstacleTextures[form.selectedOption].Height;

                            // SnapToGrid skips its overlap refusal for obstacles, so obstacles can
                            // sit on floor tiles. Its snapped result is always a multiple of 90
                            // and is added as is.
                            Vector2 pos = SnapToGrid(mouseX, mouseY, oWidth, oHeight);
                            level.obstacles.Add(new Obstacle(pos, form.selectedOption));
                        }
                        catch (Exception) { }
                        
                    }

                    else if (ExistsObject(mouseX, mouseY) == null)
                    {
                        // Floors, stores, walls and entrances are only attempted when the raw
                        // click point is free. AddObject then checks the corners of the whole
                        // footprint as well.
                        AddObject(mouseX, mouseY);
                    }
                }

                //Deleting an object
                if (mouse.RightButton == ButtonState.Pressed)
                {
                    // Returns the single object with the highest priority under the cursor. NPCs
                    // and obstacles come before the floor beneath them.
                    GameObject corrObject = ExistsObjectOrNPC(mouseX, mouseY);
                    if (corrObject != null)
                    {
                        // Removal compares this string with namespace-qualified type names. It
                        // also needs the current selection to match the kind that was hit, so
                        // right-clicking a wall while Floor is selected removes nothing.
                        string CorrObjectType = corrObject.ToString();
                        // Structures and obstacles are matched against selectedGameObjectType,
                        // while the four NPC kinds are matched against selectedOption.
                        if (CorrObjectType == "WithFarseer.Floor" && form.selectedGameObjectType == "Floor") level.floorTiles.Remove((Floor)corrObject);
                        else if (CorrObjectType == "WithFarseer.Store" && form.selectedGameObjectType == "Store") level.stores.Remove((Store)corrObject);
                        else if (CorrObjectType == "WithFarseer.Wall" && form.selectedGameObjectType == "Wall") level.walls.Remove((Wall)corrObject);
                        else if (CorrObjectType == "WithFarseer.Entrance" && form.selectedGameObjectType == "Entrance")
                        {
                            // The entrance is a single field rather than a list, so deleting it
                            // means setting it to null.
                            bool onEntrance = ((level.entrance != null && (level.entrance.Position.X + WithFarseer.Entrance.EntranceTexture.Bounds.Width) > mouseX && (level.entrance.Position.X) < mouseX && (level.entrance.Position.Y + WithFarseer.Entrance.EntranceTexture.Bounds.Height) > mouseY && (level.entrance.Position.Y) < mouseY));
                            if (onEntrance)
                            {
                                level.entrance = null;
                            }
                        }
                        else if (CorrObjectType == "WithFarseer.Characters.Crowd" && form.selectedOption == "Crowd") level.crowd.Remove((Crowd)corrObject);
                        else if (CorrObjectType == "WithFarseer.Characters.Cop" && form.selectedOption == "Cop") level.cops.Remove((Cop)corrObject);
                        else if (CorrObjectType == "WithFarseer.Characters.Thief" && form.selectedOption == "Thief") level.thieves.Remove((Thief)corrObject);
                        else if (CorrObjectType == "WithFarseer.Characters.Shopper" && form.selectedOption == "Shopper") level.shoppers.Remove((Shopper)corrObject);
                        else if (CorrObjectType == "WithFarseer.Obstacles.Obstacle" && form.selectedGameObjectType == "Obstacle") level.obstacles.Remove((Obstacle)corrObject);
                    }

                    // ExistsObjectOrNPC does not look at triggers, so they are deleted separately
                    // here. This runs even if an object was already removed, so one right click
                    // can delete both an object and a trigger.
                    if (form.selectedGameObjectType == "Trigger Location")
                    {
                        Predicate<TriggerLocation> ename = delegate(TriggerLocation t)
                        {
                            // Matches only triggers with a positive Size, meaning those drawn down
                            // and to the right from their corner.
                            return ((t.Position.X + t.Size.X) > mouseX && (t.Position.X) < mouseX && (t.Position.Y + t.Size.Y) > mouseY && (t.Position.Y) < mouseY);
                        };

                        TriggerLocation ecurrent = level.triggers.Find(ename);
                        if (ecurrent != null)
                        {
                            level.triggers.Remove(ecurrent);
                        }
                    }
                }
            }

            //Trigger Location is being created
            if (CreatingTriggerLocation && mouse.LeftButton == ButtonState.Pressed && OldMouseState.LeftButton == ButtonState.Pressed && form.selectedGameObjectType == "Trigger Location")
            {
                // The trigger being drawn is assumed to be the last in the list, because the press
                // that started it appended it.
                Vector2 CorrPosition = level.triggers[level.triggers.Count - 1].Position;
                // Size is the current mouse position minus the start corner. For example, start
                // (100, 50) and mouse (160, 90) give Size (60, 40).
                level.triggers[level.triggers.Count - 1].Size = new Vector2(mouseX, mouseY) - CorrPosition;
            }

            //Trigger Location is being created
            if (mouse.LeftButton == ButtonState.Released && OldMouseState.LeftButton == ButtonState.Pressed && form.selectedGameObjectType == "Trigger Location")
            {
                // When the button is released after drawing, the new trigger's window opens so its
                // details can be filled in.
                if (CreatingTriggerLocation)
                {
                    TriggerLocationForm tForm = new TriggerLocationForm(level.triggers[level.triggers.Count - 1]);
                    new System.Action(() => System.Windows.Forms.Application.Run(tForm)).BeginInvoke(null, null);
                }
                // The flag is cleared on any left release while Trigger Location is selected,
                // whether or not drawing had started.
                CreatingTriggerLocation = false;
            }

            //Updating Old Mouse State
            OldMouseState = mouse;
        }

        /// <summary>
        /// Adds the object at the required position as per the snap to grid feature.
        /// </summary>
        /// <param name="mouseX"></param>
        /// <param name="mouseY"></param>
        private void AddObject(int mouseX, int mouseY)
        {
            //Adding a new floor
            if (form.selectedGameObjectType == "Floor" && form.selectedOption != null)
            {
                // A missing texture key or a null lookup throws, and the empty catch turns that
                // into a click that does nothing.
                try
                {
                    Vector2 pos = SnapToGrid(mouseX, mouseY, Floor.FloorTextures[form.selectedOption].Bounds.Width, Floor.FloorTextures[form.selectedOption].Bounds.Height);
                    // Vector2.One means SnapToGrid found an overlap. Real snapped positions are
                    // multiples of 90, so they can never equal (1, 1).
                    if (pos != Vector2.One) level.floorTiles.Add(new Floor(pos, form.selectedOption));
                }
                catch (Exception) { }
            }

            //Adding a new store
            else if (form.selectedGameObjectType == "Store" && form.selectedOption != null)
            {
                try
                {
                    Vector2 pos = SnapToGrid(mouseX, mouseY, Store.StoreTextures[form.selectedOption].Bounds.Width, Store.StoreTextures[form.selectedOption].Bounds.Height);
                    if (pos != Vector2.One)
                    {
                        // A new store starts with these fixed values. They can be changed later
                        // through Shift+click and the StoreForm.
                        Store s = new Store("Shirt", pos, form.selectedOption, 15, "Red");
                        level.stores.Add(s);
                    }
                }
                catch (Exception) { }
            }

            //Adding a new wall
            else if (form.selectedGameObjectType == "Wall" && form.selectedOption != null)
            {
                try
                {
                    Vector2 pos = SnapToGrid(mouseX, mouseY, Wall.WallTextures[form.selectedOption].Bounds.Width, Wall.WallTextures[form.selectedOption].Bounds.Height);
                    if (pos != Vector2.One)
                    {
                        Wall w = new Wall(pos, form.selectedOption);
                        level.walls.Add(w);
                    }
                }
                catch (Exception) { }
            }

            //Adding a new entrance
            else if (form.selectedGameObjectType == "Entrance")
            {
                // The entrance has one texture and no try block. Placing a new one replaces any
                // existing entrance.
                Vector2 pos = SnapToGrid(mouseX, mouseY, Entrance.EntranceTexture.Bounds.Width, Entrance.EntranceTexture.Bounds.Height);
                if (pos != Vector2.One) level.entrance = new Entrance(pos);
            }
        }

        /// <summary>
        /// Returns the snapped grid position of the selected object
        /// </summary>
        /// <param name="xPos"></param>
        /// <param name="yPos"></param>
        /// <param name="selectedObjectTypeWidth"></param>
        /// <param name="selectedObjectTypeHeight"></param>
        /// <returns></returns>
        private Vector2 SnapToGrid(int xPos, int yPos, int selectedObjectTypeWidth, int selectedObjectTypeHeight)
        {

            int initialX = xPos;
            int initialY = yPos;

            // Centres the object on the cursor by turning the cursor position into a top-left
            // corner. For example, cursor (200, 200) with a 90x90 tile gives (155, 155).
            xPos -= selectedObjectTypeWidth / 2;
            yPos -= selectedObjectTypeHeight / 2;

            // Tests the four corners of the centred rectangle before it is snapped. Because the
            // hit test is strict, a corner lying exactly on a neighbour's edge does not count,
            // which lets tiles sit side by side.
            GameObject o = ExistsObject(xPos, yPos);
            GameObject o2 = ExistsObject(xPos + selectedObjectTypeWidth, yPos);
            GameObject o3 = ExistsObject(xPos, selectedObjectTypeHeight + yPos);
            GameObject o4 = ExistsObject(xPos + selectedObjectTypeWidth, yPos + selectedObjectTypeHeight);
            // Obstacles stand on floors; a floor, store, wall or entrance takes a free place only.
            if (form.selectedGameObjectType != "Obstacle" && (o != null || o2 != null || o3 != null || o4 != null)) return Vector2.One;

            // The C# % operator keeps the sign of the dividend, so negative values need their own
            // branch to round down toward negative infinity. For example, -30 % 90 = -30, and -30
            // - (90 - 30) = -90. Positive 200 becomes 200 - 20 = 180.
            if (xPos % 90 < 0) { xPos -= 90 + (xPos % 90); }

            else { xPos -= (xPos % 90); }

            // Same rounding down to a multiple of 90 for Y.
            if (yPos % 90 < 0) { yPos -= 90 + (yPos % 90); }

            else { yPos -= (yPos % 90); }

            return new Vector2(xPos, yPos);
        }

        /// <summary>
        /// Function to check the objects near a particular position
        /// </summary>
        /// <param name="xPos"></param>
        /// <param name="yPos"></param>
        public GameObject ExistsObject(int xPos, int yPos)
        {
            // Each predicate tests strict containment inside the texture bounds of that object's
            // own type.
            Predicate<Floor> fname = delegate(Floor f)
            {
                return ((f.Position.X + Floor.FloorTextures[f.FloorType].Bounds.Width) > xPos && (f.Position.X) < xPos && (f.Position.Y + Floor.FloorTextures[f.FloorType].Bounds.Height) > yPos && (f.Position.Y) < yPos);
            };

            Predicate<Store> sname = delegate(Store s)
            {
                return ((s.Position.X + Store.StoreTextures[s.StoreType].Bounds.Width) > xPos && (s.Position.X) < xPos && (s.Position.Y + Store.StoreTextures[s.StoreType].Bounds.Height) > yPos && (s.Position.Y) < yPos);
            };

            Predicate<Wall> wname = delegate(Wall w)
            {
                return ((w.Position.X + Wall.WallTextures[w.WallType].Bounds.Width) > xPos && (w.Position.X) < xPos && (w.Position.Y + Wall.WallTextures[w.WallType].Bounds.Height) > yPos && (w.Position.Y) < yPos);
            };

            // The entrance is one nullable field, so it is tested directly instead of through
            // Find.
            bool OnEntrance = (level.entrance != null && (level.entrance.Position.X + Entrance.EntranceTexture.Bounds.Width) > xPos && (level.entrance.Position.X) < xPos && (level.entrance.Position.Y + Entrance.EntranceTexture.Bounds.Height) > yPos && (level.entrance.Position.Y) < yPos);

            Floor fcurrent = level.floorTiles.Find(fname);
            Store scurrent = level.stores.Find(sname);
            Wall wcurrent = level.walls.Find(wname);

            // Checked in this order: entrance, floor, store, wall, using the first hit in each
            // list. NPCs, obstacles and triggers are ignored, so they never block placing a
            // structure.
            if (OnEntrance)
            {
                return level.entrance;
            }
            if (fcurrent != null)
            {
                return fcurrent;
            }
            else if (scurrent != null)
            {
                return scurrent;
            }

            else if (wcurrent != null)
            {
                return wcurrent;
            }

            else return null;
        }

        /// <summary>
        /// Function for checking Objects and also NPCs and Obstacles.
        /// </summary>
        /// <param name="xPos"></param>
        /// <param name="yPos"></param>
        /// <returns></returns>
        public GameObject ExistsObjectOrNPC(int xPos, int yPos)
        {
            Predicate<Floor> fname = delegate(Floor f)
            {
                return ((f.Position.X + Floor.FloorTextures[f.FloorType].Bounds.Width) > xPos && (f.Position.X) < xPos && (f.Position.Y + Floor.FloorTextures[f.FloorType].Bounds.Height) > yPos && (f.Position.Y) < yPos);
            };

            Predicate<Store> sname = delegate(Store s)
            {
                return ((s.Position.X + Store.StoreTextures[s.StoreType].Bounds.Width) > xPos && (s.Position.X) < xPos && (s.Position.Y + Store.StoreTextures[s.StoreType].Bounds.Height) > yPos && (s.Position.Y) < yPos);
            };

            Predicate<Wall> wname = delegate(Wall w)
            {
                return ((w.Position.X + Wall.WallTextures[w.WallType].Bounds.Width) > xPos && (w.Position.X) < xPos && (w.Position.Y + Wall.WallTextures[w.WallType].Bounds.Height) > yPos && (w.Position.Y) < yPos);
            };

            Predicate<Character> NPCName = delegate(Character c)
            {
                // Characters are positioned by their centre, so the box extends half the image
                // size in each direction around Position.
                return ((c.Position.X + c.IMAGE_WIDTH / 2) > xPos && (c.Position.X - c.IMAGE_WIDTH / 2) < xPos && (c.Position.Y + c.IMAGE_HEIGHT / 2) > yPos && (c.Position.Y - c.IMAGE_HEIGHT / 2) < yPos);
            };

            Predicate<Obstacle> ename = delegate(Obstacle o)
            {
                return ((o.Position.X + Obstacle.ObstacleTextures[o.ObstacleType].Bounds.Width) > xPos && (o.Position.X) < xPos && (o.Position.Y + Obstacle.ObstacleTextures[o.ObstacleType].Bounds.Height) > yPos && (o.Position.Y) < yPos);
            };

            bool OnEntrance = ((level.entrance != null && (level.entrance.Position.X + WithFarseer.Entrance.EntranceTexture.Bounds.Width) > xPos && (level.entrance.Position.X) < xPos && (level.entrance.Position.Y + WithFarseer.Entrance.EntranceTexture.Bounds.Height) > yPos && (level.entrance.Position.Y) < yPos));

            Floor fcurrent = level.floorTiles.Find(fname);
            Store scurrent = level.stores.Find(sname);
            Wall wcurrent = level.walls.Find(wname);

            // Predicate<T> is contravariant, so the one Character predicate works for all four NPC
            // lists.
            Cop c = level.cops.Find(NPCName);
            Thief t = level.thieves.Find(NPCName);
            Crowd cr = level.crowd.Find(NPCName);
            Shopper sh = level.shoppers.Find(NPCName);

            Obstacle o = level.obstacles.Find(ename);

            // Things drawn on top come first: entrance, then NPCs, then obstacles, and only then
            // the floor, store or wall underneath.
            if (OnEntrance)
            {
                return level.entrance;
            }
            else if (c != null)
            {
                return c;
            }

            else if (t != null)
            {
                return t;
            }

            else if (cr != null)
            {
                return cr;
            }

            else if (sh != null)
            {
                return sh;
            }

            else if (o != null)
            {
                return o;
            }
            else if (fcurrent != null)
            {
                return fcurrent;
            }
            else if (scurrent != null)
            {
                return scurrent;
            }

            else if (wcurrent != null)
            {
                return wcurrent;
            }
            else return null;
        }

        /// <summary>
        /// Returns the zoom factor
        /// </summary>
        /// <returns></returns>
        public float GetZoom()
        {
            MouseState z = Mouse.GetState();
            // ScrollWheelValue is a running total, so the change since the last call is the
            // movement this frame.
            float zdelta = z.ScrollWheelValue - zOldMouseState.ScrollWheelValue;
            // A standard wheel notch is 120 units, which changes zoom by 0.1.
            var tzoom = zoom + zdelta / 1200f;
            // Values outside (0, 1] are rejected and zoom stays the same. For example, at zoom 1
            // one notch up gives 1.1, which is ignored.
            if (tzoom > 0 && tzoom <= 1) zoom = tzoom;
            zOldMouseState = z;
            return zoom;
        }

        /// <summary>
        /// Returns the camera shift
        /// </summary>
        /// <returns></returns>
		public Vector2 MoveCamera()
        {
			// Each held key moves the shift 10 units per call. Opposite keys cancel each other
			// out.
			if(Keyboard.GetState().IsKeyDown(Keys.A))
			{CameraShift.X -= 10;}

			if (Keyboard.GetState().IsKeyDown(Keys.D))
			{ CameraShift.X += 10;}

			if (Keyboard.GetState().IsKeyDown(Keys.W))
			{ CameraShift.Y -= 10;}

			if (Keyboard.GetState().IsKeyDown(Keys.S))
			{ CameraShift.Y += 10;}

            // Returns the running total since construction, not the change this frame.
            return CameraShift;
        }
        
        
        /// <summary>
        /// Serializes the code for the Level
        /// </summary>
        public void Serialize()
        {
			// The selector cannot open while the Guide is showing. The flag stops the selector
			// being reopened on later calls while a request is still pending.
			if (!Guide.IsVisible && !GameSaveRequested)
			{
				GameSaveRequested = true;
				result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
			}
			// The caller has to keep calling Serialize until the selector completes. Until then
			// this method does nothing.
			if (GameSaveRequested && result.IsCompleted)
			{
				StorageDevice device = StorageDevice.EndShowSelector(result);
				// If the selector is cancelled or the device is gone, nothing is written. The flag
				// is still reset, so the next call opens the selector again.
				if (device != null && device.IsConnected)
				{
					IAsyncResult wait = device.BeginOpenContainer("BlackFridayLevel", null, null);
					// Blocks the calling thread until the container is open.
					wait.AsyncWaitHandle.WaitOne();

					StorageContainer container = device.EndOpenContainer(wait);

					wait.AsyncWaitHandle.Close();

					string filename = "newlevel.xml";
					// An existing save is deleted first so CreateFile starts an empty file, which
					// means every save overwrites the last one.
					if (container.FileExists(filename))
					{
						container.DeleteFile(filename);
					}

					Stream stream = container.CreateFile(filename);
					XmlSerializer serializer = new XmlSerializer(typeof(LevelData));
					LevelData dataSave;
					dataSave = default(LevelData);
					
					// The saved data refers to the level's own lists rather than to copies.
					dataSave.floors = level.floorTiles;
					dataSave.stores = level.stores;
					dataSave.walls = level.walls;

					dataSave.entrance = level.entrance;

					dataSave.cops = level.cops;
					dataSave.thieves = level.thieves;
					dataSave.crowd = level.crowd;
					dataSave.shoppers = level.shoppers;

					dataSave.obstacles = level.obstacles;

					dataSave.triggers = level.triggers;

					// Bounds start at the extreme float values so the first object sets them. Only
					// stores and walls are counted, using their texture size. For example, one
					// store at (90, 180) with a 180x90 texture gives min (90, 180) and max (270,
					// 270). With neither stores nor walls, the extremes stay as they are.
					level.minimumVector = new Vector2(float.MaxValue, float.MaxValue);
					level.maximumVector = new Vector2(float.MinValue, float.MinValue);
					foreach (Store store in level.stores)
					{
						level.minimumVector = new Vector2(Math.Min(level.minimumVector.X, store.Position.X), Math.Min(level.minimumVector.Y, store.Position.Y));
						level.maximumVector = new Vector2(Math.Max(level.maximumVector.X, store.Position.X + Store.StoreTextures[store.StoreType].Width), Math.Max(level.maximumVector.Y, store.Position.Y + Store.StoreTextures[store.StoreType].Height));
					}
					foreach (Wall wall in level.walls)
					{
						level.minimumVector = new Vector2(Math.Min(level.minimumVector.X, wall.Position.X), Math.Min(level.minimumVector.Y, wall.Position.Y));
						level.maximumVector = new Vector2(Math.Max(level.maximumVector.X, wall.Position.X + Wall.WallTextures[wall.WallType].Width), Math.Max(level.maximumVector.Y, wall.Position.Y + Wall.WallTextures[wall.WallType].Height));
					}

					// The bounds are stored on the level itself as well as in the saved data.
					dataSave.maximumVector = level.maximumVector;
					dataSave.minimumVector = level.minimumVector;

					serializer.Serialize(stream, dataSave);
					// The stream is closed before the container is disposed.
					stream.Close();
					container.Dispose();
				}
				// Reset here so the next call starts a new save request.
				GameSaveRequested = false;
			}
        }
    }
}

/*
 * Tracks which shopping-list items the player holds and draws the list in one of two ways. At zoom
 * 1 it is a panel that slides up from the bottom of the view; at other zooms it is a fixed panel
 * that also shows each store's remaining stock. Update should run each frame before drawing. It
 * adds the item of any store the player is in, runs the timer that makes the newest or most
 * recently stolen item blink, and toggles the blink colour. itemsToGet and itemsObtained are
 * static, so every instance shares them, and constructing a new list replaces the obtained items
 * for all. LoadContent must run before any drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using System.Xml.Serialization;

namespace WithFarseer
{
    public class ShoppingList
    {
        protected Vector2 listPosition;
        /// <summary>
        /// How far the list has risen above its resting position, in pixels; it changes by 30 per
        /// drawn frame, between 0 and 150.
        /// </summary>
        private Vector2 listDisplacement;

        private Vector2 tempCameraPos;
        
        protected static Texture2D shoppingListTexture;
        private List<String> dontFlash;

        protected static SpriteFont font;

        protected static Texture2D zButtonTexture; // the button shown when Z is held

        protected static Texture2D emptyCheckBox;

        /// <summary>
        /// Whether the blinking item is drawn in its colour (true) or transparent (false); it flips
        /// each time timeFactor reaches a bound.
        /// </summary>
        private bool activateColor;
        /// <summary>
        /// Oscillates between 1 and 3 in steps of timeIncrement; its only use is to time the flips
        /// of activateColor.
        /// </summary>
        private float timeFactor;
        private float timeIncrement;

        protected static Texture2D checkedCheckBox;
        /// <summary>
        /// Load the list's graphics.
        /// </summary>
        /// <param name="content">THe game's ContentLoader</param>
        public static void LoadContent(ContentManager content)
        {
            shoppingListTexture = content.Load<Texture2D>("images\\list");
            font = content.Load<SpriteFont>("font\\blackfontday");
            zButtonTexture = content.Load<Texture2D>("images\\z_button");
            emptyCheckBox = content.Load<Texture2D>("images\\listbox");
            checkedCheckBox = content.Load<Texture2D>("images\\listcheck");

        }
        private Random r = new Random();

        /// <summary>
        /// Returns the shared static list itself, so changes made through it affect every instance.
        /// </summary>
        public List<String> getItemsObtained
        {
            get { return itemsObtained; }
        }

        /// <summary>
        /// Static and shared by every instance; each constructor call replaces it with a new empty
        /// list.
        /// </summary>
        public static List<String> itemsObtained;
        public static List<String> itemsToGet;
        //time for the "new item in pocket" animation
        [XmlIgnore]
        public float linger;
        /// <summary>
        /// Set only by Steal and cleared once linger passes 4000 ms; while it is set, DrawList
        /// blinks this stolen item instead of the newest one.
        /// </summary>
        private String lastItemObtained;
        /// <summary>
        /// Lets Steal, which has no frame time, ask the next Update to restart the linger timer.
        /// </summary>
        private bool stealIndicator;

        public ShoppingList()
        {
            dontFlash = new List<string>();
            // With the blink starting at 2 and stepping by 0.1, the first flip comes after about
            // ten Update calls and later ones about every twenty.
            timeFactor = 2; //init
            timeIncrement = 0.1f; //init
            // Starts above 4000 ms so a fresh list neither blinks an item nor pops up on screen
            // until something is added or stolen.
            linger = 5000; //init
            itemsObtained = new List<string>();
            listDisplacement = new Vector2(0, 0);
            tempCameraPos = new Vector2(0, 0);
            
        }

        /// <summary>
        /// Steal one random item from the list as long as the list is not empty. Tell the list in update that an item has been stolen, so that cop update doesn't flash its color
        /// </summary>
        public void Steal()
        {
            if (itemsObtained.Count > 0)
            {
                // r.Next() is non-negative, so the remainder is a valid index; e.g. 3 items and a
                // draw of 7 steal index 1.
                String cur = itemsObtained[r.Next() % itemsObtained.Count];
                lastItemObtained = cur;
                stealIndicator = true;
                DeleteItem(cur);
            }
        }

        /// <summary>
        /// Return the number of items in the list
        /// </summary>
        /// <returns>number of items</returns>
        public int length(){
            return itemsObtained.Count;
        }

        /// <summary>
        /// Remove one item from the list
        /// </summary>
        /// <param name="item">the declared type item</param>
        public void DeleteItem(String item)
        {
            if (itemsObtained.Contains(item))
            {
                itemsObtained.Remove(item);
            }
        }

        /// <summary>
        /// Add one item into the list
        /// </summary>
        /// <param name="item">the decleared type item</param>
        public void AddItem(String item)
        {
            // Keeps duplicates out, so the repeated calls made while the player stands in a store
            // add the item only once.
            if (!itemsObtained.Contains(item))
            {
                itemsObtained.Add(item);
            }
        }

        /// <summary>
        /// Declare a pregenerated shopping list that contains all the itmes the player is to get
        /// </summary>
        /// <param name="itemList">list of strings of things to get</param>
        public void SetShoppingList(List<String> itemList)
        {
            // Stores the given list object, not a copy, in the shared static field.
            itemsToGet = itemList;
        }

        /// <summary>
        /// Updates the list
        /// </summary>
        /// <param name="gameTime">game's time reference</param>
        /// <param name="storeIn">reference to the store which the player entered</param>
        public void Update(GameTime gameTime, Store storeIn)
        {
            // Restarts the timer for a steal flagged since the last call.
            if (stealIndicator)
            {
                linger = 0;
                stealIndicator = false;
            }
            // After 4000 ms the stolen item stops blinking; clearing it switches DrawList back to
            // blinking the newest obtained item.
            if (linger > 4000)
            {
                lastItemObtained = null;
            }
            linger += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // Bounces timeFactor between 1 and 3: reaching a bound reverses the step and sets
            // activateColor, off at the top and on at the bottom.
            if(timeFactor >= 3){
                timeIncrement*= -1;
                activateColor = false;
            }
            else if(timeFactor <= 1){
                timeIncrement*= -1;
                activateColor = true;
            }
            timeFactor += timeIncrement;
            // Being inside a store holds the timer at 0 every frame, so that store's item blinks
            // the whole time and for 4000 ms after the player leaves.
            if (storeIn != null)
            {
                linger = 0;
                AddItem(storeIn.storeItem);
            }
        }

        /// <summary>
        /// Draw the items in the list
        /// </summary>
        /// <param name="canvas">the player's camera</param>
        /// <param name="level">a reference to the associated level instance</param>
        public void DrawList(GameCanvas canvas, Level level)
        {
            // Rows start up and to the left of listPosition, which DrawListAnimation sets just
            // before calling this, and step down by 9% of the texture height.
            Vector2 boxPosition = listPosition - new Vector2(shoppingListTexture.Width*0.4f, shoppingListTexture.Height*0.31f);
            Vector2 itemPosition = boxPosition + new Vector2(30, 0);
            Color itemColor;
            foreach (String item in itemsToGet)
            {
                itemColor = Color.Black;
                // Takes the colour of the store selling the item. Unknown colour names give White,
                // no matching store leaves Black, and when several stores match the last one wins.
                foreach (Store s in level.stores)
                {
                    if (s.storeItem == item)
                    {
                        if (s.ItemColor == "Red")
                        {
                            itemColor = Color.Red;
                        }
                        else if (s.ItemColor == "Orange")
                        {
                            itemColor = Color.Orange;
                        }
                        else if (s.ItemColor == "Teal")
                        {
                            itemColor = Color.Teal;
                        }
                        else if (s.ItemColor == "Green")
                        {
                            itemColor = Color.Green;
                        }
                        else if (s.ItemColor == "Blue")
                        {
                            itemColor = Color.Blue;
                        }
                        else if (s.ItemColor == "Purple")
                        {
                            itemColor = Color.Purple;
                        }
                        else
                        {
                            itemColor = Color.White;
                        }
                    }
                }
                    canvas.DrawWithDepth(emptyCheckBox, boxPosition, 0);
                    // With no recent steal, the last element of itemsObtained, the newest item,
                    // blinks until linger reaches 4000 ms. Otherwise the stolen item blinks while
                    // it is still named in lastItemObtained.
                    if (itemsObtained.Count > 0 && lastItemObtained == null)
                    {
                        if (linger < 4000 && ((itemsObtained.Count == 0) ? itemsObtained[0] : itemsObtained[itemsObtained.Count - 1]) ==  item)
                        {
                            // Blinking alternates between the item's colour and Transparent as
                            // activateColor flips.
                            canvas.DrawText(font, item, .65f, itemPosition, activateColor ? itemColor : Color.Transparent);
                        }
                        else
                        {
                            canvas.DrawText(font, item, .65f, itemPosition, itemColor);
                        }
                    }
                    else
                    {
                        if (linger < 4000 && lastItemObtained != null && lastItemObtained == item)
                        {
                            canvas.DrawText(font, item, .65f, itemPosition, activateColor ? itemColor : Color.Transparent);
                        }
                        else
                        {
                            canvas.DrawText(font, item, .65f, itemPosition, itemColor);
                        }
                    }

                    // The ticked box is drawn over the empty one, so obtained items show a tick.
                    if (itemsObtained.Contains(item))
                    {
                        canvas.DrawWithDepth(checkedCheckBox, boxPosition, 0);
                    }
                boxPosition += new Vector2(0, shoppingListTexture.Height * 0.09f);
                itemPosition += new Vector2(0, shoppingListTexture.Height * 0.09f);
            }
        }

        /// <summary>
        /// Draw the items in the list at a different position on the screen because zoom is not 1
        /// </summary>
        /// <param name="canvas">the player's camera</param>
        /// <param name="pos">the passed camera position on the zoomed in map</param>
        /// <param name="zoom"></param>
        /// <param name="level"></param>
        public void DrawList(GameCanvas canvas, Vector2 pos, float zoom, Level level)
        {

            // Offsets and row steps are divided by zoom, matching the 1/zoom scale used for the
            // panel and check boxes.
            Vector2 boxPosition = pos + new Vector2(shoppingListTexture.Width * 0.05f, shoppingListTexture.Height * 0.12f) / zoom;
            Vector2 itemPosition = boxPosition + new Vector2(175, 0);
            Color itemColor;
            int amount ;
            Color storeColor;
            foreach (String item in itemsToGet)
            {
                itemColor = Color.Black;
                amount = 0;
                storeColor = Color.Green;
                foreach (Store s in level.stores)
                {
                    if (s.storeItem == item)
                    {
                        // amount stays 0 when no store sells the item, which the stock rule below
                        // treats as low.
                        amount = s.stock;
                        if (s.ItemColor == "Red")
                        {
                            itemColor = Color.Red;
                        }
                        else if (s.ItemColor == "Orange")
                        {
                            itemColor = Color.Orange;
                        }
                        else if (s.ItemColor == "Teal")
                        {
                            itemColor = Color.Teal;
                        }
                        else if (s.ItemColor == "Green")
                        {
                            itemColor = Color.Green;
                        }
                        else if (s.ItemColor == "Blue")
                        {
                            itemColor = Color.Blue;
                        }
                        else if (s.ItemColor == "Purple")
                        {
                            itemColor = Color.Purple;
                        }
                        else
                        {
                            itemColor = Color.White;
                        }
                    }
                }
                // Stock below 5 is shown orange if the player already holds the item and red if
                // not; otherwise it stays green.
                if (amount < 5)
                {
                    if (itemsObtained.Contains(item))
                    {
                        storeColor = Color.Orange;
                    }
                    else
                    {
                        storeColor = Color.Red;
                    }
                }
                
                canvas.DrawObject(emptyCheckBox, boxPosition - new Vector2(100, 0), new Vector2(1/zoom, 1/zoom), Color.White);
                                    canvas.DrawText(font, item, .7f / zoom, itemPosition - new Vector2(100,0), itemColor);
                                    Vector2 amountPosition = itemPosition + new Vector2(shoppingListTexture.Width*2+150, 0);
                                    if(amount < 10){
                                        amountPosition +=  new Vector2(80, 0);
                                    }
                canvas.DrawText(font, ""+amount, .7f/zoom, amountPosition, storeColor);

                if (itemsObtained.Contains(item))
                {
                    canvas.DrawObject(checkedCheckBox, boxPosition - new Vector2(100, 0), new Vector2(1/zoom, 1/zoom), Color.White);
                }
                boxPosition += new Vector2(0, shoppingListTexture.Height * 0.09f)/zoom;
                itemPosition += new Vector2(0, shoppingListTexture.Height * 0.09f) / zoom;
            }
        }

        /// <summary>
        /// Draw the list rising up on the screen until the print list button is released.
        /// </summary>
        /// <param name="canvas">the player's camera</param>
        /// <param name="zoom">should be 1</param>
        /// <param name="tempcPosition">the updated camera position</param>
        /// <param name="level">reference to the associated level instance</param>
        private void DrawListAnimation(GameCanvas canvas, float zoom, Vector2 tempcPosition, Level level)
        {
            tempCameraPos = tempcPosition;
            // The resting position is measured from the camera down past the canvas height, so the
            // panel follows the camera; listDisplacement then raises it from there.
            listPosition = tempCameraPos + new Vector2(0, canvas.Height + shoppingListTexture.Height - 50);
            listPosition.X = listPosition.X + shoppingListTexture.Width / 2;
            listPosition.Y = listPosition.Y - shoppingListTexture.Height / 2;

            // The panel rises 30 pixels per call up to 150, five calls from 0. It does so while Z
            // is held, while the player is in a store, or within 4000 ms of an item being gained
            // or stolen. Otherwise it sinks 30 per call back to 0.
            if (Keyboard.GetState().IsKeyDown(Keys.Z) || (level.player.CurrentState == Characters.Character.State.Store) || linger < 4000)
            {
                if(listDisplacement.Y < 150) listDisplacement += new Vector2(0, 30);
                listPosition -= listDisplacement;
                
            }
            else
            {
                if (listDisplacement.Y > 0)
                {
                    listDisplacement += new Vector2(0, -30);
                    listPosition -= listDisplacement;
                }
            }
            canvas.DrawObject(shoppingListTexture, listPosition, new Vector2(.7f, .75f), Color.LightYellow);

            DrawList(canvas, level);
            DrawList(canvas, level);
            DrawList(canvas, level);
            DrawList(canvas, level);
            DrawList(canvas, level);
            DrawList(canvas, level);
            DrawList(canvas, level);
            DrawList(canvas, level);
        }

        public void Draw(GameCanvas canvas, GameTime gameTime, float zoom, Vector2 tempCameraPos, Level level)
        {
            
            // Any zoom other than exactly 1 gets the fixed panel with stock counts; zoom 1 gets
            // the sliding panel.
            if (zoom != 1)
            {
                // Places the panel 50 pixels right of the camera and a quarter of the texture
                // height above mid-canvas, with the whole position scaled by 1/zoom.
                Vector2 mapListPosition = (canvas.cameraPosition + new Vector2(50, canvas.Height/2 - shoppingListTexture.Height/4)) * new Vector2(1/zoom, 1/zoom);
                canvas.DrawObject(shoppingListTexture, mapListPosition, new Vector2(1 / zoom  * .7f, 1 / zoom *.75f), Color.LightYellow);

                DrawList(canvas, mapListPosition, zoom, level);
                DrawList(canvas, mapListPosition, zoom, level);
                DrawList(canvas, mapListPosition , zoom, level);
                DrawList(canvas, mapListPosition, zoom, level);
                DrawList(canvas, mapListPosition, zoom, level);
                DrawList(canvas, mapListPosition, zoom, level);
                DrawList(canvas, mapListPosition, zoom, level);
                DrawList(canvas, mapListPosition, zoom, level);
            }
            else
            {
                DrawListAnimation(canvas, zoom, tempCameraPos, level);
            }
        }

    }
}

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
    /// <summary>
    /// A store's body holds four fixtures: a roof strip across the top, a wall on each side of the
    /// doorway, and a door along the doorway's bottom.
    /// </summary>
    public class Store : GameObject
    {
        [XmlIgnore]
        public static Dictionary<string, Texture2D> StoreTextures = new Dictionary<string, Texture2D>();

        // Seconds the store takes to sell one item to the other shoppers.
        private const float SALE_TIME = 5f;
        // Characters walk in up to 180 pixels below the store's top (see Character.Update); the doorway reaches above that.
        private const int DOORWAY_TOP = 150;
        // The door keeps this far from the doorway's sides, so whoever walks in through it clears them.
        private const int DOOR_MARGIN = 48;
        private const int DOOR_THICKNESS = 20;

        /// <summary>
        /// XmlSerializer writes these public fields; the [XmlIgnore] members are set only by the
        /// full constructor.
        /// </summary>
        public string storeItem;
        public string StoreType;
        public int stock;
        public string ItemColor;

        [XmlIgnore]
        public Fixture Door;
        [XmlIgnore]
        public Rectangle Entrance;
        [XmlIgnore]
        public int TimeOutOfStock;

        private float saleTime;

        /// <summary>
        /// XmlSerializer needs this constructor; a store made here has a body but no fixtures, Door
        /// or Entrance.
        /// </summary>
        public Store()
        {
            objBody = BodyFactory.CreateBody(GameObject.world, this);
        }

        public Store(string storeItem, Vector2 position, string storeType, int stock, string itemColor)
        {
            Body body = BodyFactory.CreateBody(GameObject.world, this);
            objBody = body;
            this.Position = position;
            oPosition = position;
            this.storeItem = storeItem;
            StoreType = storeType;
            this.stock = stock;
            ItemColor = itemColor;
            // LoadContent must have run first; an unknown StoreType throws KeyNotFoundException.
            oWidth = StoreTextures[StoreType].Width;
            oHeight = StoreTextures[StoreType].Height;

            // The doorway is the middle half of the front; the rest of the store blocks like a wall.
            int doorLeft = (int)oWidth / 4;
            // With a 400-pixel-wide texture, doorLeft is 100 and doorRight 300, so the doorway is
            // 200 wide.
            int doorRight = (int)oWidth - doorLeft;
            // In world pixels; the texture must be taller than DOORWAY_TOP or the height comes out
            // negative.
            Entrance = new Rectangle((int)position.X + doorLeft, (int)position.Y + DOORWAY_TOP, doorRight - doorLeft, (int)oHeight - DOORWAY_TOP);

            objFixture = body.CreateFixture(Box(0, 0, oWidth, DOORWAY_TOP));
            body.CreateFixture(Box(0, DOORWAY_TOP, doorLeft, oHeight));
            body.CreateFixture(Box(doorRight, DOORWAY_TOP, oWidth, oHeight));
            // At 400 wide the door spans 148 to 252; the doorway must be wider than twice
            // DOOR_MARGIN, 96 pixels.
            Door = body.CreateFixture(Box(doorLeft + DOOR_MARGIN, oHeight - DOOR_THICKNESS, doorRight - DOOR_MARGIN, oHeight));
        }

        // A rectangle from (left, top) to (right, bottom), in pixels from the store's top-left corner.
        private static PolygonShape Box(float left, float top, float right, float bottom)
        {
            // CreateRectangle takes half extents and a centre, so Box(0, 0, 400, 150) is 200 by 75
            // half-size around (200, 75), in sim units.
            Vertices rect = PolygonTools.CreateRectangle(ConvertUnits.ToSimUnits(right - left) / 2f, ConvertUnits.ToSimUnits(bottom - top) / 2f,
                new Vector2(ConvertUnits.ToSimUnits(left + right) / 2f, ConvertUnits.ToSimUnits(top + bottom) / 2f), 0);
            return new PolygonShape(rect, 1f);
        }

        public static void LoadContent(ContentManager content)
        {
            // Load textures for all stores.
            DirectoryInfo storeDir = new DirectoryInfo(content.RootDirectory + "//images//stores");
            // Every file counts; two files with the same parsed name, or a second call, make Add
            // throw.
            foreach (FileInfo file in storeDir.GetFiles("*.*"))
            {
                string storeName = GameObject.ParseName(file.Name);
                StoreTextures.Add(storeName, content.Load<Texture2D>(@"images\stores\" + storeName));
            }
        }

        // The store sells its stock down, one item at a time.
        public override void Update(GameTime gameTime)
        {
            if (stock > 0)
            {
                saleTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (saleTime >= SALE_TIME)
                {
                    // Subtracting keeps the overshoot, so a 5.02 s total leaves 0.02 s toward the
                    // next sale; at most one item sells per Update.
                    saleTime -= SALE_TIME;
                    stock--;
                }
            }
        }

        // The roof, the top half of the store, is drawn over the characters who walk in.
        public override void Draw(GameCanvas canvas, GameTime gameTime)
        {
            Texture2D texture = StoreTextures[StoreType];
            // Height / 2 rounds down for an odd height.
            canvas.DrawStore(texture, Position, new Rectangle(0, 0, texture.Width, texture.Height / 2));
        }
    }
}

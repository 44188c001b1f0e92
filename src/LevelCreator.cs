/*
 * Assembles a Level from a number. Zero builds a small blank room around the player. A positive or
 * negative number loads Levels\level_N.xml using its absolute value and then attaches the
 * pathfinding and character controllers. For positive numbers it also reads the saved high score
 * from the N-th line of GameEngine.destinationFile. Afterwards it derives highestPossible from the
 * stores' stock and seeds score from it. LoadLevel copies each deserialized object into a newly
 * constructed one rather than adding the deserialized instances to the level.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using FarseerPhysics.Dynamics;
using WithFarseer.Obstacles;
using WithFarseer.Controllers;
using WithFarseer.Characters;

namespace WithFarseer
{
    public class LevelCreator
    {
        private IAsyncResult result;
        private System.Random r = new Random();

        public LevelCreator()
        {
            r = new Random();
        }

        public Level CreateLevel(int levelNumber, GameCanvas canvas, World world, int gender)
        {
            Level level = new Level(world, gender);

            level.levelNumber = levelNumber;

            if (level.levelNumber > 0)
            {
                // Inside this block the reader named r hides the Random field of the same name.
                using (StreamReader r = new StreamReader(GameEngine.destinationFile))
                {

                    int i = 0;
                    string line = "";
                    while (i < level.levelNumber)
                    {
                        line = r.ReadLine();
                        i++;
                    }

                    level.highscore = Convert.ToDouble(line);

                }
            }

            if (levelNumber == 0)
            {
                CreateBlankLevel(level);
            }
            else if (levelNumber < 0)
            {
                // A negative number loads the same file as its positive counterpart but skips the
                // high-score read above.
                LoadLevel(level, -levelNumber);

                // The controllers are handed the level only after LoadLevel has filled its lists.
                level.pathfinder = new PathfindingController(world, level);

                level.crowdController = new CrowdController(world, level);
                level.copController = new CopController(world, level);
                level.thiefController = new ThiefController(world, level);
                level.shopperController = new ShopperController(world, level);
            }
            else if (levelNumber > 0)
            {
                LoadLevel(level, levelNumber);

                level.pathfinder = new PathfindingController(world, level);

                level.crowdController = new CrowdController(world, level);
                level.copController = new CopController(world, level);
                level.thiefController = new ThiefController(world, level);
                level.shopperController = new ShopperController(world, level);
            }

            // highestPossible is the largest value of (stock - 5) * 5 + 75 across all stores.
            // Stocks 5 and 9 give 75 and 95, so the result is 95. With no stores, as in the blank
            // level, it stays 0.
            level.highestPossible = 0;

            foreach (Store s in level.stores)
            {
                if (((s.stock-5) * 5 + 75) > level.highestPossible)
                {
                    level.highestPossible = ((s.stock - 5) * 5 + 75);
                }
            }

            // score starts at 1000 times highestPossible, so 95 gives 95000.
            level.score = level.highestPossible * 1000;

            return level;
        }

        /// <summary>
        /// Snaps the player's position, shifted left by half the entrance width, down to a 90-pixel
        /// grid. It then places the entrance at that origin, stacks three wall pieces in a column
        /// on each side and lays three floor tiles above the entrance.
        /// </summary>
        public void CreateBlankLevel(Level level)
        {
            int x = (int)level.player.Position.X - Entrance.EntranceTexture.Width / 2;
            int y = (int)level.player.Position.Y;

            // C#'s % keeps the sign of the dividend, so negative values need their own branch. For
            // x = -100, x % 90 is -10 and x -= 80 gives -180, the next multiple of 90 below. For
            // positive x = 100 the else branch gives 90.
            if (x % 90 < 0)
            {
                x -= 90 + x % 90;
            }
            else
            {
                x -= x % 90;
            }

            if (y % 90 < 0)
            {
                y -= 90 + y % 90;
            }
            else
            {
                y -= y % 90;
            }

            Vector2 origin = new Vector2(x, y);

            // The height of wall_s is the vertical step, so the pieces above the entrance row sit
            // at one and two of its heights.
            int wallWidth = Wall.WallTextures["wall_l"].Width;
            int wallHeight = Wall.WallTextures["wall_l"].Height;
            int topHeight = Wall.WallTextures["wall_s"].Height;

            string r = @"wall_l";
            string s = @"wall_s";
            string t = @"floor_l";

            level.entrance = new Entrance(origin);

            level.walls.Add(new Wall(origin + new Vector2(-wallWidth, 0), r));
            level.walls.Add(new Wall(origin + new Vector2(-wallWidth, -topHeight), s));
            level.walls.Add(new Wall(origin + new Vector2(-wallWidth, -topHeight * 2), s));

            level.floorTiles.Add(new Floor(origin + new Vector2(0, -topHeight), @"entrancecarpet"));
            level.floorTiles.Add(new Floor(origin + new Vector2(0, -topHeight * 2), t));
            level.floorTiles.Add(new Floor(origin + new Vector2(wallWidth, -topHeight * 2), t));

            // The right-hand column starts at the entrance texture's width, so the gap between the
            // two columns is exactly the entrance.
            level.walls.Add(new Wall(origin + new Vector2(Entrance.EntranceTexture.Width, 0), r));
            level.walls.Add(new Wall(origin + new Vector2(Entrance.EntranceTexture.Width, -topHeight), s));
            level.walls.Add(new Wall(origin + new Vector2(Entrance.EntranceTexture.Width, -topHeight * 2), s));

        }


        /// <summary>
        /// Deserializes a LevelData from the level file, then rebuilds every entity into the
        /// level's lists. Stores, walls and obstacles also go into olist but characters do not, and
        /// obstacles of type "map_kiosk" are also tracked in mapKiosks.
        /// </summary>
        public void LoadLevel(Level level, int levelNumber)
        {
            try
            {
            string filename = @"Levels\level_" + levelNumber + ".xml";
            Stream reader = TitleContainer.OpenStream(filename);
            StreamReader streamReader = new StreamReader(reader);

            XmlSerializer deserializer = new XmlSerializer(typeof(LevelData));

            XmlReaderSettings settings = new XmlReaderSettings();
            // DTD processing is prohibited and the resolver is null, so the XML cannot pull in
            // external entities.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            LevelData data = (LevelData)deserializer.Deserialize(XmlReader.Create(reader, settings));
            reader.Close();

            foreach (Floor floor in data.floors)
            {
                level.floorTiles.Add(new Floor(floor.Position, floor.FloorType));
            }

            foreach (Store store in data.stores)
            {
                Store newStore = new Store(store.storeItem, store.Position, store.StoreType, store.stock, store.ItemColor);
                level.stores.Add(newStore);
                level.olist.Add(newStore);
            }

            foreach (Wall wall in data.walls)
            {
                Wall newWall = new Wall(wall.Position, wall.WallType);
                level.walls.Add(newWall);
                level.olist.Add(newWall);
            }

            foreach (Crowd crowd in data.crowd)
            {
                // Crowd and shopper textures are random from 7 to 24, because Random.Next excludes
                // its upper bound. Cops always use texture 4 and thieves texture 5.
                Crowd newCrowd = new Crowd(level.world, crowd.Position, r.Next(7, 25));
                level.crowd.Add(newCrowd);
            }

            foreach (Cop cop in data.cops)
            {
                Cop newCop = new Cop(level.world, cop.Position, 4);
                level.cops.Add(newCop);
            }

            foreach (Shopper shopper in data.shoppers)
            {
                Shopper newShopper = new Shopper(level.world, shopper.Position, r.Next(7, 25));
                level.shoppers.Add(newShopper);
            }

            foreach (Thief thief in data.thieves)
            {
                Thief newThief = new Thief(level.world, thief.Position, 5);
                level.thieves.Add(newThief);
            }

            foreach (Obstacle obstacle in data.obstacles)
            {
                Obstacle newObstacle = new Obstacle(obstacle.Position, obstacle.ObstacleType);
                level.obstacles.Add(newObstacle);
                level.olist.Add(newObstacle);
                if (obstacle.ObstacleType == "map_kiosk")
                    level.mapKiosks.Add(newObstacle);
            }

            foreach (TriggerLocation trigger in data.triggers)
            {
                TriggerLocation newTrigger = new TriggerLocation(trigger.Position, trigger.Size, trigger.Text);
                level.triggers.Add(newTrigger);
            }

            level.entrance = new Entrance(data.entrance.Position);

            // The player is centred horizontally on the entrance, raised one image height above
            // its origin, then moved 400 pixels down.
            level.player.Position = level.entrance.Position + 
                new Vector2(Entrance.EntranceTexture.Width / 2, -level.player.imgHeight);
            level.player.Position += new Vector2(0, 400);

            // The intro group is one character with texture 7 at 375 pixels below that same base,
            // plus 39 with random textures 8 to 24 at 350, for 40 in all.
            level.intro.Add(new Character(level.world, level.entrance.Position +
                new Vector2(Entrance.EntranceTexture.Width / 2, -level.player.imgHeight) + new Vector2(0, 375), 7));
            for (int i = 0; i < 39; i++)
            {
                level.intro.Add(new Character(level.world, level.entrance.Position +
                    new Vector2(Entrance.EntranceTexture.Width / 2, -level.player.imgHeight) + new Vector2(0, 350), r.Next(8,25)));
            }

            // The shopping list is built from every store's item in store order. Duplicate items
            // are passed on unchanged.
            List<string> stockContent = new List<string>();
            foreach (Store store in level.stores)
            {
                stockContent.Add(store.storeItem);
            }
            level.shoppingList = new ShoppingList();
            level.shoppingList.SetShoppingList(stockContent);

            level.maximumVector = data.maximumVector;
            level.minimumVector = data.minimumVector;
            }
            catch (FileNotFoundException)
            {
                // FileNotFoundException is rethrown as is. Other exceptions are not caught either,
                // so a missing or malformed level file reaches the caller.
                throw;
            }
        }


    }
}

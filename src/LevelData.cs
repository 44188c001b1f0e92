/*
 * Groups a level's contents into one value: two vectors, lists of floors, stores, walls, several
 * kinds of characters, obstacles and triggers, plus one entrance.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace WithFarseer
{
    public struct LevelData
    {
        public Microsoft.Xna.Framework.Vector2 minimumVector;
        public Microsoft.Xna.Framework.Vector2 maximumVector;

        /// <summary>
        /// Copying this struct copies only the list references, so all copies share the same lists;
        /// a default instance leaves every list null.
        /// </summary>
        public List<Floor> floors;
        public List<Store> stores;
        public List<Wall> walls;
        public List<Characters.Crowd> crowd;
        public List<Characters.Shopper> shoppers;
        public List<Characters.Cop> cops;
        public List<Characters.Thief> thieves;
        public List<Obstacles.Obstacle> obstacles;
        public List<TriggerLocation> triggers;

        public Entrance entrance;
    }
}

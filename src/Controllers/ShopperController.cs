/*
 * Steers every shopper each frame toward randomly chosen store entrances on a grid of 90-pixel
 * cells, using the level's pathfinder for routes. Update runs initializePaths once on its first
 * call. It then shifts each shopper's position history and picks a velocity from one of several
 * cases: walking into or out of a store, arriving at the goal cell, choosing a new store,
 * following the path, or heading straight for the door. It passes that velocity to the shopper's
 * own Update. Any escorting or chasing cop within 200 pixels then overrides it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;
using WithFarseer.Characters;
namespace WithFarseer.Controllers
{
    public class ShopperController
    {
        //The stores that the shoppers are going to
        private List<Store> stores;
        private List<Cop> cops;
        private PathfindingController pathfinder;
        private Random r;
        //Height and Width of each level's grid world
        private float worldHeight;
        private float worldWidth;
        /// <summary>
        /// Update only checks whether this is still 0, so paths are initialised once per
        /// controller.
        /// </summary>
        private int init = 0;

        /**
         * Shopper Controller constructor. Call in Level
         */
        public ShopperController(World world, Level lev)
        {
            // These are the level's own list objects, not copies, so later changes to the level's
            // lists show up here.
            this.stores = lev.stores;
            this.cops = lev.cops;
            r = new Random();
            pathfinder = lev.pathfinder;
            worldHeight = pathfinder.gridheight;
            worldWidth = pathfinder.gridwidth;
        }

        /**
         * Finds the closest open grid around a shopper.
         * Set the Xdirection to vector.X and Y to vector.Y to use
         */
        public Vector2 findClosestOpenGrid(Shopper s)
        {
            // Probes the cells 90 pixels to either side: an occupied right neighbour gives -1,
            // otherwise an occupied left one gives +1, otherwise 0. The result points away from
            // the blocked side without checking that side is free, e.g. right occupied gives (-1,
            // 0) even if left is occupied too.
            int Xdirection = pathfinder.getOccupied((int)s.Position.X + 90, (int)s.Position.Y) ? -1 : pathfinder.getOccupied((int)s.Position.X - 90, (int)s.Position.Y) ? 1 : 0;
            int Ydirection = 0;
            // Vertical neighbours are probed only when neither horizontal one is occupied, so at
            // most one component is non-zero.
            if (Xdirection == 0)
            {
                Ydirection = pathfinder.getOccupied((int)s.Position.X, (int)s.Position.Y + 90) ? -1 : pathfinder.getOccupied((int)s.Position.X, (int)s.Position.Y - 90) ? 1 : 0;
            }
            return new Vector2(Xdirection, Ydirection);
        }

        /**
         * Uses the findClosestOpenGrid method to move towards the closest open grid.
         */
        public void MoveToClosestOpenGrid(GameTime gameTime, Shopper s)
        {
            Vector2 openGrid = findClosestOpenGrid(s);
            s.Velocity = new Vector2(openGrid.X * s.speed, openGrid.Y * s.speed);
            s.Update(gameTime, s.Velocity);
        }

        public void Update(GameTime gametime, List<Shopper> shoppers)
        {
            if (init == 0)
            {
                initializePaths(shoppers);
                init++;
            }
                
            foreach (Shopper shopper in shoppers)
            {
                // Shifts the history before moving: afterwards lastPos3 holds the position taken
                // at the start of the call two frames back, which the stuck test compares against.
                shopper.lastPos3 = shopper.lastPos2;
                shopper.lastPos2 = shopper.lastPos;
                shopper.lastPos = shopper.Position;
                // A shopper in the Store state that has not yet entered walks along Y only: +speed
                // while leaving, -speed while going in.
                if (shopper.CurrentState == Character.State.Store && !shopper.entered)
                {
                    if(shopper.leavingStore){
                        shopper.Velocity = new Vector2(0, shopper.speed);
                    } else {
                        shopper.Velocity = new Vector2(0, -shopper.speed);
                    }
                    shopper.Update(gametime, shopper.Velocity);
                }
                else
                {
                    // Counts a frame as stuck when an axis with a requested speed above 1 has
                    // moved less than 1 pixel over that window; any progress resets the counter to
                    // 0.
                    if ((Math.Abs(shopper.lastPos3.X - shopper.Position.X) < 1f && Math.Abs(shopper.Velocity.X) > 1f) || (Math.Abs(shopper.lastPos3.Y - shopper.Position.Y) < 1f && Math.Abs(shopper.Velocity.Y) > 1f)) {
                        shopper.stuck++;
                    } else {
                        shopper.stuck = 0;
                    }
                    // The goal test shifts X 20 pixels left and Y 30 pixels down before taking the
                    // cell. On arrival the path is dropped and entering is set, so the null-path
                    // case below does not pick a new store while the shopper walks up into the
                    // door.
                    if ((int)((shopper.Position.X - 20)/ 90) == shopper.goalCell.X && (int)((shopper.Position.Y + 30)/90) == shopper.goalCell.Y && !shopper.leavingStore)
                    {
                        shopper.Velocity = new Vector2(0, -shopper.speed);
                        shopper.PathPointer = 0;
                        shopper.Path = null;
                        shopper.entering = true;
                        shopper.Update(gametime, shopper.Velocity);
                        //reset path
                    }
                    else if (shopper.stuck > 25 || shopper.entered || (shopper.Path == null && !shopper.entering))
                    {
                        // Picks a new store after more than 25 stuck frames, after a store visit,
                        // or when there is no path and the shopper is not entering; stores must be
                        // non-empty for the indexing below.
                        int storeInt = r.Next(0, stores.Count);
                        // Rerolls until the store differs from the previous one; the Count check
                        // stops this looping forever when only one store exists.
                        while (storeInt == shopper.lastStore && stores.Count > 1)
                        {
                            storeInt = r.Next(0, stores.Count);
                        }
                        shopper.lastStore = storeInt;
                        shopper.PathPointer = 0;
                        int storeDoorFromLeft = r.Next(0, stores[storeInt].Entrance.Width);
                        // The target is a random cell in front of the door. Example: an entrance
                        // at X=900, Y=180, width 180, height 90 gives a column offset in 0..179
                        // and a row offset in 90..359, so the target cell is X 10 or 11 and Y 3, 4
                        // or 5.
                        int storeDoorFromTop = r.Next(stores[storeInt].Entrance.Height, stores[storeInt].Entrance.Height + 270);
                        shopper.Path = pathfinder.FindPath(new Point((int)(shopper.Position.X / 90), (int)((shopper.Position.Y + 30)/90)), new Point((stores[storeInt].Entrance.X + storeDoorFromLeft) / 90, (stores[storeInt].Entrance.Y + storeDoorFromTop) / 90));
                        // goalCell always uses the door's middle column, so it can differ from the
                        // path's end in X; in the example above it is (900 + 90) / 90 = 11.
                        shopper.goalCell = new Vector2((stores[storeInt].Entrance.X + stores[storeInt].Entrance.Width / 2) / 90, (stores[storeInt].Entrance.Y + storeDoorFromTop) / 90);
                        

                        shopper.entered = false;
                        // This frame still moves with the previous velocity; the new path is first
                        // followed on the next call.
                        shopper.Update(gametime, shopper.Velocity);
                        shopper.stuck = 0;
                        shopper.entering = false;
                    }
                    else if (shopper.Path != null)
                    {
                        // Follows the path while points remain and the shopper's cell, here
                        // without the 20-pixel X shift, is not the goal cell.
                        if (shopper.Path.Count > 0 && shopper.PathPointer < shopper.Path.Count && ((int)(shopper.Position.X / 90) != shopper.goalCell.X || (int)((shopper.Position.Y + 30) / 90) != shopper.goalCell.Y))
                        {

                            // Adding 45, half a cell, before dividing rounds a path point to the
                            // nearest cell index; once the shopper is in that cell it moves on to
                            // the next point.
                            if ((int)(shopper.Position.X / 90) == (int)((shopper.Path[shopper.PathPointer].X + 45) / 90) && (int)((shopper.Position.Y + 30) / 90) == (int)((shopper.Path[shopper.PathPointer].Y + 45) / 90))
                            {
                                shopper.PathPointer += 1;
                            }
                            if (shopper.PathPointer < shopper.Path.Count)
                            {
                                // Each axis takes the sign of the cell difference, so diagonal
                                // steps are possible. Example: next cell (5, 3) with the shopper
                                // in (4, 3) gives (1, 0), so the velocity is (speed, 0).
                                int xdirection = ((int)((shopper.Path[shopper.PathPointer].X + 45) / 90) - (int)(shopper.Position.X / 90)) == 0 ? 0 : ((int)((shopper.Path[shopper.PathPointer].X + 45) / 90) - (int)(shopper.Position.X / 90)) < 0 ? -1 : 1;
                                int ydirection = ((int)((shopper.Path[shopper.PathPointer].Y + 45) / 90) - (int)((shopper.Position.Y + 30) / 90)) == 0 ? 0 : ((int)((shopper.Path[shopper.PathPointer].Y + 45) / 90) - (int)((shopper.Position.Y + 30) / 90)) < 0 ? -1 : 1;
                                shopper.Velocity = new Vector2(xdirection * shopper.speed, ydirection * shopper.speed);
                            }
                            else
                            {
                                // With the path used up, steers straight for the horizontal middle
                                // of the door and its top edge; the 5-pixel dead zone on each axis
                                // stops the shopper jittering once it is that close.
                                int middleOfDoor = stores[shopper.lastStore].Entrance.X + stores[shopper.lastStore].Entrance.Width / 2;
                                int doorDepth = stores[shopper.lastStore].Entrance.Y;
                                float xDisplacement = middleOfDoor - shopper.Position.X;
                                float yDisplacement = doorDepth - shopper.Position.Y;
                                int xDirection = Math.Abs(xDisplacement) < 5 ? 0 : xDisplacement > 0 ? 1 : -1;
                                int yDirection = Math.Abs(yDisplacement) < 5 ? 0 : yDisplacement > 0 ? 1 : -1;
                                shopper.Velocity = new Vector2(xDirection * shopper.speed, yDirection * shopper.speed);
                            }
                        }
                        else
                        {
                            int middleOfDoor = stores[shopper.lastStore].Entrance.X + stores[shopper.lastStore].Entrance.Width / 2;
                            int doorDepth = stores[shopper.lastStore].Entrance.Y;
                            float xDisplacement = middleOfDoor - shopper.Position.X;
                            float yDisplacement = doorDepth - shopper.Position.Y;
                            int xDirection = Math.Abs(xDisplacement) < 5 ? 0 : xDisplacement > 0 ? 1 : -1;
                            int yDirection = Math.Abs(yDisplacement) < 5 ? 0 : yDisplacement > 0 ? 1 : -1;
                            shopper.Velocity = new Vector2(xDirection * shopper.speed, yDirection * shopper.speed);
                        }
                        shopper.Update(gametime, shopper.Velocity);


                    }
                    else
                    {
                        // Reached only with no path while entering is set, so the shopper keeps
                        // heading for the door of lastStore.
                        int middleOfDoor = stores[shopper.lastStore].Entrance.X + stores[shopper.lastStore].Entrance.Width / 2;
                        int doorDepth = stores[shopper.lastStore].Entrance.Y;
                        float xDisplacement = middleOfDoor - shopper.Position.X;
                        float yDisplacement = doorDepth - shopper.Position.Y;
                        int xDirection = Math.Abs(xDisplacement) < 5 ? 0 : xDisplacement > 0 ? 1 : -1;
                        int yDirection = Math.Abs(yDisplacement) < 5 ? 0 : yDisplacement > 0 ? 1 : -1;
                        shopper.Velocity = new Vector2(xDirection * shopper.speed, yDirection * shopper.speed);

                        shopper.Update(gametime, shopper.Velocity);
                    }
                }
                //make shoppers seem afraid

                foreach (Cop cop in cops)
                {
                    float distX = Math.Abs((int)shopper.Position.X - (int)cop.Position.X);
                    float distY = Math.Abs((int)shopper.Position.Y - (int)cop.Position.Y);
                    double dist = Math.Sqrt((distX * distX) + (distY * distY));
                    // Only escorting or chasing cops scare shoppers. Between 150 and 200 pixels
                    // the shopper freezes, and nearer than that it backs away. Each cop in range
                    // causes one more shopper.Update this frame, on top of the one above.
                    if (dist < 200 && (cop.currentState == Cop.State.Escorting || cop.currentState == Cop.State.Chasing))
                    {
                        if (dist > 150 && dist < 200)
                        {
                            shopper.Velocity = Vector2.Zero;
                            shopper.Update(gametime, shopper.Velocity);
                        }
                        else
                        {
                            int Xdirection = distX == 0 ? 0 : shopper.Position.X - cop.Position.X < 0 ? -1 : 1;
                            int Ydirection = distY == 0 ? 0 : shopper.Position.Y - cop.Position.Y < 0 ? -1 : 1;
                            // The escape speed is a fixed 2 horizontally and 1.75 vertically, not
                            // scaled by the shopper's speed; on an axis where the truncated
                            // positions are equal the component is 0.
                            shopper.Velocity = new Vector2(Xdirection * 2f, Ydirection * 1.75f);
                            shopper.Update(gametime, shopper.Velocity);
                        }
                    }
                }
            }
        }

        private void initializePaths(List<Shopper> shoppers)
        {
            foreach (Shopper shopper in shoppers)
            {
                // Uses the same target choice as the retarget branch, but the path ends at the
                // door's middle column and the previous store is not avoided.
                int storeInt = r.Next(0, stores.Count);
                shopper.lastStore = storeInt;
                shopper.PathPointer = 0;
                int storeDoorFromTop = r.Next(stores[storeInt].Entrance.Height, stores[storeInt].Entrance.Height + 270);
                shopper.Path = pathfinder.FindPath(new Point((int)(shopper.Position.X / 90), (int)((shopper.Position.Y + 30) / 90)), new Point((stores[storeInt].Entrance.X + stores[storeInt].Entrance.Width / 2) / 90, (stores[storeInt].Entrance.Y + storeDoorFromTop) / 90));
                shopper.goalCell = new Vector2((stores[storeInt].Entrance.X + stores[storeInt].Entrance.Width / 2) / 90, (stores[storeInt].Entrance.Y + storeDoorFromTop) / 90);
            }
        }
    }
}

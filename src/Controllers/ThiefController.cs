/*
 * Drives every thief in the level once per frame from Update. Update first holds thieves still
 * while the player is in a store and nudges them off blocked cells, then runs a per-thief state
 * machine of Patrolling, Chasing, Battling and Leaving. Movement works on a 90-pixel grid:
 * positions divided by 90 give cells, and thieves steer toward one path node from the shared
 * PathfindingController at a time. Kill switches a thief to Leaving with a path to the entrance,
 * and a leaving thief that gets within two cells of that exit is removed from the thief list and
 * from the physics world. Those lists belong to the Level, so removals show up there too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using WithFarseer.Characters;
using WithFarseer.Controllers;

namespace WithFarseer.Controllers
{
    public class ThiefController
    {
        private List<GameObject> obstacles;
        /// <summary>
        /// Milliseconds a chasing thief follows one path before it asks the pathfinder for a new
        /// one to the player's current cell.
        /// </summary>
        private const int INTERVAL = 1000;
        private const float THIEF_SPEED = 3;
        /// <summary>
        /// Per-axis speeds for chasing, battling and nudging; a thief moving diagonally covers 3.5
        /// horizontally and 3 vertically.
        /// </summary>
        public const float THIEF_SPEED_X = 3.5f;
        public const float THIEF_SPEED_Y = 3f;
        /// <summary>
        /// Straight-line pixel distance between thief and player within which a thief notices the
        /// player.
        /// </summary>
        private const double SIGHTRANGE = 500;
        private List<Thief> thieves;
        public PathfindingController pathfinder;
        private List<Cop> cops;
        Point closest;
        Random r;
        Entrance entrance;
        ShoppingList list;
        Level level;

        /// <summary>
        /// Keeps references to the Level's own lists and services, so a thief removed in Update is
        /// also gone from lev.thieves.
        /// </summary>
        public ThiefController(World world, Level lev)
        {
            obstacles = lev.olist;
            r = new Random();
            level = lev;
            thieves = lev.thieves;
            cops = lev.cops;
            list = lev.shoppingList;
            entrance = lev.entrance;
            pathfinder = lev.pathfinder;
        }

        /// <summary>
        /// Sends a thief toward the exit. With steal true it first takes an item from the shopping
        /// list and sets the thief's speaking flag.
        /// </summary>
        public void Kill(Thief thief, Player player, bool steal)
        {
            if (steal)
            {
                list.Steal();
                thief.speaking = true;
            }
            thief.PathPointer = 0;
            
            // The exit cell is the column under the entrance's horizontal centre and the row 60
            // pixels above its Y. For example, an entrance at (900, 600) with a 180-wide texture
            // gives ((900 + 90) / 90, (600 - 60) / 90) = (11, 6).
            int exitX = (int)(entrance.Position.X + Entrance.EntranceTexture.Bounds.Width / 2) / 90;
            int exitY = (int)(entrance.Position.Y - 60) / 90;

            // The path is searched between grid cells, so both ends are pixel positions divided by
            // 90. PathPointer was reset above so following starts at the first node.
            thief.Path = pathfinder.FindPath(new Point((int)(thief.Position.X / 90), (int)(thief.Position.Y / 90)), new Point(exitX, exitY));
            thief.goalCell = new Vector2(exitX, exitY);
            // currenttime restarts here so the Leaving case can time the speech bubble from this
            // moment.
            thief.currentState = Thief.State.Leaving;
            thief.currenttime = 0;
            thief.walkdelay = 0.1f;
        }
        /// <summary>
        /// Returns a unit step away from blocked neighbour cells, probed 90 pixels to each side.
        /// Horizontally, a blocked right gives -1 and a blocked left gives 1; both blocked or
        /// neither blocked gives 0. Only when that is 0 is vertical checked, with blocked below
        /// giving -1 ahead of blocked above giving 1. With no blocked neighbour the result is (0,
        /// 0).
        /// </summary>
        public Vector2 findClosestOpenGrid(Thief thief)
        {
            int x = 0;
            if (pathfinder.getOccupied(((int)(thief.Position.X)) + 90, (int)(thief.Position.Y)) && pathfinder.getOccupied(((int)(thief.Position.X)) - 90, (int)(thief.Position.Y)))
            {
                x = 0;
            }
            else
            {
                x = pathfinder.getOccupied(((int)(thief.Position.X)) + 90, (int)(thief.Position.Y)) ? -1 : pathfinder.getOccupied(((int)(thief.Position.X)) - 90, (int)(thief.Position.Y)) ? 1 : 0;
            }

            int y = 0;
            if (x == 0)
            {
                y = pathfinder.getOccupied((int)(thief.Position.X), ((int)(thief.Position.Y)) + 90) ? -1 : pathfinder.getOccupied((int)(thief.Position.X), ((int)(thief.Position.Y)) - 90) ? 1 : 0;
            }
            return new Vector2(x, y);
        }
        /// <summary>
        /// Scales that step by the per-axis speeds and applies it this frame; a (0, 0) step stops
        /// the thief.
        /// </summary>
        public void MoveToClosestOpenGrid(GameTime gameTime, Thief thief)
        {
            Vector2 newDir = findClosestOpenGrid(thief);
            thief.Velocity = new Vector2(newDir.X * THIEF_SPEED_X, newDir.Y * THIEF_SPEED_Y);
            thief.Update(gameTime, thief.Velocity);
        }
        /// <summary>
        /// Uses the same neighbour test as findClosestOpenGrid, but around the player, and returns
        /// the player's cell plus that one-cell offset. For example, a player at (200, 400) with
        /// the right neighbour blocked gives (2 - 1, 4) = (1, 4).
        /// </summary>
        public Point findClosestPlayerGrid()
        {
            Player player = level.player;
            // With all four neighbours blocked there is no open cell to offer, and (0, 0) comes
            // back.
            if (pathfinder.getOccupied(((int)(player.Position.X)) + 90, (int)(player.Position.Y)) && pathfinder.getOccupied((int)(player.Position.X), ((int)(player.Position.Y)) + 90) &&
                pathfinder.getOccupied(((int)(player.Position.X)) - 90, (int)(player.Position.Y)) && pathfinder.getOccupied((int)(player.Position.X), ((int)(player.Position.Y)) - 90))
            {
                return new Point(0, 0);
            }
            if (pathfinder.getOccupied(((int)(player.Position.X)) + 90, (int)(player.Position.Y)) && pathfinder.getOccupied((int)(player.Position.X), ((int)(player.Position.Y)) + 90) &&
                pathfinder.getOccupied(((int)(player.Position.X)) - 90, (int)(player.Position.Y)) && pathfinder.getOccupied((int)(player.Position.X), ((int)(player.Position.Y)) - 90))
            {
                return new Point(0, 0);
            }
            int x = 0;
            if (pathfinder.getOccupied(((int)(player.Position.X)) + 90, (int)(player.Position.Y)) && pathfinder.getOccupied(((int)(player.Position.X)) - 90, (int)(player.Position.Y)))
            {
                x = 0;
            }
            else
            {
                x = pathfinder.getOccupied(((int)(player.Position.X)) + 90, (int)(player.Position.Y)) ? -1 : pathfinder.getOccupied(((int)(player.Position.X)) - 90, (int)(player.Position.Y)) ? 1 : 0;
            }

            int y = 0;
            if (x == 0)
            {
                y = pathfinder.getOccupied((int)(player.Position.X), ((int)(player.Position.Y)) + 90) ? -1 : pathfinder.getOccupied((int)(player.Position.X), ((int)(player.Position.Y)) - 90) ? 1 : 0;
            }
            Point pt = new Point((int)(player.Position.X / 90) + x, (int)(player.Position.Y / 90) + y);
            Console.WriteLine(pt.X + ", " + pt.Y);
            // The offset cell is returned when it lies within two cells of the player's cell on
            // both axes; otherwise (0, 0) is returned.
            if (Math.Abs(pt.X - (int)(player.Position.X / 90)) < 3 && Math.Abs(pt.Y - (int)(player.Position.Y / 90)) < 3)
                return pt;
            return new Point(0, 0);
        }
        /// <summary>
        /// Thieves are handled in list order. Any exception while handling one leaves it standing
        /// still for this frame, and the loop goes on to the next thief.
        /// </summary>
        public void Update(GameTime gameTime, Player player)
        {
            // Road Map For Updating:
            // 1.) Check if player is near and hiding or patrolling
            // 2.) Update Path to follow the player after a time interval
            foreach (Thief thief in thieves)
            {
                try
                {
                    // While the player is in a store, every thief gets zero velocity and skips the
                    // rest of its logic.
                    if (player.CurrentState == Player.State.Store || player.storeIn != null)
                    {
                        thief.Velocity = Vector2.Zero;
                        thief.Update(gameTime, thief.Velocity);
                        continue;
                    }
                    // The probe point is 30 pixels below the position, the same offset the
                    // path-following code adds to Y. A thief on a blocked cell is nudged out
                    // unless it is chasing or battling.
                    if (pathfinder.getOccupied((int)thief.Position.X, (int)(thief.Position.Y + 30)) && thief.currentState != Thief.State.Battling && thief.currentState != Thief.State.Chasing)
                    {
                        MoveToClosestOpenGrid(gameTime, thief);
                        continue;
                    }
                    float distX = (Math.Abs(player.Position.X - thief.Position.X));
                    float distY = (Math.Abs(player.Position.Y - thief.Position.Y));
                    // Offsets of 300 and 400 give 500, which is not less than SIGHTRANGE, so the
                    // player counts as out of sight.
                    double distance = (Math.Sqrt(distX * distX + distY * distY));
                    // When the player stands on a blocked cell within sight, a chasing thief
                    // steers straight at them instead of following a path.
                    if (pathfinder.getOccupied((int)player.Position.X, (int)player.Position.Y) && distance < SIGHTRANGE && thief.currentState == Thief.State.Chasing)
                    {
                        // Dead zones of 20 pixels horizontally and 10 vertically stop jitter once
                        // the thief is aligned. For example, thief X 100 and player X 150 differ
                        // by -50, so dirX = 1 and the thief moves right.
                        int dirX = Math.Abs((int)thief.Position.X - (int)player.Position.X) < 20 ? 0 :  (int)thief.Position.X - (int)player.Position.X < 0 ? 1 : -1;
                        int dirY = Math.Abs((int)thief.Position.Y - (int)player.Position.Y) < 10 ? 0 : (int)thief.Position.Y - (int)player.Position.Y < 0 ? 1 : -1;
                        thief.Velocity = new Vector2(dirX * THIEF_SPEED_X, dirY * THIEF_SPEED_Y);
                        thief.Update(gameTime, thief.Velocity);
                        continue;
                    }


                    switch (thief.currentState)
                    {
                        case Thief.State.Patrolling:
                            {
                                thief.speaking = false;
                                thief.speaking1 = false;
                                // Chasing and battling both need something left on the shopping
                                // list; with it empty the thief keeps patrolling however close the
                                // player is. Between 150 and 500 pixels starts a chase, and 150 or
                                // closer starts a fight.
                                if (distance > 150 && distance < SIGHTRANGE && list.length() > 0)
                                {
                                    thief.currentState = Thief.State.Chasing;
                                    thief.speaking1 = true;
                                    thief.walkdelay = 0.1f;
                                }
                                else if (distance <= 150 && list.length() > 0)
                                    thief.currentState = Thief.State.Battling;
                                else
                                {
                                    // The thief walks at speed 1 along X and turns round once
                                    // patrolcount passes 100 updates.
                                    if (thief.patrolcount > 100)
                                    {
                                        thief.patroldir = -thief.patroldir; thief.patrolcount = 0;
                                    }
                                    thief.Velocity = new Vector2(thief.patroldir, 0);
                                    thief.patrolcount++;
                                    thief.Update(gameTime, thief.Velocity);
                                }
                                break;
                            }
                        case Thief.State.Battling:
                            {
                                // The thief stays in battle until the player is more than 250
                                // pixels away, while Patrolling enters battle only at 150 or less.
                                // This gap keeps it from flipping between states at one distance.
                                if (distance <= 250)
                                {
                                    thief.currenttime = 0;
                                    int dirX = Math.Abs((int)thief.Position.X - (int)player.Position.X) < 20 ? 0 :  (int)thief.Position.X - (int)player.Position.X < 0 ? 1 : -1;
                                    int dirY = Math.Abs((int)thief.Position.Y - (int)player.Position.Y) < 10 ? 0 :  (int)thief.Position.Y - (int)player.Position.Y < 0 ? 1 : -1;
                                    thief.Velocity = new Vector2(dirX * THIEF_SPEED_X, dirY * THIEF_SPEED_Y);
                                    thief.Update(gameTime, thief.Velocity);
                                }
                                else
                                    thief.currentState = Thief.State.Chasing;
                                break;
                            }
                        // An unescorted or caught thief runs along its path while it is more than
                        // two cells from the exit on either axis. An uncaught escorted thief
                        // stands still. Otherwise it is within two cells of the exit and is
                        // removed.
                        case Thief.State.Leaving:
                            {
                                thief.speaking1 = false;
                                // currenttime counts milliseconds since Kill reset it; once past
                                // 3000 the speech bubble is turned off.
                                thief.currenttime += gameTime.ElapsedGameTime.Milliseconds;
                                // Run like the wind.
                                if ((thief.escort == null || thief.caught) && (Math.Abs((int)(thief.Position.X / 90) - thief.goalCell.X) > 2 || Math.Abs((int)(thief.Position.Y / 90) - thief.goalCell.Y) > 2))
                                {
                                    if (thief.currenttime > 3000)
                                    {
                                        thief.speaking = false;
                                    }
                                    // Steering runs only while PathPointer is before the last node
                                    // of a path with at least two nodes.
                                    if (thief.Path.Count > 1 && thief.PathPointer < thief.Path.Count - 1)
                                    {
                                        // A path node maps to a cell by adding 45 and dividing by
                                        // 90 (node X 900 gives cell 10), and the thief's row uses
                                        // its Y plus 30. Standing in the node's cell moves the
                                        // pointer on to the next node.
                                        if ((int)(thief.Position.X / 90) == (int)((thief.Path[thief.PathPointer].X + 45)/90) &&
                                            (int)((thief.Position.Y + 30)/90) == (int)((thief.Path[thief.PathPointer].Y + 45)/90))
                                        {
                                            //Move to next node in path
                                            if(thief.PathPointer + 1 < thief.Path.Count)
                                                thief.PathPointer++;
                                        }
                                        int dirX = ((int)((thief.Path[thief.PathPointer].X + 45) / 90) - (int)(thief.Position.X / 90) == 0 ? 0 : 
                                            ((int)((thief.Path[thief.PathPointer].X + 45) / 90) - (int)(thief.Position.X / 90) < 0 ? -1 : 1));

                                        int dirY = (int)((thief.Path[thief.PathPointer].Y + 45) / 90) - (int)((thief.Position.Y + 30) / 90) == 0 ? 0 :
                                            ((int)((thief.Path[thief.PathPointer].Y + 45) / 90) - (int)((thief.Position.Y + 30) / 90) < 0 ? -1 : 1);
                                        
                                        // Fleeing uses 7 and 6 per axis, about twice the chase
                                        // speeds.
                                        thief.Velocity = new Vector2(dirX * 7, dirY * 6);
                                        thief.Update(gameTime, thief.Velocity);
                                    }
                                }
                                else if (thief.escort != null && !thief.caught)
                                {
                                    thief.Velocity = Vector2.Zero;
                                    thief.Update(gameTime, thief.Velocity);
                                }
                                else
                                {
                                    if (Math.Abs((int)(thief.Position.X / 90) - thief.goalCell.X) <= 2 && Math.Abs((int)(thief.Position.Y / 90) - thief.goalCell.Y) <= 2)
                                    {
                                        // thieves is the list the foreach is enumerating, and
                                        // changing it mid-loop makes the next step of the
                                        // enumerator throw. The method therefore returns at once,
                                        // and thieves later in the list skip this frame. Removing
                                        // the body stops the physics world from simulating it.
                                        thieves.Remove(thief);
                                        level.world.RemoveBody(thief.objBody);
                                        return;
                                    }
                                    else
                                    {
                                        if (pathfinder.getOccupied((int)thief.Position.X, (int)thief.Position.Y))
                                        {
                                            MoveToClosestOpenGrid(gameTime, thief);
                                        }
                                        else
                                        {
                                            Kill(thief, player, false);
                                        }
                                    }
                                }
                                break;
                            }
                        case Thief.State.Chasing:
                            {
                                thief.currenttime += gameTime.ElapsedGameTime.Milliseconds;
                                // Once more than 3000 milliseconds of chasing have built up, the
                                // chase speech bubble is turned off.
                                thief.chaseTime += gameTime.ElapsedGameTime.Milliseconds;
                                if (thief.chaseTime > 3000)
                                {
                                    thief.speaking1 = false;
                                }
                                // A distance of exactly 500 matches neither test and falls to the
                                // else below, which nudges the thief toward an open cell.
                                if (distance > SIGHTRANGE)
                                {
                                    thief.currentState = Thief.State.Patrolling;
                                }
                                else
                                    if (distance < SIGHTRANGE)
                                    {
                                        
                                        // A new path to the player's cell is requested every
                                        // INTERVAL milliseconds, or as soon as the pointer has run
                                        // past the end of the old path.
                                        if (thief.currenttime > INTERVAL || thief.PathPointer >= thief.Path.Count)
                                        {
                                            thief.currenttime = 0;
                                            thief.PathPointer = 0;

                                            thief.Path = pathfinder.FindPath(new Point((int)(thief.Position.X / 90), (int)(thief.Position.Y / 90)), new Point((int)(player.Position.X/90), (int)(player.Position.Y/90)));
                                        }
                                        // The path is followed only between 250 and 500 pixels; at
                                        // 250 or closer the thief switches to battling.
                                        if (thief.Path.Count > 0 && distance > 250 && distance < SIGHTRANGE)
                                        {
                                            // Direction is taken before the pointer advances. On
                                            // the frame the thief reaches a node's cell both
                                            // directions are therefore 0, and it pauses for that
                                            // frame.
                                            int dirX = ((int)((thief.Path[thief.PathPointer].X + 45) / 90) - (int)(thief.Position.X / 90) == 0 ? 0 :
                                            ((int)((thief.Path[thief.PathPointer].X + 45) / 90) - (int)(thief.Position.X / 90) < 0 ? -1 : 1));

                                            int dirY = (int)((thief.Path[thief.PathPointer].Y + 45) / 90) - (int)((thief.Position.Y + 30) / 90) == 0 ? 0 :
                                                ((int)((thief.Path[thief.PathPointer].Y + 45) / 90) - (int)((thief.Position.Y + 30) / 90) < 0 ? -1 : 1);
                                            if ((int)(thief.Position.X / 90) == (int)((thief.Path[thief.PathPointer].X + 45) / 90) &&
                                            (int)((thief.Position.Y + 30) / 90) == (int)((thief.Path[thief.PathPointer].Y + 45) / 90))
                                            {
                                                //Move to next node in path
                                                if (thief.PathPointer + 1 < thief.Path.Count)
                                                    thief.PathPointer++;
                                                else
                                                {
                                                    // Pushing the pointer past the end forces a repath
                                                    // on the next frame, and break leaves the switch so
                                                    // the thief is not moved this frame.
                                                    thief.PathPointer += thief.Path.Count;
                                                    break;
                                                }
                                            }
                                            thief.Velocity = new Vector2(dirX * THIEF_SPEED_X, dirY * THIEF_SPEED_Y);
                                            thief.Update(gameTime, thief.Velocity);
                                        }
                                        else if(distance <= 250)
                                        {
                                            thief.currentState = Thief.State.Battling;
                                        }
                                    }
                                    else
                                    {
                                        MoveToClosestOpenGrid(gameTime, thief);
                                    }
                                break;
                            }
                        // Any other state holds the thief still.
                        default:
                            {
                                thief.Velocity = Vector2.Zero;
                                thief.Update(gameTime, thief.Velocity);
                                break;
                            }
                    }
                }
                catch (Exception) 
                {
                    thief.Velocity = Vector2.Zero;
                    thief.Update(gameTime, thief.Velocity);
                }
            }
        }
    }
}

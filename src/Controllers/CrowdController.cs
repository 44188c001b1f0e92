/*
 * Moves the wandering crowd characters each frame and makes them react to nearby cops. For each
 * crowd member, Update keeps a short position history to detect being blocked. It periodically
 * re-rolls a per-axis direction of -1, 0 or 1 that pulls the member back toward its starting point
 * once it strays past its walk radius, and moves it. It then checks the cops: one that is
 * escorting or chasing within 225 units makes the member stop and watch, step closer or back away,
 * depending on distance.
 */
using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using WithFarseer.Characters;
using FarseerPhysics.Dynamics;

namespace WithFarseer.Controllers
{
    //this is a very random, one-of-a-kind controller based on the
    //old shopper and thief movement methods...
    public class CrowdController
    {
        //the stores list, for checking to see if character is near a store and may/may not want to shop at this store..
        private List<Store> stores;
        /// <summary>
        /// Holds the level's cops list object itself, copied once in the constructor, so items
        /// added to that list show up here but a replacement list on the level does not.
        /// </summary>
        private List<Cop> cops;
        private Random r;

        /// <summary>
        /// Build this after the level's stores and cops lists exist; a null cops list would make
        /// Update throw when it loops over cops.
        /// </summary>
        public CrowdController(World world, Level lev)
        {
            this.stores = lev.stores;
            this.cops = lev.cops;
            this.r = new Random();
        }

        /// <summary>
        /// Each member can have its Update called more than once per frame: once with its wander
        /// velocity, and again with a reaction velocity if a cop triggers a reaction.
        /// </summary>
        public void Update(GameTime gametime, List<Crowd> crowd)
        {
            int randNum;

            foreach (Crowd c in crowd)
            {
                // After this shift, lastPos3 holds the position recorded two updates ago, which is
                // what the stuck test below compares against.
                c.lastPos3 = c.lastPos2;
                c.lastPos2 = c.lastPos;
                c.lastPos = c.Position;
                // Counts as stuck when the member meant to move on an axis but has moved less than
                // 1 unit on it over two updates. For example, xvar = 1 with X going from 300.4 to
                // 300.9 adds one to stuck.
                if ((Math.Abs(c.lastPos3.X - c.Position.X) < 1&&Math.Abs(c.xvar)>0)
                    || (Math.Abs(c.lastPos3.Y - c.Position.Y) < 1&&Math.Abs(c.yvar)>0))
                {
                    c.stuck = c.stuck + 1;
                } else
                {
                    c.stuck = 0;
                }
                //re-randomize if stuck more than three updates in a row...
                if (gametime.TotalGameTime.TotalMilliseconds > c.delay || (c.stuck > 3 && !c.standing))
                {
                    // A standing member has xvar = yvar = 0, so the stuck test cannot fire for it.
                    // The !standing guard also keeps it idle until its delay runs out.
                    c.stuck = 0;
                    //ordinarily any character moves randomly
                    //BUT in the event a charcter gets too far from its really part of the map
                    //it will favor back toward where its really part of the map...
                    if ((c.Position.X - c.startingPos.X) > c.walkRadius)
                    {
                        // Random.Next excludes its upper bound, so this yields -1 or 0: the member
                        // heads back left or pauses on this axis.
                        c.xvar = r.Next(-1, 1);
                    }
                    else if ((c.Position.X - c.startingPos.X) < (-c.walkRadius))
                    {
                        // Yields 0 or 1, so the member either pauses on this axis or heads back
                        // right.
                        c.xvar = r.Next(0, 2);
                    }
                    else
                    {
                        // Maps 0 to -1 and 1 to 1, so inside the radius this axis is never 0.
                        randNum = r.Next(0, 2);
                        c.xvar = randNum + (-1 * (1 - randNum));
                    }
                    if ((c.Position.Y - c.startingPos.Y) > c.walkRadius)
                    {
                        c.yvar = r.Next(-1, 1);
                    }
                    else if ((c.Position.Y - c.startingPos.Y) < (-c.walkRadius))
                    {
                        c.yvar = r.Next(0, 2);
                    }
                    else
                    {
                        randNum = r.Next(0, 2);
                        c.yvar = randNum + (-1 * (1 - randNum));
                    }
                    // Both components can be 0 only when the member is outside its radius on both
                    // axes, since each in-radius axis is always ±1.
                    if (c.xvar == 0 && c.yvar == 0)
                    {
                        c.standing = true;
                    }
                    else
                    {
                        c.standing = false;
                    }
                    if (c.standing)
                    {
                        c.delay = gametime.TotalGameTime.TotalMilliseconds + 1000;
                    }
                    else
                    {
                        // Walking directions last between 1000 and 2999 ms, because the upper
                        // bound is exclusive; a standing pause lasts exactly 1000 ms.
                        c.delay = gametime.TotalGameTime.TotalMilliseconds + r.Next(1000, 3000);
                    }

                }

                // Vertical speed is 7/8 of horizontal; for example, speed 8 gives a velocity of
                // (8, 7) when xvar and yvar are both 1.
                float yacceleration = 7 * c.speed / 8;
                c.Velocity = new Vector2(c.xvar * c.speed, c.yvar * yacceleration);
                c.Update(gametime, c.Velocity);

                foreach (Cop cop in cops)
                {
                    // Coordinates are truncated to int first, so distance is measured between
                    // whole-unit positions.
                    float deltaX = Math.Abs((int)c.Position.X - (int)cop.Position.X);
                    float deltaY = Math.Abs((int)c.Position.Y - (int)cop.Position.Y);
                    var distance = Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));
                    if (c.CurrentState != Character.State.Fallen)
                    {
                        // Bands by distance d: 100–215 stops and faces the cop, 216–225 steps
                        // toward the cop, and below 100 steps away from it.
                        if (((int)distance <= 225)
                            && (cop.currentState == Cop.State.Escorting || cop.currentState == Cop.State.Chasing))
                        {
                            // stop
                            if ((int)distance >= 100 && (int)distance <= 215)
                            {
                                if (c.CurrentState == Character.State.Walking)
                                {
                                    c.CurrentState = Character.State.Watching;
                                }

                                // The member is treated as above or below the cop when their X gap
                                // is under 100. DirNum is then 1 if the member's Y is greater,
                                // else 2; otherwise it is 3 if the member's X is greater, else 0.
                                var vertical = Math.Abs((int)c.Position.X - (int)cop.Position.X) < 100;
                                if (vertical)
                                {
                                    c.DirNum = (c.Position.Y - cop.Position.Y) > 0 ? 1 : 2;
                                }
                                else
                                {
                                    c.DirNum = (c.Position.X - cop.Position.X) > 0 ? 3 : 0;
                                }
                                c.Velocity = Vector2.Zero;
                                c.Update(gametime, c.Velocity);
                            }
                            else if ((int)distance <= 225
                                && (int)distance > 215)
                            {
                                // Each component points from the member toward the cop, or is 0
                                // when the axis gaps are equal. It moves at 2.0 horizontally and
                                // 1.75 vertically.
                                var deltaX1 = Math.Floor(deltaX) == 0 ? 0 :
                                    ((c.Position.X - cop.Position.X) < 0 ? 1 : -1);
                                var deltaY1 = Math.Floor(deltaY) == 0 ? 0 :
                                    ((c.Position.Y - cop.Position.Y) < 0 ? 1 : -1);
                                c.Velocity = new Vector2(deltaX1 * 2.0f, deltaY1 * 1.75f);
                                c.Update(gametime, c.Velocity);
                            }
                            else
                            {
                                // Same as the step above but with the signs flipped, so the member
                                // backs away from a cop closer than 100.
                                var deltaX1 = Math.Floor(deltaX) == 0 ? 0 :
                                    ((c.Position.X - cop.Position.X) < 0 ? -1 : 1);
                                var deltaY1 = Math.Floor(deltaY) == 0 ? 0 :
                                    ((c.Position.Y - cop.Position.Y) < 0 ? -1 : 1);
                                c.Velocity = new Vector2(deltaX1 * 2.0f, deltaY1 * 1.75f);
                                c.Update(gametime, c.Velocity);
                            }
                            // Only the first qualifying cop in the list drives the reaction; later
                            // cops are not checked for this member this frame.
                            break;
                        }
                        else
                        {
                            // Any cop that does not qualify resets the member to Walking, which
                            // ends a Watching state left from an earlier frame.
                            c.CurrentState = Character.State.Walking;
                        }
                    }
                    else c.CurrentState = Character.State.Fallen;
                }

            }

        }
    }
}

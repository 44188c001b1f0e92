/*
 * Drives every cop in the level once per frame. Each cop is first checked for the player being in
 * a store and for standing on an occupied cell. It may then claim a free thief or a fully
 * threatening player, and finally runs a Patrolling, Chasing, Battling or Escorting step, which
 * usually ends by setting its velocity and calling cop.Update. A cop and what it pursues are
 * linked both ways, through cop.target or cop.wantedPlayer on one side and escort on the other,
 * and a claim is only made while escort is still null. Grid work uses cells of 90 units, from
 * positions divided by 90, checked through the level's PathfindingController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using WithFarseer.Characters;

namespace WithFarseer.Controllers
{
    /// <summary>
    /// Keeps no per-cop state itself; the timers, counters, paths and pursuit links it reads and
    /// changes all live on the Cop, Thief and Player objects.
    /// </summary>
    public class CopController
    {
        /// <summary>
        /// Milliseconds of path age, compared against cop.currenttime, after which a cop chasing
        /// the player asks the pathfinder for a fresh route.
        /// </summary>
        private const int INTERVAL = 1000;
        /// <summary>
        /// Distance in world units inside which a cop notices, keeps chasing or claims a thief or
        /// the player; beyond it pursuits are dropped.
        /// </summary>
        private const double SIGHTRANGE = 400;
        /// <summary>
        /// Per-frame speed of a cop stepping along each axis; directions of -1, 0 or 1 are
        /// multiplied by these, so a diagonal step is (3.75, 3.0).
        /// </summary>
        private const float COP_SPEED_X = 3.75f;
        private const float COP_SPEED_Y = 3.0f;

        public List<GameObject> obstacles;
        public List<Cop> cops;
        public List<Thief> thieves;
        public PathfindingController pathfinder;
        private Level level;
        /// <summary>
        /// Keeps references to the level's own lists and pathfinder rather than copies, so cops
        /// added to lev.cops later are still updated here.
        /// </summary>
        public CopController(World world, Level lev)
        {
            level = lev;
            obstacles = lev.olist;
            pathfinder = lev.pathfinder;
            cops = lev.cops;
        }

        /// <summary>
        /// Picks a unit direction toward a free neighbouring cell 90 units away. It tries right,
        /// then left, and only if no horizontal move was chosen, positive Y then negative Y. It
        /// returns (0,0) when all four neighbours are occupied. Example: a cop at (500,300) with
        /// (590,300) occupied and (410,300) free gets xGrid -1, the vertical checks are skipped and
        /// the result is (-1,0).
        /// </summary>
        public Vector2 findClosestOpenGrid(Cop cop)
        {
            
            int xGrid = 0;

            if (pathfinder.getOccupied((int)(cop.Position.X + 90), (int)cop.Position.Y)
                && pathfinder.getOccupied((int)(cop.Position.X - 90), (int)cop.Position.Y))
            {
                xGrid = 0;
            }
            else
            {
                xGrid = !pathfinder.getOccupied((int)cop.Position.X + 90, (int)cop.Position.Y) ? 1 :
                        !pathfinder.getOccupied((int)cop.Position.X - 90, (int)cop.Position.Y) ? -1 : 0;
            }

            int yGrid = 0;
            if (xGrid == 0)
            {
                yGrid = !pathfinder.getOccupied((int)cop.Position.X, (int)cop.Position.Y + 90) ? 1 :
                        !pathfinder.getOccupied((int)cop.Position.X, (int)cop.Position.Y - 90) ? -1 : 0;
 
            }
            return new Vector2(xGrid, yGrid);

        }

        /// <summary>
        /// Moves a cop off an occupied cell for one frame and sets movingtoclosest on it. The
        /// direction from findClosestOpenGrid is scaled by the cop speeds, so (-1,0) becomes a
        /// velocity of (-3.75,0).
        /// </summary>
        public void MoveToClosestOpenGrid(GameTime gameTime, Cop cop)
        {
            cop.movingtoclosest = true;
            Vector2 dirs =  findClosestOpenGrid(cop);
            cop.Velocity = new Vector2(dirs.X*COP_SPEED_X,dirs.Y*COP_SPEED_Y);
            cop.Update(gameTime, cop.Velocity);
        }


        /// <summary>
        /// Returns the grid cell next to the player on the side away from an occupied neighbour. An
        /// occupied right cell moves the result one column left and an occupied left cell one
        /// column right; only when no column shift was chosen is the same done for +Y and -Y. With
        /// all four neighbours occupied it returns (0,0), and with none occupied it returns the
        /// player's own cell. Example: a player at (200,100) is in cell (2,1); with (290,100)
        /// occupied and (110,100) free, xGrid is -1 and the result is (1,1).
        /// </summary>
        public Microsoft.Xna.Framework.Point findClosestPlayerGrid()
        {
            Player player = level.player;
            if (pathfinder.getOccupied((int)player.Position.X + 90, (int)player.Position.Y)
                  && pathfinder.getOccupied((int)player.Position.X, (int)player.Position.Y + 90)
                  && pathfinder.getOccupied((int)player.Position.X - 90, (int)player.Position.Y)
                  && pathfinder.getOccupied((int)player.Position.X, (int)player.Position.Y - 90))
            {
                return new Microsoft.Xna.Framework.Point(0,0);
            }
            if (pathfinder.getOccupied((int)player.Position.X + 90, (int)player.Position.Y)
                && pathfinder.getOccupied((int)player.Position.X, (int)player.Position.Y + 90)
                && pathfinder.getOccupied((int)player.Position.X - 90, (int)player.Position.Y)
                && pathfinder.getOccupied((int)player.Position.X, (int)player.Position.Y - 90))
            {
                return new Microsoft.Xna.Framework.Point(0, 0);
            }
            int xGrid = 0;

            if (pathfinder.getOccupied((int)player.Position.X + 90, (int)player.Position.Y)
                && pathfinder.getOccupied((int)player.Position.X - 90, (int)player.Position.Y))
            {
                xGrid = 0;
            }
            else
            {
                xGrid = pathfinder.getOccupied((int)player.Position.X + 90, (int)player.Position.Y) ? -1 :
                        pathfinder.getOccupied((int)player.Position.X - 90, (int)player.Position.Y) ? 1 : 0;
            }

            int yGrid = 0;
            if (xGrid == 0)
            {
                yGrid = pathfinder.getOccupied((int)player.Position.X, (int)player.Position.Y + 90) ? -1 :
                        pathfinder.getOccupied((int)player.Position.X, (int)player.Position.Y - 90) ? 1 : 0;

            }
            Microsoft.Xna.Framework.Point clos = new Microsoft.Xna.Framework.Point((int)(player.Position.X / 90) + xGrid,
                                                     (int)(player.Position.Y / 90) + yGrid);
            if (Math.Abs(clos.X - (int)(player.Position.X / 90)) < 3 && Math.Abs(clos.Y - (int)(player.Position.Y / 90)) < 3)
            {
               return clos;
            }

            return new Microsoft.Xna.Framework.Point(0, 0);
        }

        /// <summary>
        /// Runs one AI step for each cop, with the checks at the top of the loop applied in
        /// priority order. Each check that acts ends that cop's turn with continue. A player in a
        /// store freezes all cops. A cop on an occupied cell that is not chasing or battling is
        /// pushed toward an open cell. A chasing cop whose player is on an occupied cell heads
        /// straight at them. Only after these checks are new thieves or the player claimed and the
        /// state step run.
        /// </summary>
        public void Update(GameTime gameTime, List<Thief> thieves)
        {
            foreach (Cop cop in cops)
            {
                // Any exception in one cop's step is caught below, so the remaining cops still
                // update this frame.
                try
                {

                    // While the player is shopping, every cop stands still but is still passed to
                    // cop.Update with a zero velocity.
                    if (level.player.CurrentState == Character.State.Store || level.player.storeIn != null)
                    {
                        cop.Velocity = Vector2.Zero;
                        cop.Update(gameTime, cop.Velocity);
                        continue;
                    }
                    // Cops that are chasing or battling are exempt, so crossing an occupied cell
                    // does not interrupt a pursuit.
                    if (pathfinder.getOccupied((int)cop.Position.X, (int)cop.Position.Y) && cop.currentState != Cop.State.Battling
                        && cop.currentState != Cop.State.Chasing)
                    {
                        MoveToClosestOpenGrid(gameTime, cop);
                        continue;
                    }
                    // Distance from the cop, offset by -20 in X and +30 in Y, to the player. It is
                    // computed once here and reused by the sight test below and by the player
                    // claim. Example: a cop at (320,170) gives the point (300,200); a player at
                    // (600,600) is then 300 and 400 away on the axes, a distance of 500, which is
                    // out of sight.
                    float gX = Math.Abs(cop.Position.X -20 - level.player.Position.X);
                    float gY = Math.Abs(cop.Position.Y + 30 - level.player.Position.Y);
                    double distance = Math.Sqrt((gX * gX) + (gY * gY));
                    // When the player is on an occupied cell, a cop already chasing them within
                    // sight skips path following and moves straight at wantedPlayer. Each axis is
                    // 0 inside 8 units and otherwise the sign of the gap.
                    if (pathfinder.getOccupied((int)level.player.Position.X, (int)level.player.Position.Y)
                        && distance < SIGHTRANGE && cop.currentState == Cop.State.Chasing && cop.wantedPlayer != null)
                    {

                        int xGridfollow = Math.Abs((int)cop.wantedPlayer.Position.X - (int)cop.Position.X) < 8 ? 0 :
                                ((int)cop.wantedPlayer.Position.X - (int)cop.Position.X) < 0 ? -1 : 1;
                        int yGridfollow = Math.Abs((int)cop.wantedPlayer.Position.Y - (int)cop.Position.Y) < 8 ? 0 :
                                ((int)cop.wantedPlayer.Position.Y - (int)cop.Position.Y) < 0 ? -1 : 1;
                        cop.Velocity = new Vector2(xGridfollow * COP_SPEED_X, yGridfollow * COP_SPEED_Y);
                        cop.Update(gameTime, cop.Velocity);
                        continue;
                        
                    }
                // A cop with no target claims the first thief in list order that is between 69 and
                // SIGHTRANGE away, is in the Chasing state and has no escort. Setting both
                // cop.target and t.escort before the break keeps later cops in this frame from
                // claiming the same thief.
                if (thieves.Count != 0 && cop.target == null)
                {
                    foreach (Thief t in thieves)
                    {
                        float x = Math.Abs(cop.Position.X - 20 - t.Position.X);
                        // Adding 30 to both Y values cancels out, so the vertical gap is just the
                        // difference of the raw Y positions; only X carries the -20 offset.
                        float y = Math.Abs(cop.Position.Y + 30 - (t.Position.Y + 30));
                        double distancet = Math.Sqrt((x * x) + (y * y));
                        if (distancet > 69 && distancet < SIGHTRANGE && t.escort == null && t.currentState == Thief.State.Chasing)
                        {
                            cop.target = t;
                            t.escort = cop;
                            break;
                        }
                    }
                }
                // Claims the player only for a cop with neither a thief nor a player already, and
                // the thief scan above runs first. A push this update raises the threat to full at
                // once. The claim also needs full threat and no existing escort, and it links
                // player.escort and cop.wantedPlayer both ways.
                if (level.player != null && cop.wantedPlayer == null && cop.target == null)
                {
                    if (distance > 69 && distance < SIGHTRANGE && level.player.escort == null)
                    {
                        if (level.player.pushedThisUpdate)
                            level.player.threatToFull();
                        if (level.player.threat_level == level.player.FULL_THREAT)
                        {
                            level.player.escort = cop;
                            cop.wantedPlayer = level.player;
                        }
                    }
                }
                switch (cop.currentState)
                {
                    
                    // Patrolling clears both speech flags each frame. It switches to Chasing when
                    // its thief (still chasing or leaving) or its wanted player is within
                    // SIGHTRANGE, and otherwise walks sideways. On the switch, chaseTime restarts
                    // from 0 so the 3000 ms speech window in Chasing begins again, and walkdelay
                    // is set to 0.1.
                    case Cop.State.Patrolling:
                        cop.speaking1 = false;
                        cop.speaking = false;
                        if (thieves.Count != 0 && cop.target != null)
                        {
                            // Measured between raw positions, without the offsets used when the
                            // thief was claimed.
                            double distancet = Math.Sqrt((Math.Abs(cop.Position.X - cop.target.Position.X) * Math.Abs(cop.Position.X - cop.target.Position.X)) +
                                                         (Math.Abs(cop.Position.Y - cop.target.Position.Y) * Math.Abs(cop.Position.Y - cop.target.Position.Y)));
                            if (distancet < SIGHTRANGE && (cop.target.currentState == Thief.State.Chasing || cop.target.currentState == Thief.State.Leaving))
                            {
                                cop.currentState = Cop.State.Chasing;
                                cop.chaseTime = 0;
                                cop.speaking1=true;
                                cop.walkdelay = 0.1f;
                                
                            }
                            else
                            {
                                // Walks back and forth with a velocity of exactly patroldir on X,
                                // not scaled by the cop speeds. The counter passes 100 before the
                                // direction flips and restarts at 0, so each leg lasts about 100
                                // updates.
                                if (cop.patrolcount > 100)
                                {
                                    cop.patroldir = -cop.patroldir;
                                    cop.patrolcount = 0;
                                }
                                cop.Velocity = new Vector2(cop.patroldir, 0);   
                                cop.patrolcount++;
                                cop.Update(gameTime, cop.Velocity);
                            }
                            
                        }
                        else if(cop.wantedPlayer != null)
                        {
                            double distancet = Math.Sqrt((Math.Abs(cop.Position.X - cop.wantedPlayer.Position.X) * Math.Abs(cop.Position.X - cop.wantedPlayer.Position.X)) +
                                                         (Math.Abs(cop.Position.Y - cop.wantedPlayer.Position.Y) * Math.Abs(cop.Position.Y - cop.wantedPlayer.Position.Y)));

                            if (distancet < SIGHTRANGE)
                            {
                                cop.currentState = Cop.State.Chasing;
                                cop.speaking1 = true;
                                cop.chaseTime = 0;
                                cop.walkdelay = 0.1f;
                            }
                            else
                            {
                                if (cop.patrolcount > 100)
                                {
                                    cop.patroldir = -cop.patroldir;
                                    cop.patrolcount = 0;
                                }
                                cop.Velocity = new Vector2(cop.patroldir, 0);
                                cop.patrolcount++;
                                cop.Update(gameTime, cop.Velocity);
                            }


                        }
                        else
                        {
                            if (cop.patrolcount > 100)
                            {
                                cop.patroldir = -cop.patroldir;
                                cop.patrolcount = 0;
                            }
                            cop.Velocity = new Vector2(cop.patroldir, 0);
                            cop.patrolcount++;
                            cop.Update(gameTime, cop.Velocity);
                        }
                        break;
                    // Escorting needs cop.target to be set, since the thief's speech flags are
                    // cleared first; a null target throws and ends in the catch below.
                    case Cop.State.Escorting:
                        cop.target.speaking = false;
                        cop.target.speaking1 = false;
                        cop.speaking1 = false;
                        cop.speaking = false;
                        // The reading advances until mirandaFrame reaches 6. The timer only grows
                        // while the frame is below 6, and each time it passes 3000 ms it resets
                        // and the frame advances. At about 16 ms per update a frame lasts roughly
                        // 188 updates, so six frames take about 18 seconds.
                        cop.readMiranda = cop.mirandaFrame >= 6 ? false : true;
                        if (cop.readMiranda)
                            cop.mirandaTimer += gameTime.ElapsedGameTime.Milliseconds;
                        float speedx = 3.5f;
                        float speedy = 3.0f;
                        if (cop.mirandaTimer > 3000)
                        {
                            cop.mirandaTimer = 0;
                            cop.mirandaFrame++;
                        }
                        // The cop follows the thief only when more than 90 away, at 3.5/3.0 per
                        // axis, and speeds up to 4.0/3.5 beyond 120; within 90 it stands still.
                        // Each axis has a 10-unit dead zone. Example: a thief 100 away is followed
                        // at the slower speed and one 150 away at the faster one.
                        if (Math.Sqrt((Math.Abs(cop.Position.X - cop.target.Position.X) * Math.Abs(cop.Position.X - cop.target.Position.X)) +
                            (Math.Abs(cop.Position.Y - cop.target.Position.Y) * Math.Abs(cop.Position.Y - cop.target.Position.Y))) > 120)
                        {
                            speedx = 4.0f;
                            speedy = 3.5f;
                        }
                        if (Math.Sqrt((Math.Abs(cop.Position.X - cop.target.Position.X) * Math.Abs(cop.Position.X - cop.target.Position.X)) +
                            (Math.Abs(cop.Position.Y - cop.target.Position.Y) * Math.Abs(cop.Position.Y - cop.target.Position.Y))) > 90)
                        {
                            
                            int xGridfollow = Math.Abs((int)cop.target.Position.X - (int)cop.Position.X) < 10 ? 0 :
                                    ((int)cop.target.Position.X - (int)cop.Position.X) < 0 ? -1 : 1;
                            int yGridfollow = Math.Abs((int)cop.target.Position.Y - (int)cop.Position.Y) < 10 ? 0 :
                                    ((int)cop.target.Position.Y - (int)cop.Position.Y) < 0 ? -1 : 1;
                            cop.Velocity = new Vector2(xGridfollow * speedx, yGridfollow * speedy);
                            cop.Update(gameTime, cop.Velocity);
                            
                        }
                        else
                        {
                            cop.Velocity = Vector2.Zero;
                            cop.Update(gameTime, cop.Velocity);
                        }
                        break;

                    // Battling keeps the player's threat delay reset while threat is full. Once
                    // threat drops below full, the cop lets go of the player on both sides and
                    // returns to Patrolling without moving this frame.
                    case Cop.State.Battling:
                        if (level.player.threat_level == level.player.FULL_THREAT && cop.wantedPlayer != null)
                        {
                            level.player.resetThreatDelay();
                        }
                        else if(level.player.threat_level < level.player.FULL_THREAT && cop.wantedPlayer != null)
                        {
                            level.player.escort = null;
                            cop.wantedPlayer = null;
                            cop.speaking1 = false;
                            cop.currentState = Cop.State.Patrolling;
                            break;
                        }
                        
                        float gx = Math.Abs(cop.Position.X - cop.wantedPlayer.Position.X);
                        float gy = Math.Abs(cop.Position.Y - cop.wantedPlayer.Position.Y);
                        double distanceg = Math.Sqrt((gx * gx)+(gy*gy));
                        // Within 200 the cop steps straight at the player with an 8-unit dead zone
                        // and holds currenttime at 0. A return to Chasing therefore waits a full
                        // INTERVAL before a timed path refresh. Beyond 200 it falls back to
                        // Chasing, which resumes path following.
                        if (distanceg <= 200 )
                        {
                            cop.currenttime = 0;
                            int xGridfollow = Math.Abs((int)cop.wantedPlayer.Position.X - (int)cop.Position.X) < 8 ? 0 :
                                      ((int)cop.wantedPlayer.Position.X - (int)cop.Position.X) < 0 ? -1 : 1;
                            int yGridfollow = Math.Abs((int)cop.wantedPlayer.Position.Y - (int)cop.Position.Y) < 8 ? 0 :
                                    ((int)cop.wantedPlayer.Position.Y - (int)cop.Position.Y) < 0 ? -1 : 1;
                            cop.Velocity = new Vector2(xGridfollow * COP_SPEED_X, yGridfollow * COP_SPEED_Y);
                            cop.Update(gameTime, cop.Velocity);
                        }
                        else
                        {
                            cop.currentState = Cop.State.Chasing;
                        }
                        
                        break;
                    // Chasing repeats the threat handling of Battling but without a break. After
                    // dropping the player, the cop falls through to the branches below: it chases
                    // its thief if it has one and otherwise stands still this frame.
                    case Cop.State.Chasing:
                        if (level.player.threat_level == level.player.FULL_THREAT && cop.wantedPlayer != null)
                        {
                            level.player.resetThreatDelay();
                        }
                        else if (level.player.threat_level < level.player.FULL_THREAT && cop.wantedPlayer != null)
                        {
                            level.player.escort = null;
                            cop.wantedPlayer = null;
                            cop.speaking1 = false;
                            cop.currentState = Cop.State.Patrolling;
                        }
                        // Chasing a thief: chaseTime counts milliseconds since the chase began and
                        // ends the speech after 3000. While within SIGHTRANGE the cop steps toward
                        // the thief with dead zones of 20 on X and 10 on Y. Otherwise both pursuit
                        // links are cleared and it returns to Patrolling.
                        if (thieves.Count != 0 && cop.target != null && cop.wantedPlayer == null)
                        {
                            cop.chaseTime += gameTime.ElapsedGameTime.Milliseconds;
                            if (cop.chaseTime > 3000)
                            {
                                cop.speaking1 = false;
                            }
                            float x = Math.Abs(cop.Position.X - cop.target.Position.X);
                            float y = Math.Abs(cop.Position.Y - cop.target.Position.Y);
                            double distancet = Math.Sqrt((x * x) + (y * y));
                            if (distancet < SIGHTRANGE)
                            {
                                int xGridfollow = Math.Abs((int)cop.target.Position.X - (int)cop.Position.X) < 20 ? 0 :
                                          ((int)cop.target.Position.X - (int)cop.Position.X) < 0 ? -1 : 1;
                                int yGridfollow = Math.Abs((int)cop.target.Position.Y - (int)cop.Position.Y) < 10 ? 0 :
                                        ((int)cop.target.Position.Y - (int)cop.Position.Y) < 0 ? -1 : 1;
                                cop.Velocity = new Vector2(xGridfollow * COP_SPEED_X, yGridfollow * COP_SPEED_Y);
                                cop.Update(gameTime, cop.Velocity);
                                
                            }
                            else
                            {
                                if (cop.target != null)
                                {
                                    cop.target.escort = null;
                                    cop.target = null;
                                }

                                if (cop.wantedPlayer != null)
                                {
                                    cop.wantedPlayer.escort = null;
                                    cop.wantedPlayer = null;
                                }
                                cop.currentState = Cop.State.Patrolling;
                            }
                        }
                        else if (cop.wantedPlayer != null)
                        {
                            // Chasing the player: currenttime measures the age of the current path
                            // and is reset whenever a new path is requested.
                            cop.chaseTime += gameTime.ElapsedGameTime.Milliseconds;
                            cop.currenttime += gameTime.ElapsedGameTime.Milliseconds;
                            if (cop.chaseTime > 3000)
                            {
                                cop.speaking1 = false;
                            }
                            float x = Math.Abs(cop.Position.X - cop.wantedPlayer.Position.X);
                            float y = Math.Abs(cop.Position.Y - cop.wantedPlayer.Position.Y);
                            double distancet = Math.Sqrt((x * x) + (y * y));
                            if (distancet < SIGHTRANGE)
                            {
                                
                                // A new path is fetched once the current one is older than
                                // INTERVAL or every node has been reached, which also keeps
                                // PathPointer a valid index below. The start cell uses the cop's
                                // Y+30 and the goal is the player's cell. cop.Path is read here
                                // before any assignment, so it must already hold a list when the
                                // chase starts.
                                if (cop.currenttime > INTERVAL || cop.PathPointer >= cop.Path.Count)
                                {
                                    
                                    cop.currenttime = 0;
                                    cop.PathPointer = 0;
                                    cop.Path = pathfinder.FindPath(
                                    new Microsoft.Xna.Framework.Point((int)(cop.Position.X / 90), (int)((cop.Position.Y + 30) / 90)),
                                    new Microsoft.Xna.Framework.Point((int)(level.player.Position.X / 90), (int)(level.player.Position.Y / 90)));
                                    
                                }
                                // Path following only runs at 150 units or more; at 150 or less
                                // the cop switches to Battling.
                                if (cop.Path.Count > 0 && distancet >= 150)
                                {
                                    // Adding 45 before dividing by 90 rounds the node coordinate
                                    // to the nearest multiple of 90, giving its cell; each axis is
                                    // then the sign of the cell difference. Example: node X 180
                                    // and cop X 100 give cells 2 and 1, so xGrid is 1.
                                    int xGrid = (int)((cop.Path[cop.PathPointer].X + 45f) / 90f) - (int)(cop.Position.X / 90) == 0 ? 0 :
                                                (int)((cop.Path[cop.PathPointer].X + 45f) / 90f) - (int)(cop.Position.X / 90) < 0 ? -1 : 1;
                                    int yGrid = (int)((cop.Path[cop.PathPointer].Y + 45f) / 90f) - (int)((cop.Position.Y + 30) / 90) == 0 ? 0 :
                                               (int)((cop.Path[cop.PathPointer].Y + 45f) / 90f) - (int)((cop.Position.Y + 30) / 90) < 0 ? -1 : 1;



                                    // When the cop is in the node's cell it advances to the next
                                    // node. The velocity computed above is then zero on both axes,
                                    // so the cop pauses for one frame at each node.
                                    if ((int)(cop.Position.X / 90) == (int)((cop.Path[cop.PathPointer].X + 45f) / 90) &&
                                        (int)((cop.Position.Y + 30) / 90) == (int)((cop.Path[cop.PathPointer].Y + 45f) / 90))
                                    {
                                        cop.PathPointer += 1;
                                  
                                    }
                                    cop.Velocity = new Vector2(xGrid * COP_SPEED_X, yGrid * COP_SPEED_Y);
                                    cop.Update(gameTime, cop.Velocity);
                                   
                                }
                                else if (distancet <= 150)
                                {
                                    cop.currentState = Cop.State.Battling;
                                }
                            }
                            else if (distancet > SIGHTRANGE)
                            {
                                // Beyond sight, the pursuit is dropped on both sides before
                                // returning to Patrolling.
                                if (cop.target != null)
                                {
                                    cop.target.escort = null;
                                    cop.target = null;
                                }

                                if (cop.wantedPlayer != null)
                                {
                                    cop.wantedPlayer.escort = null;
                                    cop.wantedPlayer = null;
                                }
                                cop.currentState = Cop.State.Patrolling;
                            }
                            else
                            {
                                // Reached only when the distance equals SIGHTRANGE exactly, since
                                // the two branches above cover both sides.
                                cop.Velocity = Vector2.Zero;
                                cop.Update(gameTime, cop.Velocity);
                            }
                        }
                        else
                        {
                            // A chasing cop with neither a thief to chase nor a wanted player
                            // stands still.
                            cop.Velocity = Vector2.Zero;
                            cop.Update(gameTime, cop.Velocity);
                        }
                        break;
                        
                    // Any other state leaves the cop stationary.
                    default:
                        cop.Velocity = Vector2.Zero;
                        cop.Update(gameTime, cop.Velocity);
                        break;

                }
                }
                catch (Exception e)
                {
                    // The exception is written to the console and the cop is stopped for this
                    // frame; its state and links are not changed here.
                    Console.WriteLine(e);
                    cop.Velocity = Vector2.Zero;
                    cop.Update(gameTime, cop.Velocity);
                }
            }
        }
    }
}

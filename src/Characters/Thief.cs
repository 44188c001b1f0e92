using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using FarseerPhysics.Factories;
using FarseerPhysics.Controllers;

namespace WithFarseer.Characters
{
    /// <summary>
    /// CopController and the level read and write the state and path data here; Update itself only
    /// forwards the current velocity.
    /// </summary>
    public class Thief : Character
    {
        // Each enum value represents a different thief state.

        public enum State
        {
            Patrolling,
            Chasing,
            Leaving,
            Battling
        };

        /// <summary>
        /// Not serialized, so a deserialized thief starts as Patrolling, the enum's zero value.
        /// </summary>
        private State CurrentState;

        private List<Vector2> path;

        private int pathPointer;

        private Random r;

        private Vector2 vector;
        /// <summary>
        /// Set by CopController when a cop claims this thief and cleared when that cop loses it;
        /// while it is non-null no other cop can claim the thief.
        /// </summary>
        [XmlIgnore]
        public Cop escort;

        // Return variables to Level follow.
        [XmlIgnore]
        public Vector2 goalCell;
        [XmlIgnore]
        public bool caught;

        // Timing and speech variables. chaseTime is a countdown of how long until the thief goes back to patrolling.
        [XmlIgnore]
        public bool speaking;
        [XmlIgnore]
        public bool speaking1;
        [XmlIgnore]
        public int chaseTime;
        [XmlIgnore]
        public int speechInt;
        // Each thief's own timer (path refresh, speech) and patrol walk.
        [XmlIgnore]
        public float currenttime;
        [XmlIgnore]
        public int patrolcount;
        [XmlIgnore]
        public float patroldir = 1;

        //Serializable stuff...
        public Thief()
        {
            // Parameterless constructor for XmlSerializer: GameObject.world must already exist,
            // and r and path stay null here.
            objBody = BodyFactory.CreateBody(GameObject.world, this);
        }

        public Thief(World world, Vector2 startPos, int texID) : base(world, startPos, texID)
        {
            r = new Random();
            // Next(2) gives 0 or 1.
            speechInt = r.Next(2);
            chaseTime = 0;
            speaking1 = false;
            speaking = false;
            CurrentState = State.Patrolling; // Init thief as a Patrolling character.
            pathPointer = 0;
            // Capacity 1 is only a starting size; the list grows as points are added.
            path = new List<Vector2>(1);
            walkdelay = 0.2f;
        }

        public override void Update(GameTime gameTime)
        {
            // Passes in empty velocity vector, handled by Level.
            Update(gameTime, velocity);
        }

        [XmlIgnore]
        public State currentState
        {
            get { return CurrentState; }
            set { CurrentState = value; }
        }

        public Vector2 vect
        {
            get { return vector; }
            set { vector = value; }
        }

        /// <summary>
        /// Assigning a new path leaves PathPointer unchanged, so it has to be set to index the new
        /// list.
        /// </summary>
        public List<Vector2> Path
        {
            get { return path; }
            set { path = value; }
        }

        public int PathPointer
        {
            get { return pathPointer; }
            set { pathPointer = value; }
        }


        //Draws the Thief in accordance with their current state.
        public override void Draw(GameCanvas canvas, GameTime gameTime)
        {
            base.Draw(canvas, gameTime);
        }

    }
}

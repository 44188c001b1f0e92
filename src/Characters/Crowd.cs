using System;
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
    // Self-managing class that represents a Crowd character.
    public class Crowd : Character
    {
        //How fast the Crowd moves.
        private const float CROWD_SPEED = 2f; // Crowd speed multiplier
        //Random number generator for fine-grained control of certain features.
        private Random r;
        //Used in CrowdController to direct this character.
        private float timepatrolled;
        //Used by CrowdController to direct them, especially when they get stuck.
        public Vector2 lastPos;
        public Vector2 lastPos2;
        public Vector2 lastPos3;
        public int stuck;
        //Inside the store
        public bool legalGoal;
        public bool store;
        public bool entered;
        public double delay;
        public bool standing;

        public float xvar;
        public float yvar;

        public float walkRadius = 10f;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor. This one uses the static
        /// GameObject.world and leaves r null, so nothing that needs random numbers may run on an
        /// instance built this way.
        /// </summary>
        public Crowd()
        {
            objBody = BodyFactory.CreateBody(GameObject.world, this);
            stuck = 0;
            legalGoal = false;
            store = false;
            entered = false;
            delay = 0;
            standing = false;
        }

        /// <summary>
        /// Only the counters are set here; the bool flags, delay and lastPos fields keep their C#
        /// defaults of false, 0 and zero vectors.
        /// </summary>
        public Crowd(World world, Vector2 startPos, int texID)
            : base(world, startPos, texID)
        {
            r = new Random();
            timepatrolled = 0;
            stuck = 0;
        }

        //Explicitly defining these to be "XmlIgnore" in order to help the auto-serializer function properly
        #region Fields and Properties

        [XmlIgnore]
        public float timePatrolled
        {
            get { return timepatrolled; }
            set { timepatrolled = value; }
        }
        #endregion

        //Modifications to the default update function that handle the "Store" state.
        public void Update(GameTime gameTime, Vector2 velocity)
        {
            // entered latches: it is set before base.Update sees this frame and nothing in this
            // class ever clears it.
            if (CurrentState == State.Store)
            {
                entered = true;
            }
            base.Update(gameTime, velocity);
        }

        //Overlay function for drawing the Crowd, in this case it just calls the "parent" (base class) Draw function, 
        //but it is here for practicality.
        public override void Draw(GameCanvas canvas, GameTime gameTime)
        {
            base.Draw(canvas, gameTime);
        }

    }
}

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
    // Self-managing class that represents a Shopper.
    public class Shopper : Character
    {
        private Random r;
        public Vector2 goalCell;
        private List<Vector2> path;
        private int pathPointer;
        private float timepatrolled;

        public bool store;
        public bool entered;

        public int stuck;

        public Vector2 lastPos;
        public Vector2 lastPos2;
        public Vector2 lastPos3;

        public int lastStore;
        public bool entering;

        /// <summary>
        /// Used by XmlSerializer. It creates a body in the static GameObject.world but leaves r and
        /// path null, so pathing calls must not run on such an instance.
        /// </summary>
        public Shopper()
        {
            objBody = BodyFactory.CreateBody(GameObject.world, this);
            store = false;
            entered = false;
            stuck = 0;
            entering = false;
        }

        /// <summary>
        /// path and pathPointer stay null and 0 until a controller assigns them; the bool flags
        /// default to false.
        /// </summary>
        public Shopper(World world, Vector2 startPos, int texID) : base(world, startPos, texID)
        {
            r = new Random();
            timepatrolled = 0;
        }

        //Explicitly defining these to be "XmlIgnore" in order to help the auto-serializer function properly
        #region Fields and Properties
        [XmlIgnore]
        public List<Vector2> Path
        {
            get { return path; }
            set { path = value; }
        }

        [XmlIgnore]
        public float timePatrolled
        {
            get { return timepatrolled; }
            set { timepatrolled = value; }
        }

        [XmlIgnore]
        public int PathPointer
        {
            get { return pathPointer; }
            set { pathPointer = value; }
        }
        #endregion

        //Modifications to the default update function that handle the "Store" state.
        public void Update(GameTime gameTime, Vector2 velocity)
        {
            if (CurrentState == State.Store)
            {
                // Latches once and is never cleared in this class.
                entered = true;
            }
            base.Update(gameTime, velocity);
        }

        //Overlay function for drawing the shopper, in this case it just calls the "parent" (base class) Draw function, 
        //but it is here for practicality.
        public override void Draw(GameCanvas canvas, GameTime gameTime)
        {
            base.Draw(canvas, gameTime);
        }

    }
}

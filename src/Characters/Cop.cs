using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace WithFarseer.Characters
{
    /// <summary>
    /// Only the world constructor gives a cop its speech roll, starting state, Path and walkdelay;
    /// the rest of the runtime fields are driven by CopController.
    /// </summary>
    public class Cop : Character
    {
        // Each enum value represents a different cop state.
        public enum State
        {
            Patrolling,
            Chasing,
            Escorting,
            Battling
        };

        /// <summary>
        /// Not serialized, so a deserialized cop starts as Patrolling, the enum's zero value.
        /// </summary>
        private State CurrentState;

        // The thief the cop goes after, and the wanted player.
        [XmlIgnore]
        public Thief target;
        [XmlIgnore]
        public Player wantedPlayer;

        // Timing and speech variables, drawn by GameEngine. The Miranda rights are read one frame at a time while escorting.
        [XmlIgnore]
        public bool speaking;
        [XmlIgnore]
        public bool speaking1;
        [XmlIgnore]
        public int speechInt;
        [XmlIgnore]
        public bool readMiranda;
        [XmlIgnore]
        public int mirandaFrame;
        [XmlIgnore]
        public int mirandaTimer;
        [XmlIgnore]
        public int chaseTime;
        [XmlIgnore]
        public bool movingtoclosest;
        // Each cop's own path refresh timer and patrol walk.
        [XmlIgnore]
        public float currenttime;
        [XmlIgnore]
        public int patrolcount;
        /// <summary>
        /// Patrol velocity along x; CopController flips its sign after each 101-update leg.
        /// </summary>
        [XmlIgnore]
        public float patroldir = 1;

        [XmlIgnore]
        public List<Vector2> Path;
        [XmlIgnore]
        public int PathPointer;

        //Serializable stuff...
        public Cop()
        {
            // Parameterless constructor for XmlSerializer: GameObject.world must already exist,
            // and Path stays null here.
            objBody = BodyFactory.CreateBody(GameObject.world, this);
        }

        public Cop(World world, Vector2 startPos, int texID) : base(world, startPos, texID)
        {
            // Next(2) gives 0 or 1.
            speechInt = new Random().Next(2);
            CurrentState = State.Patrolling; // Init cop as a Patrolling character.
            Path = new List<Vector2>();
            // CopController lowers this to 0.1 when a chase starts.
            walkdelay = 0.2f;
        }

        [XmlIgnore]
        public State currentState
        {
            get { return CurrentState; }
            set { CurrentState = value; }
        }
    }
}

/*
 * Runs a physics-backed character through walking, running, shoving, being robbed, falling and
 * passing through a store, and draws it from sprite sheets shared by every instance. LoadContent
 * must run before any character is built, because the constructor reads textureLib[0] and Update
 * and Draw index textureLib and fallLib by textureID. Each frame Update moves the state machine on
 * and sets Velocity, energy and threat. Draw then counts down walkdelay, steps frameNum and hands
 * the chosen frame to the canvas. Shove candidates come in through addShovee and removeShovee, and
 * shoveFromList passes each one in front to pushIt, which knocks it into Fallen and raises this
 * character's threat.
 */
using System;
using System.Collections.Generic;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using System.Xml.Serialization;
using WithFarseer.Levels;

namespace WithFarseer.Characters
{
    /// <summary>
    /// Keeps one body and fixture (objBody, objFixture from GameObject) plus animation state,
    /// energy and threat for a single character; XmlIgnore keeps the runtime fields out of XML
    /// serialization.
    /// </summary>
    public class Character : GameObject
    {
        /// <summary>
        /// Walking is the default. Store, Fallen and Stolen each have their own branch in Update
        /// and Draw, and Watching skips all movement in Update but is still drawn.
        /// </summary>
        public enum State { Walking, Stolen, Store, Fallen, Watching };

        #region variables
        // STATIC VARIABLES
        // texture info
        private const int NUM_TEXTURES = 3;
        /// <summary>
        /// Sprite sheet paths for textureLib. AssetNameN is loaded under key N-1, which is the
        /// textureID a character is built with, except keys 17 and 19, which load a literal path.
        /// </summary>
        private const string AssetName1 = "images\\FILM STRIP_scaled";
        private const string AssetName2 = "images\\FILM STRIP_scaled_sweat";
        private const string AssetName3 = "images\\annie";
        private const string AssetName4 = "images\\annie_sweat";
        private const string AssetName5 = "images\\murty_blue";
        private const string AssetName6 = "images\\thief";
        private const string AssetName7 = "images\\hank";
        private const string AssetName8 = "images\\edna";
        private const string AssetName9 = "images\\violet";
        private const string AssetName10 = "images\\emma";
        private const string AssetName11 = "images\\farrah";
        private const string AssetName12 = "images\\fiona";
        private const string AssetName13 = "images\\guiseppe";
        private const string AssetName14 = "images\\halle";
        private const string AssetName15 = "images\\bill";
        private const string AssetName16 = "images\\carrie";
        private const string AssetName17 = "images\\kevin";
        private const string AssetName18 = "images\\marshall";
        private const string AssetName19 = "images\\marcy";
        private const string AssetName20 = "images\\marshall";
        private const string AssetName21 = "images\\michelle";
        private const string AssetName22 = "images\\tao";
        private const string AssetName23 = "images\\nina";
        private const string AssetName24 = "images\\paul";
        private const string AssetName25 = "images\\vishaan";
        private const string AssetName26 = "images\\dummy";
        private const string AssetName27 = "images\\npc_cop";
        private const string AssetName28 = "images\\npc_thief";
        private const string AssetName29 = "images\\npc_crowd";
        private const string AssetName30 = "images\\npc_shopper";

        /// <summary>
        /// Fall animation sheets for fallLib, loaded under the same keys as the walking sheets so
        /// fallLib[textureID] pairs with textureLib[textureID]; several IDs share one sheet.
        /// </summary>
        private const string FallName1 = "images\\marshall_fall";
        private const string FallName2 = "images\\marshall_fall";
        private const string FallName3 = "images\\marshall_fall";
        private const string FallName4 = "images\\marshall_fall";
        private const string FallName5 = "images\\marshall_fall";
        private const string FallName6 = "images\\marshall_fall";
        private const string FallName7 = "images\\marshall_fall";
        private const string FallName8 = "images\\marshall_fall";
        private const string FallName9 = "images\\falls\\violet_fall";
        private const string FallName10 = "images\\falls\\emma_fall";
        private const string FallName11 = "images\\falls\\farrah_fall";
        private const string FallName12 = "images\\falls\\fiona_fall";
        private const string FallName13 = "images\\falls\\guiseppe_fall";
        private const string FallName14 = "images\\falls\\halle_fall";
        private const string FallName15 = "images\\falls\\bill_fall";
        private const string FallName16 = "images\\falls\\carrie_fall";
        private const string FallName17 = "images\\falls\\kevin_fall";
        private const string FallName18 = "images\\marshall_fall";
        private const string FallName19 = "images\\falls\\marcy_fall";
        private const string FallName20 = "images\\marshall_fall";
        private const string FallName21 = "images\\falls\\michelle_fall";
        private const string FallName22 = "images\\falls\\tao_fall";
        private const string FallName23 = "images\\falls\\nina_fall";
        private const string FallName24 = "images\\falls\\paul_fall";
        private const string FallName25 = "images\\falls\\vishaan_fall";
        private const string FallName26 = "images\\marshall_fall";
        private const string FallName27 = "images\\marshall_fall";
        private const string FallName28 = "images\\marshall_fall";
        private const string FallName29 = "images\\marshall_fall";
        private const string FallName30 = "images\\marshall_fall";
        
        // texture libraries
        protected static Dictionary<int, Texture2D> textureLib;
        protected static Dictionary<int, Texture2D> fallLib;

        // texture dimensions (not in canvas width/height, but in actual image pixels)
        [XmlIgnore]
        public int IMAGE_WIDTH = 69;
        [XmlIgnore]
        public int IMAGE_HEIGHT = 102;
        
        /// <summary>
        /// Sheet drawn this frame. It is swapped between textureLib[textureID],
        /// textureLib[textureID + 1] while running, the shove and stolen sheets, and
        /// fallLib[textureID] while fallen.
        /// </summary>
        protected Texture2D characterImage;
        /// <summary>
        /// False until the first Draw, which replaces the textureLib[0] placeholder set by the
        /// constructor with textureLib[textureID].
        /// </summary>
        protected bool textureSet = false;
        /// <summary>
        /// Key into both libraries that also drives behaviour: 0 and 2 are players with their own
        /// shove sheets, 7 cannot be shoved, and ranges of IDs set speed and walk delay in the
        /// constructor.
        /// </summary>
        protected int textureID = 0;

        [XmlIgnore]
        public Texture2D CharacterImage
        {
            get { return characterImage; }
            set { characterImage = value; }
        }

        [XmlIgnore]
        public static Texture2D coffeeBar;

        /// <summary>
        /// Set together with storeIn on entering a store; unlike storeIn it is not cleared on
        /// leaving.
        /// </summary>
        [XmlIgnore]
        public Store currentStore;
        /// <summary>
        /// Milliseconds since the last energy point came back. Update adds frame time and zeroes it
        /// only after adding a point, so at full energy it keeps growing and the first frame below
        /// full regains a point at once.
        /// </summary>
        private int currentTime;

        [XmlIgnore]
        public int FULL_ENERGY = 368;
        [XmlIgnore]
        public int FULL_THREAT = 368;
        /// <summary>
        /// Energy spent per knockdown. pushIt does nothing unless energy is strictly above this, so
        /// at 16 or less no shove lands.
        /// </summary>
        [XmlIgnore]
        public int SHOVE_COST = 16;
        /// <summary>
        /// When true, Draw overlays the coffee indicator using moneyTime.
        /// </summary>
        protected bool PlayerGettingCoffee = false;

        [XmlIgnore]
        public bool GetCoffee
        {
            get { return PlayerGettingCoffee; }
            set { PlayerGettingCoffee = value; }
        }
        
        // state info
        public List<Character> storeWith;
        private Type characterType;

        /// <summary>
        /// previousState is copied from currentState at the end of each Update, so a difference
        /// between them marks the first frame of Fallen or Stolen and triggers that state's setup.
        /// </summary>
        private State currentState = State.Walking;
        private State previousState = State.Walking;
        [XmlIgnore]
        public State CurrentState
        {
            get { return currentState; }
            set { currentState = value; }
        }

        /// <summary>
        /// Update compares running with runningPrev to swap between the run sheet at textureID + 1
        /// and the walk sheet; runningPrev changes only through its property.
        /// </summary>
        private bool running = false;
        private bool runningPrev = false;
        [XmlIgnore]
        public bool Running
        {
            get { return running; }
            set { running = value; }
        }

        [XmlIgnore]
        public bool RunningPrev
        {
            get { return runningPrev; }
            set { runningPrev = value; }
        }

        /// <summary>
        /// Counts each character knocked down by pushIt; nothing here resets it.
        /// </summary>
        [XmlIgnore]
        public int numShoved;
        
        /// <summary>
        /// Loses one per running frame and SHOVE_COST per knockdown, and regains one per 150 ms in
        /// Update up to FULL_ENERGY.
        /// </summary>
        [XmlIgnore]
        public int energy = 360;//We know full energy is actually 368, but we are int-wimps
        [XmlIgnore]
        public int Energy
        {
            get { return energy; }
        }

        private Vector2 direction = Vector2.Zero;
        /// <summary>
        /// Animation frame: 0 standing, 1 to 6 walk cycle, 1 and 2 while stolen, counting up to 12
        /// while fallen.
        /// </summary>
        private int frameNum = 0;

        /// <summary>
        /// While fallen this holds the fall animation row (0 to 7) instead of a facing, with the
        /// facing kept in fallDir until the character gets up.
        /// </summary>
        private int dirNum = 0;
        
        // 0 - Right
        // 1 - Down
        // 2 - Up
        // 3 - Left
        [XmlIgnore]
        public int DirNum
        {
            get { return dirNum; }
            set { dirNum = value; }
        }

        /// <summary>
        /// Input flag. While it stays true shoving continues; once it is false, shoving ends the
        /// next time shoveDelay runs out.
        /// </summary>
        private bool shove = false;
        [XmlIgnore]
        public bool Shove
        {
            get { return shove; }
            set { shove = value; }
        }
        
        private bool shoving = false;
        [XmlIgnore]
        public bool Shoving
        {
            get { return shoving; }
        }

        /// <summary>
        /// Draw shows the money sign only while this is set during the walk out of a store; it is
        /// cleared on leaving.
        /// </summary>
        public bool gotItem = false;
        
        
        /// <summary>
        /// Countdowns in seconds; each has a reset method that puts back the starting value shown
        /// here.
        /// </summary>
        private float shoveDelay = 0.1f;
        private float fallenDelay = 3.0f;
        private float stolenDelay = 0.8f;

        /// <summary>
        /// Seconds spent walking out of a store, passed to the money and coffee overlays and zeroed
        /// on leaving.
        /// </summary>
        public float moneyTime = 0;
        /// <summary>
        /// Characters that may be shoved, filtered by facing and fallen state only when a shove
        /// runs.
        /// </summary>
        private List<Character> shoveList;
        private static Texture2D shoveTex;
        private static Texture2D stolenTex;
        private static Texture2D shoveTexFem;
        private static Texture2D stolenTexFem;

        private static Texture2D fallTex;
        private static Texture2D shoveAnnie;

        /// <summary>
        /// Runs from 0 to FULL_THREAT. Each knockdown adds 75 and a cop shove sets it full. Below
        /// full it drops by one per Update; at full it is held for threatDelay seconds.
        /// </summary>
        [XmlIgnore]
        public int threat_level = 0;
        [XmlIgnore]
        public float threatDelay = 3;
        /// <summary>
        /// While threat is full it blinks between Red and Blue every threatColorDelay seconds, and
        /// it goes back to Blue when threat first drops below full.
        /// </summary>
        [XmlIgnore]
        public Color threat_Color = Color.Blue;
        [XmlIgnore]
        public float threatColorDelay = 0.5f;
        /// <summary>
        /// Per-frame event flags for other code. Update clears all three at its start; pushIt sets
        /// pushedThisUpdate and the first Stolen frame sets stolenFromThisUpdate.
        /// </summary>
        [XmlIgnore]
        public bool pushedThisUpdate = false;

        public bool playRegisterThisUpdate = false;
        public bool stolenFromThisUpdate = false;
        /// <summary>
        /// pushIt sets a fall row from 0 to 7 here. The first Fallen frame swaps it with dirNum, so
        /// afterwards it holds the old facing.
        /// </summary>
        public int fallDir = 0;
        /// <summary>
        /// Set for targets facing 1 or 2 when knocked down, passed to DrawFallen, and cleared when
        /// they get up.
        /// </summary>
        public bool onFloor = false;
        
        /// <summary>
        /// Seconds until the next animation frame. Draw counts it down and resetDelay or the
        /// fall-delay lookup refills it.
        /// </summary>
        [XmlIgnore]
        public float walkdelay = 0.1f;
        private float typeWalkdelay = 0.1f; // the walking delay of this character's type, set by the constructor
        private static Random rand;
        /// <summary>
        /// Store the character most recently finished leaving, set as storeIn is cleared.
        /// </summary>
        [XmlIgnore]
        public Store laststore;
        [XmlIgnore]
        public Store storeIn;
        /// <summary>
        /// False while walking into a store and true while walking back out.
        /// </summary>
        public bool leavingStore = false;

        /// <summary>
        /// True only for textureID 0 or 2.
        /// </summary>
        [XmlIgnore]
        public bool playerCheck;
        public Vector2 startingPos;
        public float speed;
        /// <summary>
        /// False on construction and true once the character first finishes leaving a store.
        /// </summary>
        public bool entered;
        #endregion

        #region functions
        //Call resetDelay for all implementations (States)
        //Its imp is based on the current state of the character,
        //so we're good
        public void resetDelay()
        {
            // Stolen uses a fixed 0.2 s swap between its two frames, running uses 0.05 s, and
            // walking uses the type's delay, for example 0.15 s for textureID 8 to 13.
            if (currentState == State.Stolen)
            {
                walkdelay = 0.2f;
            }
            else
            {
                if (running)
                {
                    walkdelay = 0.05f;
                }
                else
                {
                    walkdelay = typeWalkdelay;
                }
            }
        }

        public void restoreEnergy()
        {
            energy = FULL_ENERGY;
        }

        /// <summary>
        /// Puts the character in the Store state facing 1. Update then moves it at -3 Y per frame
        /// until it is within 180 px of the store, then turns it and walks it back out.
        /// </summary>
        public void enteringStore(Store store)
        {
            currentStore = store;
            storeIn = store;
            dirNum = 1;
            currentState = State.Store;
        }

        public void resetShoveDelay()
        {
            shoveDelay = 0.1f;
        }

        public void resetFallenDelay()
        {
            fallenDelay = 3.0f;
        }

        /// <summary>
        /// Changes only the state. The fall sheet, facing swap and frame reset happen on the next
        /// Update, when previousState still differs.
        /// </summary>
        public void setFallen()
        {
            currentState = State.Fallen;
        }

        public bool isFallen()
        {
            return (currentState == State.Fallen);
        }

        /// <summary>
        /// Adds a shove candidate; facing and fallen checks happen later in shoveFromList.
        /// </summary>
        public void addShovee(Character c)
        {
            shoveList.Add(c);
        }

        public void removeShovee(Character c)
        {
            shoveList.Remove(c);
        }

        // iterate through shoveList and push anything in the direction you're facing
        public void shoveFromList()
        {
            // tempVec points from this character to the candidate. Each case pushes only
            // candidates on the side picked by dirNum, and zero counts as in front: facing 0, a
            // target at +10 X is pushed and one at -10 X is not.
            Vector2 tempVec;
            foreach(Character c in shoveList){
                // A fallen target already has collisions off, so it is skipped and cannot be
                // knocked down again mid-fall.
                if(!c.isFallen()){
                    tempVec = c.Position-Position;
                    switch(dirNum)
                    {
                        case 0://Right
                            if (tempVec.X >= 0)
                            {
                                pushIt(c);
                            }
                            break;
                        case 1://Down
                            if (tempVec.Y <= 0)
                            {
                                pushIt(c);
                            }
                            break;
                        case 2://Up
                            if (tempVec.Y >= 0)
                            {
                                pushIt(c);
                            }
                            break;
                        case 3://Left
                            if (tempVec.X <= 0)
                            {
                                pushIt(c);
                            }
                            break;
                    }
                }
            }
        }

        public void pushIt(Character c)
        {
            // Nothing happens unless energy is above SHOVE_COST. Thieves are ignored, cops only
            // raise this character's threat to full, textureID 7 is ignored, and anyone else is
            // knocked down.
            if (energy > SHOVE_COST)
            {
                if (c is Thief)//Can't shove a thief-no risk no reward!
                    return;
                if (c is Cop)
                {
                    // A cop is not knocked down and no energy is spent.
                    threatToFull();
                }
                else
                {
                    if (c.textureID == 7)//this is a baby - shoving won't do anything
                    {
                        return;
                    }
                    numShoved++;
                    c.setFallen();
                    // With collisions off the fallen body can be walked through; Update puts back
                    // Category.All when it gets up.
                    c.objFixture.CollidesWith = Category.None;
                    pushedThisUpdate = true;
                    // For example, threat 300 plus 75 is 375, clamped to 368, which equals full
                    // and turns the colour red. If threat is already full, the 3 s hold restarts
                    // instead.
                    if (threat_level < FULL_THREAT)
                    {
                        threat_level += 75;
                        if (threat_level > FULL_THREAT)
                            threat_level = FULL_THREAT;
                        if (threat_level == FULL_THREAT)
                            threat_Color = Color.Red;
                    }
                    else
                    {
                        resetThreatDelay();
                    }
                    energy -= SHOVE_COST;
                    if (energy < 0)
                        energy = 0;
                    // The fall row depends on the target's own facing and which side the shover is
                    // on. A target facing 0 that sits left of the shover (tempVec.X < 0) gets row
                    // 4, otherwise 5; targets facing 1 or 2 also fall onto the floor layer.
                    Vector2 tempVec = c.Position - Position;

                    switch (c.dirNum)
                    {
                        case 0://Right                            
                            if (tempVec.X < 0)
                                c.fallDir = 4;
                            else
                                c.fallDir = 5;
                            break;
                        case 1://Down
                            if (tempVec.Y > 0)
                                c.fallDir = 2;
                            else
                                c.fallDir = 3;
                            c.onFloor = true;
                            break;
                        case 2://Up
                            if (tempVec.Y > 0)
                                c.fallDir = 6;
                            else
                                c.fallDir = 7;
                            c.onFloor = true;
                            break;
                        case 3://Left
                            if (tempVec.X > 0)
                                c.fallDir = 0;
                            else
                                c.fallDir = 1;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Like setFallen, only the state changes; the next Update sees the new state and sets the
        /// stolen sheet and event flag.
        /// </summary>
        public void setStolen()
        {
            currentState = State.Stolen;
        }

        public void resetStolenDelay()
        {
            stolenDelay = 0.8f;
        }

        public void threatToFull()
        {
            threat_level = FULL_THREAT;
            threat_Color = Color.Red;
        }

        public void resetThreatDelay()
        {
            threatDelay = 3.0f;
        }

        public void resetThreatColorDelay()
        {
            threatColorDelay = 0.5f;
        }

        #endregion
        #region constructors
        /// <summary>
        /// Creates only a bare body in the shared GameObject.world, with no fixture or texture;
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public Character()
        {
            objBody = BodyFactory.CreateBody(GameObject.world, this);
        }
        public Character(World world, Vector2 startPos, int texID)
        {
            // textureLib[0] is a placeholder until the first Draw swaps in textureLib[textureID].
            characterImage = textureLib[0];
            currentTime = 0;

            Body characterBody = BodyFactory.CreateBody(world, this);

            characterBody.BodyType = BodyType.Dynamic;
            // The collider is a 25-vertex circle of 24 px radius, offset 42 px along +Y from the
            // body origin. ConvertUnits turns these pixel sizes into simulation units.
            float radius = ConvertUnits.ToSimUnits(24);

            Vertices vertices = PolygonTools.CreateCircle(radius, 25);
            vertices.Translate(new Vector2(0, ConvertUnits.ToSimUnits(42)));
            

            PolygonShape shape = new PolygonShape(vertices, 1);
            Fixture f = characterBody.CreateFixture(shape, this);
            // Low friction and zero restitution let characters slide past each other without
            // bouncing.
            f.Friction = 0.1f;

            f.Restitution = 0.00f;

            characterBody.Position = new Vector2(ConvertUnits.ToSimUnits(startPos.X), ConvertUnits.ToSimUnits(startPos.Y));
            startingPos = startPos;

            // Fixed rotation keeps contacts from spinning the body.
            characterBody.FixedRotation = true;

            objBody = characterBody;
            objFixture = f;

            entered = false;

            shoveList = new List<Character>();

            textureID = texID;

            if (texID == 0 || texID == 2)
            {
                playerCheck = true;
            }
            else
            {
                playerCheck = false;
            }
            // IDs 0 to 6 keep the 0.1 s default delay and speed 0; for example, texID 10 gets
            // speed 1.5 and 0.15 s per frame.
            if (texID == 7)
            {
                speed = 1f;
                walkdelay = 0.2f;
            }
            else if (texID > 7 && texID < 14)
            {
                speed = 1.5f;
                walkdelay = 0.15f;
            }
            else if (texID >= 14 && texID < 22)
            {
                speed = 2f;
                walkdelay = 0.1f;
            }
            else if (texID >= 22)
            {
                speed = 2.5f;
                walkdelay = 0.05f;
            }
            // Stored so resetDelay can return to the type's pace after running or being robbed.
            typeWalkdelay = walkdelay;
            rand = new Random();

            storeWith = new List<Character>();
        }
        #endregion

        #region LoadContent()
        public static void LoadContent(ContentManager content)
        {
            // Each call builds fresh dictionaries. Keys 0 to 29 line up in both libraries, and
            // running draws textureLib[textureID + 1], so a runner's next key must hold its run
            // sheet (0 runs on 1, 2 on 3).
            textureLib = new Dictionary<int, Texture2D>(NUM_TEXTURES);
            textureLib.Add(0, content.Load<Texture2D>(AssetName1));
            textureLib.Add(1, content.Load<Texture2D>(AssetName2));
            textureLib.Add(2, content.Load<Texture2D>(AssetName3));
            textureLib.Add(3, content.Load<Texture2D>(AssetName4));
            textureLib.Add(4, content.Load<Texture2D>(AssetName5));
            textureLib.Add(5, content.Load<Texture2D>(AssetName6));
            textureLib.Add(6, content.Load<Texture2D>(AssetName7));
            textureLib.Add(7, content.Load<Texture2D>(AssetName8));
            textureLib.Add(8, content.Load<Texture2D>(AssetName9));
            textureLib.Add(9, content.Load<Texture2D>(AssetName10));
            textureLib.Add(10, content.Load<Texture2D>(AssetName11));
            textureLib.Add(11, content.Load<Texture2D>(AssetName12));
            textureLib.Add(12, content.Load<Texture2D>(AssetName13));
            textureLib.Add(13, content.Load<Texture2D>(AssetName14));
            textureLib.Add(14, content.Load<Texture2D>(AssetName15));
            textureLib.Add(15, content.Load<Texture2D>(AssetName16));
            textureLib.Add(16, content.Load<Texture2D>(AssetName17));
            textureLib.Add(17, content.Load<Texture2D>("images\\marshall"));
            textureLib.Add(18, content.Load<Texture2D>(AssetName19));
            textureLib.Add(19, content.Load<Texture2D>("images\\marshall"));
            textureLib.Add(20, content.Load<Texture2D>(AssetName21));
            textureLib.Add(21, content.Load<Texture2D>(AssetName22));
            textureLib.Add(22, content.Load<Texture2D>(AssetName23));
            textureLib.Add(23, content.Load<Texture2D>(AssetName24));
            textureLib.Add(24, content.Load<Texture2D>(AssetName25));
            textureLib.Add(25, content.Load<Texture2D>(AssetName26));
            textureLib.Add(26, content.Load<Texture2D>(AssetName27));
            textureLib.Add(27, content.Load<Texture2D>(AssetName28));
            textureLib.Add(28, content.Load<Texture2D>(AssetName29));
            textureLib.Add(29, content.Load<Texture2D>(AssetName30));

            fallLib = new Dictionary<int, Texture2D>(NUM_TEXTURES);
            fallLib.Add(0, content.Load<Texture2D>(FallName1));
            fallLib.Add(1, content.Load<Texture2D>(FallName2));
            fallLib.Add(2, content.Load<Texture2D>(FallName3));
            fallLib.Add(3, content.Load<Texture2D>(FallName4));
            fallLib.Add(4, content.Load<Texture2D>(FallName5));
            fallLib.Add(5, content.Load<Texture2D>(FallName6));
            fallLib.Add(6, content.Load<Texture2D>(FallName7));
            fallLib.Add(7, content.Load<Texture2D>(FallName8));
            fallLib.Add(8, content.Load<Texture2D>(FallName9));
            fallLib.Add(9, content.Load<Texture2D>(FallName10));
            fallLib.Add(10, content.Load<Texture2D>(FallName11));
            fallLib.Add(11, content.Load<Texture2D>(FallName12));
            fallLib.Add(12, content.Load<Texture2D>(FallName13));
            fallLib.Add(13, content.Load<Texture2D>(FallName14));
            fallLib.Add(14, content.Load<Texture2D>(FallName15));
            fallLib.Add(15, content.Load<Texture2D>(FallName16));
            fallLib.Add(16, content.Load<Texture2D>(FallName17));
            fallLib.Add(17, content.Load<Texture2D>("images\\marshall_fall"));
            fallLib.Add(18, content.Load<Texture2D>(FallName19));
            fallLib.Add(19, content.Load<Texture2D>("images\\marshall_fall"));
            fallLib.Add(20, content.Load<Texture2D>(FallName21));
            fallLib.Add(21, content.Load<Texture2D>(FallName22));
            fallLib.Add(22, content.Load<Texture2D>(FallName23));
            fallLib.Add(23, content.Load<Texture2D>(FallName24));
            fallLib.Add(24, content.Load<Texture2D>(FallName25));
            fallLib.Add(25, content.Load<Texture2D>("images\\marshall_fall"));
            fallLib.Add(26, content.Load<Texture2D>("images\\marshall_fall"));
            fallLib.Add(27, content.Load<Texture2D>("images\\marshall_fall"));
            fallLib.Add(28, content.Load<Texture2D>("images\\marshall_fall"));
            fallLib.Add(29, content.Load<Texture2D>("images\\marshall_fall"));

            // Extra sheets: a shove sheet for textureID 0 and for 2, and the stolen sheet that
            // Update uses for textureID 0 and the one it uses for every other ID.
            coffeeBar = content.Load<Texture2D>("images\\space_button");
            shoveTex = content.Load<Texture2D>("images\\alan_shove");
            shoveAnnie = content.Load<Texture2D>("images\\annieshove");
            stolenTex = content.Load<Texture2D>("images\\alan_stolen");
            fallTex = content.Load<Texture2D>("images\\marshall_fall");
            stolenTexFem = content.Load<Texture2D>("images\\annie_stolen");
        }
        #endregion

        #region update
        public void Update(GameTime gameTime, Vector2 vector)
        {
            // vector is the wanted movement, read only by the Walking branch. Energy comes back
            // once more than 150 ms has built up, so with 16 ms frames the tenth frame reaches 160
            // ms and adds a point.
            currentTime += gameTime.ElapsedGameTime.Milliseconds;
            pushedThisUpdate = false;
            playRegisterThisUpdate = false;
            stolenFromThisUpdate = false;

            if (energy < FULL_ENERGY && currentTime > 150)
            {
                energy++;
                currentTime = 0;
            }
            // Store movement is scripted and ignores vector. storeIn must be set, as enteringStore
            // does, for the whole stay.
            if (currentState == State.Store)//Is in a store
            {
                Vector2 velocity = Vector2.Zero;
                if (!leavingStore)
                {
                    // For a store at Y 100, the character turns once Y is below 280 and finishes
                    // leaving once Y passes 460.
                    if (Position.Y < storeIn.Position.Y + 180)
                    {
                        dirNum = 2;
                        leavingStore = true;
                    }
                    else
                    {
                        //Move onward
                        velocity = new Vector2(0, -3);
                    }
                }
                else
                {
                    if (Position.Y > storeIn.Position.Y + 360)
                    {
                        leavingStore = false;
                        currentState = State.Walking;
                        gotItem = false;
                        // Leaving undoes the collision exceptions for companions and the store
                        // door, records laststore, then clears storeIn and moneyTime.
                        foreach(Character c in storeWith)
                        {
                            objFixture.RestoreCollisionWith(c.objFixture);
                        }
                        storeWith.Clear();
                        entered = true;
                        storeIn.Door.RestoreCollisionWith(objFixture);
                        laststore = storeIn;
                        storeIn = null;
                        moneyTime = 0;
                    }
                    else
                    {
                        moneyTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        //Move onward
                        velocity = new Vector2(0, 3);
                    }
                }
                // UpdateFacing acts only in the Walking state. Here, including the exit frame with
                // zero velocity, the facing set above is kept.
                UpdateFacing(velocity);
                Velocity = velocity;
            }
            else if (currentState == State.Fallen)
            {
                // First fallen frame: dirNum becomes the fall row from pushIt and fallDir keeps
                // the facing to restore.
                if (previousState != State.Fallen)
                {
                    characterImage = fallLib[textureID];
                    frameNum = 0;
                    int temp = dirNum;
                    dirNum = fallDir;
                    fallDir = temp;
                }
                Velocity = Vector2.Zero;

                // Draw advances frameNum while fallen. At 12 the character gets up facing its old
                // direction, and a stored value above 3 is not a facing, so it falls back to 0.
                if (frameNum == 12)
                {
                    resetDelay();
                    frameNum = 0;
                    dirNum = fallDir;
                    if (dirNum > 3)
                        dirNum = 0;
                    currentState = State.Walking;
                    objFixture.CollidesWith = Category.All;
                    characterImage = textureLib[textureID];
                    onFloor = false;
                }
            }
            else if (currentState == State.Stolen)
            {
                // A robbed character stands still facing 0. Its first frame raises the event flag,
                // starts the two-frame stolen pose and sets a 0.2 s frame swap.
                dirNum = 0;
                Velocity = Vector2.Zero;
                if (previousState != State.Stolen)
                {
                    stolenFromThisUpdate = true;
                    frameNum = 1;
                    if (textureID == 0)
                    {
                        characterImage = stolenTex;
                    }
                    else
                    {
                        characterImage = stolenTexFem;
                    }
                    walkdelay = 0.2f;
                }
                // After 0.8 s it returns to Walking with its normal sheet and pace.
                stolenDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (stolenDelay <= 0)
                {
                    currentState = State.Walking;
                    resetStolenDelay();
                    resetDelay();
                    characterImage = textureLib[textureID];
                }
            }
            else if (currentState != State.Watching)//Walking - any player can run
            {
                // Only Walking reaches here, since Watching is excluded.
                UpdateFacing(vector);
                KeyboardState k = Keyboard.GetState();
                // Running needs the run flag, energy left and an arrow key held, and costs one
                // energy per frame. Input (1, 1) gives (2, 1.5) when running and (1, 0.75) when
                // walking.
                if (running && energy > 0 && (k.IsKeyDown(Keys.Up) || k.IsKeyDown(Keys.Down) || k.IsKeyDown(Keys.Left) || k.IsKeyDown(Keys.Right)))
                {
                    Velocity = new Vector2(2 * vector.X, 1.5f * vector.Y);
                    --energy;
                }
                else
                {
                    Velocity = new Vector2(vector.X, 0.75f * vector.Y);
                }
                // Any sideways movement halves the vertical part, so walking input (1, 1) ends at
                // (1, 0.375).
                if (Velocity.X > 0.1f || Velocity.X < -0.1f)//Moving left/right
                {
                    Velocity = new Vector2(Velocity.X, 0.5f * Velocity.Y);
                }

                if (runningPrev != running)
                {
                    if (running)
                        characterImage = textureLib[textureID + 1];
                    else
                        characterImage = textureLib[textureID];
                }

                // shove latches shoving on; it is switched off only below, once the delay expires
                // with shove released.
                if (shove)
                {
                    shoving = true;
                }

                // Players 0 and 2 get their shove sheets. shoveFromList runs on every shoving
                // frame, so new contacts during the window are pushed too.
                if (shoving)
                {
                    if (characterImage != shoveTex && textureID == 0)
                    {
                        characterImage = shoveTex;
                    }
                    else if (characterImage != shoveAnnie && textureID == 2)
                    {
                        characterImage = shoveAnnie;
                    }

                    shoveDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    shoveFromList();
                    if (shoveDelay <= 0f)
                    {
                        resetShoveDelay();
                        if (!shove)
                        {
                            shoving = false;
                            characterImage = textureLib[textureID];
                        }
                    }
                }

            }
            // Below full, threat falls one per Update, so a single 75-point shove fades after 75
            // frames. At full it holds for threatDelay seconds while the colour blinks, then drops
            // to 367, turns Blue and decays per frame.
            if (threat_level > 0)
            {
                if (threat_level < FULL_THREAT)
                {
                    threat_level--;
                }
                else
                {
                    if (threatDelay <= 0)
                    {
                        resetThreatDelay();
                        threat_level--;
                        threat_Color = Color.Blue;
                    }
                    else
                    {
                        threatDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                        threatColorDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (threatColorDelay <= 0)
                        {
                            if (threat_Color != Color.Red)
                                threat_Color = Color.Red;
                            else
                                threat_Color = Color.Blue;
                            resetThreatColorDelay();
                        }
                    }
                }
                if (threat_level < 0)
                    threat_level = 0;
            }

            // Recorded after all transitions in this Update, so a state entered here counts as new
            // on the next frame.
            previousState = currentState;
            base.Update(gameTime);
        }

        private void UpdateFacing(Vector2 vector)
        {
            // Sideways input wins over vertical. (0.5, -1) faces 0, while (0.05, -1) fails the X
            // test and faces 1. Within ±0.1 on both axes the facing is left unchanged.
            if (currentState == State.Walking)
            {

                if (vector.X > 0.1f || vector.X < -0.1f)//Moving left/right
                {
                    if (vector.X < 0)
                    {
                        dirNum = 3;
                    }
                    else
                    {
                        dirNum = 0;
                    }
                }
                else if (vector.Y > 0.1f || vector.Y < -0.1f)//Moving down/up
                {
                    if (vector.Y > 0)
                    {
                        dirNum = 2;
                    }
                    else
                    {
                        dirNum = 1;
                    }
                }
            }
        }
        #endregion

        #region draw
        private float resetDelayAccordingToJim(int num)
        {
            // Hold time for each fall frame, indexed by the frame just reached; for example, frame
            // 3 is held 0.5 s. After the leftover delay, frames 1 to 11 take 2.95 s in total
            // before frame 12, which Update treats as getting up.
            switch (num)
            {
                case 0:
                    return 0.02f;
                case 1:
                    return 0.05f;
                case 2:
                    return 0.1f;
                case 3:
                    return 0.5f;
                case 4:
                    return 0.1f;
                case 5:
                    return 0.5f;
                case 6:
                    return 0.1f;
                case 7:
                    return 0.5f;
                case 8:
                    return 0.5f;
                case 9:
                    return 0.2f;
                case 10:
                    return 0.2f;
                case 11:
                    return 0.2f;
                case 12:
                    return 0.02f;
                default:
                    return 0.02f;
            }
        }
        public override void Draw(GameCanvas canvas, GameTime gameTime)
        {
            // Done here, not in the constructor, which only has textureLib[0] at hand.
            if (!textureSet)
            {
                characterImage = textureLib[textureID];
                textureSet = true;
            }
            if (currentState == State.Stolen)
            {
                // The stolen pose swaps between frames 1 and 2 each time the 0.2 s delay runs out.
                walkdelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (walkdelay <= 0)
                {
                    if (frameNum == 1)
                        frameNum = 2;
                    else
                        frameNum = 1;
                    resetDelay();
                }
            }
            else if (currentState == State.Fallen)
            {
                // Fallen frames are drawn by DrawFallen with the fall row in dirNum, and the early
                // return skips the money and coffee overlays.
                walkdelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (walkdelay <= 0)
                {
                    ++frameNum;
                    walkdelay = resetDelayAccordingToJim(frameNum);
                }
                canvas.DrawFallen(frameNum, dirNum, Position, characterImage, onFloor);
                return;
            }
            else if (Velocity.X == 0 && Velocity.Y == 0)
            {
                // Standing still returns to frame 0 with a full delay, so the next step starts the
                // cycle fresh.
                frameNum = 0;
                resetDelay();
            }
            else
            {
                // The first moving frame jumps straight from 0 to 1, then frames 1 to 6 repeat,
                // with 7 wrapping back to 1.
                if (frameNum == 0)
                {
                    ++frameNum;
                }
                else
                {
                    walkdelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (walkdelay <= 0)
                    {
                        ++frameNum;
                        if (frameNum > 6)//Fix the frame number
                        {
                            frameNum = 1;
                        }
                        resetDelay();
                    }
                }
            }


            if (currentState == State.Stolen)
            {
                canvas.DrawStolen(frameNum, Position, characterImage);
            }
            else
            {
                canvas.DrawObject(frameNum, dirNum, Position, characterImage, false);
            }
            // The money sign shows only on the walk out of a store, only with an item, and never
            // for a Shopper.
            if (currentState == State.Store && leavingStore && !(this is Shopper) && gotItem)
            {
                canvas.drawMoneySign(Position, moneyTime);
            }
            if (PlayerGettingCoffee)
            {
                canvas.drawCoffee(Position, moneyTime);
            }
        }
        #endregion
    }
}

// Replaces Farseer Physics, which no registry here serves: a small working stand-in written from the game's calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Dynamic
    }

    [System.Flags]
    public enum Category
    {
        None = 0,
        All = int.MaxValue
    }

    public class Body
    {
        internal World World;
        internal readonly List<Fixture> FixtureList = new List<Fixture>();

        internal Body(World world, object userData)
        {
            World = world;
            UserData = userData;
            world.BodyList.Add(this);
        }

        public Vector2 Position { get; set; }

        public Vector2 LinearVelocity { get; set; }

        public BodyType BodyType { get; set; }

        public bool IsStatic
        {
            get { return BodyType == BodyType.Static; }
        }

        public bool FixedRotation { get; set; }

        public object UserData { get; set; }

        public Fixture CreateFixture(Shape shape)
        {
            Fixture fixture = new Fixture(this, shape);
            FixtureList.Add(fixture);
            return fixture;
        }

        /// <summary>
        /// The userData argument is dropped in this stub and the fixture keeps no user data,
        /// whereas Farseer stores it on the new fixture.
        /// </summary>
        public Fixture CreateFixture(Shape shape, object userData)
        {
            return CreateFixture(shape);
        }
    }

    public class Fixture
    {
        private readonly HashSet<Fixture> ignored = new HashSet<Fixture>();

        // The shape's bounding box, relative to its body.
        internal readonly Vector2 Min = new Vector2(float.MaxValue), Max = new Vector2(float.MinValue);

        internal Fixture(Body body, Shape shape)
        {
            Body = body;
            foreach (Vector2 vertex in shape.Vertices)
            {
                Min = Vector2.Min(Min, vertex);
                Max = Vector2.Max(Max, vertex);
            }
        }

        public Body Body { get; }

        /// <summary>
        /// Friction and Restitution are only stored here; World.Step never reads them, while
        /// Farseer applies them when it resolves contacts.
        /// </summary>
        public float Friction { get; set; }

        public float Restitution { get; set; }

        public Category CollidesWith { get; set; } = Category.All;

        public void IgnoreCollisionWith(Fixture fixture)
        {
            ignored.Add(fixture);
        }

        public void RestoreCollisionWith(Fixture fixture)
        {
            ignored.Remove(fixture);
        }

        internal bool Ignores(Fixture fixture)
        {
            return ignored.Contains(fixture);
        }
    }
}

namespace FarseerPhysics.Dynamics.Contacts
{
    public class Contact
    {
        internal Contact(Fixture fixtureA, Fixture fixtureB)
        {
            FixtureA = fixtureA;
            FixtureB = fixtureB;
        }

        public Fixture FixtureA { get; }

        public Fixture FixtureB { get; }
    }
}

namespace FarseerPhysics.Factories
{
    using FarseerPhysics.Dynamics;

    public static class BodyFactory
    {
        public static Body CreateBody(World world, object userData)
        {
            return new Body(world, userData);
        }
    }
}

// Replaces Farseer Physics, which no registry here serves: a small working stand-in written from the game's calls.
// Bodies never rotate in this game, so each fixture is taken as the bounding box of its shape.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Dynamics
{
    public delegate bool BeginContactDelegate(Contact contact);
    public delegate void EndContactDelegate(Contact contact);

    public class ContactManager
    {
        public BeginContactDelegate BeginContact;
        public EndContactDelegate EndContact;
    }

    public class World
    {
        // Fixtures this close (in simulation units) still touch, so a body resting against another stays in contact.
        private const float Skin = 0.01f;

        private readonly List<Body> removed = new List<Body>();
        private readonly Dictionary<(Fixture, Fixture), Contact> contacts = new Dictionary<(Fixture, Fixture), Contact>();

        public World(Vector2 gravity)
        {
        }

        public List<Body> BodyList { get; } = new List<Body>();

        public ContactManager ContactManager { get; } = new ContactManager();

        // Takes effect at the next Step, so the game may remove bodies while it walks BodyList.
        public void RemoveBody(Body body)
        {
            removed.Add(body);
        }

        public void Step(float seconds)
        {
            foreach (Body body in removed)
            {
                BodyList.Remove(body);
                body.World = null;
            }
            removed.Clear();

            List<Fixture> fixtures = new List<Fixture>();
            foreach (Body body in BodyList)
            {
                if (!body.IsStatic)
                {
                    body.Position += body.LinearVelocity * seconds;
                }
                fixtures.AddRange(body.FixtureList);
            }

            foreach (var pair in new List<(Fixture, Fixture)>(contacts.Keys))
            {
                if (!Touching(pair.Item1, pair.Item2))
                {
                    Contact contact = contacts[pair];
                    contacts.Remove(pair);
                    ContactManager.EndContact?.Invoke(contact);
                }
            }

            for (int i = 0; i < fixtures.Count; i++)
            {
                for (int j = i + 1; j < fixtures.Count; j++)
                {
                    Fixture a = fixtures[i], b = fixtures[j];
                    if ((a.Body.IsStatic && b.Body.IsStatic) || !Touching(a, b))
                    {
                        continue;
                    }
                    bool enabled = true;
                    if (!contacts.ContainsKey((a, b)))
                    {
                        Contact contact = new Contact(a, b);
                        contacts.Add((a, b), contact);
                        if (ContactManager.BeginContact != null)
                        {
                            enabled = ContactManager.BeginContact(contact) && CanCollide(a, b);
                        }
                    }
                    Vector2 overlap = Overlap(a, b);
                    if (enabled && overlap.X > 0 && overlap.Y > 0)
                    {
                        Separate(a, b, overlap);
                    }
                }
            }
        }

        private bool Touching(Fixture a, Fixture b)
        {
            Vector2 overlap = Overlap(a, b);
            return a.Body.World == this && b.Body.World == this && a.Body != b.Body && CanCollide(a, b) && overlap.X > -Skin && overlap.Y > -Skin;
        }

        private static bool CanCollide(Fixture a, Fixture b)
        {
            return a.CollidesWith != Category.None && b.CollidesWith != Category.None && !a.Ignores(b) && !b.Ignores(a);
        }

        // How far a has to move along each axis, the shorter way, to clear b; negative where they are apart.
        private static Vector2 Overlap(Fixture a, Fixture b)
        {
            return Vector2.Min(a.Body.Position + a.Max - b.Body.Position - b.Min, b.Body.Position + b.Max - a.Body.Position - a.Min);
        }

        // Pushes the pair apart along the axis of least penetration: a dynamic body out of a static one, two dynamic ones half each.
        private static void Separate(Fixture a, Fixture b, Vector2 overlap)
        {
            Vector2 towardsNegative = a.Body.Position + a.Max - b.Body.Position - b.Min;
            Vector2 push = overlap.X < overlap.Y
                ? new Vector2(towardsNegative.X == overlap.X ? -overlap.X : overlap.X, 0)
                : new Vector2(0, towardsNegative.Y == overlap.Y ? -overlap.Y : overlap.Y);
            if (a.Body.IsStatic)
            {
                b.Body.Position -= push;
            }
            else if (b.Body.IsStatic)
            {
                a.Body.Position += push;
            }
            else
            {
                a.Body.Position += push / 2;
                b.Body.Position -= push / 2;
            }
        }
    }
}

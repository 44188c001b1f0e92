// Replaces Farseer Physics, which no registry here serves: a small working stand-in written from the game's calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace FarseerPhysics
{
    // Display pixels to simulation units, at one fixed ratio.
    public static class ConvertUnits
    {
        private const float DisplayUnitsPerSimUnit = 100f;

        public static float ToDisplayUnits(float simUnits)
        {
            return simUnits * DisplayUnitsPerSimUnit;
        }

        public static float ToSimUnits(float displayUnits)
        {
            return displayUnits / DisplayUnitsPerSimUnit;
        }
    }
}

namespace FarseerPhysics.Common
{
    public class Vertices : List<Vector2>
    {
        public void Translate(Vector2 value)
        {
            for (int i = 0; i < Count; i++)
            {
                this[i] += value;
            }
        }
    }

    public static class PolygonTools
    {
        public static Vertices CreateRectangle(float hx, float hy, Vector2 center, float angle)
        {
            Matrix place = Matrix.CreateRotationZ(angle) * Matrix.CreateTranslation(center.X, center.Y, 0);
            Vertices vertices = new Vertices();
            foreach (Vector2 corner in new[] { new Vector2(-hx, -hy), new Vector2(hx, -hy), new Vector2(hx, hy), new Vector2(-hx, hy) })
            {
                vertices.Add(Vector2.Transform(corner, place));
            }
            return vertices;
        }

        public static Vertices CreateCircle(float radius, int numberOfEdges)
        {
            return CreateEllipse(radius, radius, numberOfEdges);
        }

        public static Vertices CreateEllipse(float xRadius, float yRadius, int numberOfEdges)
        {
            Vertices vertices = new Vertices();
            for (int i = 0; i < numberOfEdges; i++)
            {
                double angle = 2 * Math.PI * i / numberOfEdges;
                vertices.Add(new Vector2(xRadius * (float)Math.Cos(angle), yRadius * (float)Math.Sin(angle)));
            }
            return vertices;
        }
    }
}

namespace FarseerPhysics.Collision.Shapes
{
    public abstract class Shape
    {
        protected Shape(Vertices vertices)
        {
            Vertices = vertices;
        }

        public Vertices Vertices { get; }
    }

    public class PolygonShape : Shape
    {
        /// <summary>
        /// The density argument is ignored in this stub, whereas Farseer's PolygonShape keeps it
        /// and uses it to compute the body's mass.
        /// </summary>
        public PolygonShape(Vertices vertices, float density) : base(vertices)
        {
        }
    }
}

// Namespaces that the game's files import but take nothing from. A namespace exists in another assembly
// only if it holds a type, so each holds an empty internal one.
namespace FarseerPhysics.Collision { internal static class Imported { } }
namespace FarseerPhysics.Controllers { internal static class Imported { } }
namespace FarseerPhysics.DebugViews { internal static class Imported { } }
namespace FarseerPhysics.Dynamics.Joints { internal static class Imported { } }
namespace FarseerPhysics.Common.Decomposition { internal static class Imported { } }

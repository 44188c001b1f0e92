/*
 * A non-moving obstacle whose collision shape is a small ellipse below the body origin, drawn with
 * one texture that all flowers share. LoadContent must run before any flower is drawn. It also
 * records the texture size in static fields, so imageWidth and imageHeight read and write a value
 * common to every flower.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;


namespace WithFarseer.Obstacles
{
    class Flower : GameObject
    {
        private const string assetName = @"images\flower1";
        public static double imgWidth;
        public static double imgHeight;

        protected static Texture2D image;

        // Constructor for the Flower, including setting (& converting) position,
        // image setup, and physics body setup.
        public Flower(World world, Vector2 pos)
        {
            Body body = BodyFactory.CreateBody(world, this);
            body.BodyType = BodyType.Static;

            // 21 and 12 pixels become the ellipse's x and y radii in sim units, drawn as a 25-edge
            // polygon. The polygon is then moved 12 pixels down from the body origin.
            float width = ConvertUnits.ToSimUnits(21);
            float height = ConvertUnits.ToSimUnits(12);
            Vertices rect = PolygonTools.CreateEllipse(width, height, 25);

            rect.Translate(new Vector2(0, ConvertUnits.ToSimUnits(12)));

            PolygonShape shape = new PolygonShape(rect, 1f);

            Fixture fix = body.CreateFixture(shape, this);

            fix.Friction = 0.1f;
            fix.Restitution = 0f;

            // pos arrives in pixels and is converted here. FixedRotation stops contacts from
            // turning the body.
            body.Position = new Vector2(ConvertUnits.ToSimUnits(pos.X), ConvertUnits.ToSimUnits(pos.Y));
            body.FixedRotation = true;

            objBody = body;
            objFixture = fix;
        }


        public double imageWidth
        {
            get { return imgWidth; }
            set { imgWidth = value; }
        }

        public double imageHeight
        {
            get { return imgHeight; }
            set { imgHeight = value; }
        }

        public static void LoadContent(ContentManager content)
        {
            image = content.Load<Texture2D>(assetName);
            imgWidth = image.Width;
            imgHeight = image.Height;
        }

        /// <summary>
        /// Update is empty because the static body never moves.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
        }

        public override void Draw(GameCanvas canvas, GameTime gameTime)
        {
            canvas.DrawObject(0, 0, Position, image, true);
        }

    }
}

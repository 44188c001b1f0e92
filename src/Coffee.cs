/*
 * Adds a fixed square obstacle, 300 by 300 pixels, to the physics world and draws it with one
 * texture shared by every instance. The constructor builds a static body with a single rectangle
 * fixture and hands both to the inherited body and fixture fields before setting the position. The
 * static LoadContent has to run before any Draw, since Draw reads the shared texture.
 */
using System;
using Microsoft.Xna.Framework;

using FarseerPhysics.Dynamics;
using FarseerPhysics.DebugViews;
using FarseerPhysics.Common.Decomposition;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Common;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics;

namespace WithFarseer
{
    class Coffee : GameObject
    {
        //graphics
        protected static Texture2D coffeeTexture;
        private static String assetName = "images" + "\\" + "murty";

        private int COFFEE_WIDTH = 300;
        private int COFFEE_HEIGHT = 300;

        protected bool textureSet = false;
        protected int textureID = 0;

        /// <summary>
        /// Starts at 50 for every instance, and nothing in this class changes it afterwards.
        /// </summary>
        public int stock;

        public Coffee(World world, Vector2 position)
        {
            //setup the body
            Body body = BodyFactory.CreateBody(world, this);
            //make it static
            body.BodyType = BodyType.Static;

            Fixture fixture;
            float height, width;
            // CreateRectangle takes half-extents, so the pixel sizes are halved before conversion
            // to simulation units: 300 / 2 = 150 pixels each way gives a 300-pixel square centred
            // on the body.
            height = ConvertUnits.ToSimUnits(COFFEE_HEIGHT/2);
            width = ConvertUnits.ToSimUnits(COFFEE_WIDTH/2);
            Vertices verts = PolygonTools.CreateRectangle(width, height, new Vector2(0, 0), 0f);
            PolygonShape shape = new PolygonShape(verts, 1);
            fixture = body.CreateFixture(shape, null);

            fixture.Friction = .1f;
            fixture.Restitution = 0f;
            objBody = body;
            objFixture = fixture;
            this.Position = position;

            //set the stock
            stock = 50;


        }

        #region Graphics

        public static void LoadContent(ContentManager content)
        {
            coffeeTexture = content.Load<Texture2D>(assetName);
        }

        public void Update(GameTime gameTime)
        {
            
        }

        public override void Draw(GameCanvas canvas, GameTime gameTime)
        {
            canvas.DrawObject(0, 0,Position, coffeeTexture, true);
        }

        #endregion
    }
}

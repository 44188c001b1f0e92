/*
 * Reads the keyboard once per ReadInput call and turns the arrow keys, Space and X into a movement
 * vector and three flags, which callers read afterwards through the read-only properties. When
 * both keys on an axis are held, Left beats Right and Up beats Down, so each axis is -1, 0 or 1
 * before scaling.
 */
using WithFarseer.Obstacles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace WithFarseer.Controllers
{
    public class InputController
    {
        protected int cooldown = 0;
        private const float MOVE_SCALE = 3.0f;
        private const int COOLDOWN = 20;
        private const int MOVE_UP = -1;
        private const int MOVE_DOWN = 1;
        private const int MOVE_LEFT = -1;
        private const int MOVE_RIGHT = 1;

        protected Vector2 vector;

        private bool movingHori = false;
        private bool movingVert = false;
        private bool isMoving = false;

        protected bool running = false;
        protected bool shove = false;

        public Vector2 Vector
        {
            get { return vector; }
        }

        public bool Running
        {
            get { return running; }
        }

        public bool moving
        {
            get { return isMoving; }
        }

        public bool Shove
        {
            get{return shove;}
        }

        /// <summary>
        /// Every output is rebuilt from the current key state and nothing carries over between
        /// calls, so the properties only reflect the most recent call.
        /// </summary>
        public void ReadInput()
        {
            vector = Vector2.Zero;
            KeyboardState keyState = Keyboard.GetState();

            if (keyState.IsKeyDown(Keys.Left))
            {
                vector.X += MOVE_LEFT;
                movingHori = true;
            }
            else if (keyState.IsKeyDown(Keys.Right))
            {
                vector.X += MOVE_RIGHT;
                movingHori = true;
            }
            else
                movingHori = false;

            if (keyState.IsKeyDown(Keys.Up))
            {
                vector.Y += MOVE_UP;
                movingVert = true;
            }
            else if (keyState.IsKeyDown(Keys.Down))
            {
                vector.Y += MOVE_DOWN;
                movingVert = true;
            }
            else
                movingVert = false;

            // Space and X are read separately from movement, so running or shove can be true while
            // the vector is zero.
            if (keyState.IsKeyDown(Keys.Space))
            {
                running = true;
            }
            else
                running = false;

            if (keyState.IsKeyDown(Keys.X))
            {
                shove = true;
            }
            else
                shove = false;


            // moving is true when an arrow key counted on either axis.
            if (!movingVert && !movingHori)
            {
                isMoving = false;
            }
            else
            {
                isMoving = true;
            }

            // Scaling comes last, so a diagonal press is not normalised: Left+Up gives (-3, -3)
            // rather than a unit-length vector.
            vector.X *= MOVE_SCALE;
            vector.Y *= MOVE_SCALE;
        }


    }
}

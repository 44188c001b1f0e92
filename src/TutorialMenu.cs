#region File Description
//Tutorial presentations class file
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace WithFarseer
{
    /// <summary>
    /// Shows one level's tutorial slides one at a time, and reports through Update when Next is
    /// clicked on that level's last slide.
    /// </summary>
    public class TutorialMenu
    {
        String NextString = "NEXT";
        float NextSize = 2.0f;

        int LevelNumber;
        /// <summary>
        /// Shared by every instance, so LoadContent must run before any Update or Draw indexes it.
        /// The ten slides are laid out by level: 0-3 for level 1, 4 for level -1, 5-7 for level 2,
        /// 8-9 for level 3.
        /// </summary>
        public static List<Texture2D> PromptSlides;
        public static Vector2 PromptLocation;
        public static Vector2 NextButtonLocation;

        bool MouseOnNext;

        /// <summary>
        /// SlideNumber counts from 1 within the level, and SlideIndex is where that level's slides
        /// start in PromptSlides.
        /// </summary>
        int SlideNumber;
        int SlideIndex;

        MouseState previousMouseState;

        /// <summary>
        /// Camera position saved by the last Draw and used by Update for level -1. Before any Draw
        /// it is Vector2.Zero.
        /// </summary>
        static Vector2 TempCameraPos;

        public TutorialMenu(int levelNumber, GameCanvas canvas)
        {
            LevelNumber = levelNumber;
            SlideNumber = 1;
            // Start indices match the last-slide checks in Update. Level 1 has four slides from 0,
            // level -1 one from 4, level 2 three from 5, and any other level starts at 8, where
            // level 3 has two.
            if (LevelNumber == -1)
            {
                SlideIndex = 4;
            }
            else if (LevelNumber == 1)
            {
                SlideIndex = 0;
            }
            else if (LevelNumber == 2)
            {
                SlideIndex = 5;
            }
            else
            {
                SlideIndex = 8;
            }
        }

        public static void LoadContent(ContentManager content)
        {
            PromptSlides = new List<Texture2D>();
            PromptSlides.Add(content.Load<Texture2D>("images\\tutprompt1"));
            PromptSlides.Add(content.Load<Texture2D>("images\\tutprompt2"));
            PromptSlides.Add(content.Load<Texture2D>("images\\tutprompt3"));
            PromptSlides.Add(content.Load<Texture2D>("images\\tutprompt4")); 
            PromptSlides.Add(content.Load<Texture2D>("images\\tutprompt5"));
            PromptSlides.Add(content.Load<Texture2D>("images\\tutprompt6"));
            PromptSlides.Add(content.Load<Texture2D>("images\\tutprompt7"));
            PromptSlides.Add(content.Load<Texture2D>("images\\tutprompt8"));
            PromptSlides.Add(content.Load<Texture2D>("images\\tutprompt9"));
            PromptSlides.Add(content.Load<Texture2D>("images\\tutprompt10"));
        }

        /// <summary>
        /// Returns false on a Next click at the level's last slide and true otherwise, so true
        /// means the tutorial is still showing.
        /// </summary>
        public bool Update(MouseState ms, GameCanvas canvas)
        {
            if (LevelNumber == -1)
            {
                // The slide is centred in the view, with Next at four fifths of its width and
                // height. For example, an 800 by 600 canvas, a 400 by 300 slide and a camera at
                // (0, 0) put the slide at (200, 150) and Next at (520, 390). Mouse coordinates are
                // screen-relative, so the camera position is added before comparing.
                PromptLocation = TempCameraPos + new Vector2(canvas.Width / 2 - PromptSlides[0].Width / 2, canvas.Height / 2 - PromptSlides[0].Height / 2);
                NextButtonLocation = PromptLocation + new Vector2(PromptSlides[0].Width * 4 / 5, PromptSlides[0].Height * 4 / 5);
                MouseOnNext = false;
                if (ms.X + TempCameraPos.X > NextButtonLocation.X &&
                    ms.X + TempCameraPos.X < NextButtonLocation.X + GameCanvas.font.MeasureString(NextString).X * NextSize &&
                    ms.Y + TempCameraPos.Y > NextButtonLocation.Y &&
                    ms.Y + TempCameraPos.Y < NextButtonLocation.Y + GameCanvas.font.MeasureString(NextString).Y * NextSize)
                {
                    MouseOnNext = true;
                    // Only a press after a released state counts, so holding the button down
                    // advances just one slide.
                    if (ms.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released)
                    {
                        if ((LevelNumber == 1 && SlideNumber == 4) || (LevelNumber == 2 && SlideNumber == 3) || (LevelNumber == 3 && SlideNumber == 2) || (LevelNumber == -1 && SlideNumber == 1))
                        {
                            return false;
                        }
                        SlideNumber = SlideNumber + 1;
                    }
                }
                // Saving the state on every call lets the next call's press test compare against
                // this frame's button.
                previousMouseState = ms;
            }
            else
            {
                // Here the slide sits higher by a further half its height, so a 300-high slide on
                // a 600-high canvas starts at the camera's top edge.
                PromptLocation = canvas.cameraPosition + new Vector2(canvas.Width / 2 - PromptSlides[0].Width / 2, canvas.Height / 2 - PromptSlides[0].Height);
                NextButtonLocation = PromptLocation + new Vector2(PromptSlides[0].Width * 4 / 5, PromptSlides[0].Height * 4 / 5);
                MouseOnNext = false;
                // The mouse's world Y, less half the slide height, must lie between one half and
                // five quarters of the scaled text height below the Next position.
                if (ms.X + canvas.cameraPosition.X > NextButtonLocation.X &&
                    ms.X + canvas.cameraPosition.X < NextButtonLocation.X + GameCanvas.font.MeasureString(NextString).X * NextSize &&
                    ms.Y + canvas.cameraPosition.Y - PromptSlides[0].Height / 2 > NextButtonLocation.Y + GameCanvas.font.MeasureString(NextString).Y * NextSize / 2 &&
                    ms.Y + canvas.cameraPosition.Y - PromptSlides[0].Height / 2 < NextButtonLocation.Y + GameCanvas.font.MeasureString(NextString).Y * NextSize * 5 / 4)
                {
                    MouseOnNext = true;
                    if (ms.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released)
                    {
                        if ((LevelNumber == 1 && SlideNumber == 4) || (LevelNumber == 2 && SlideNumber == 3) || (LevelNumber == 3 && SlideNumber == 2) || (LevelNumber == -1 && SlideNumber == 1))
                        {
                            return false;
                        }
                        SlideNumber = SlideNumber + 1;
                    }
                }
                previousMouseState = ms;
            }
            return true;
        }

        public void Draw(GameCanvas canvas, GameTime gameTime, Vector2 tempCameraPos)
        {
            // The slide index is the level's start plus the 1-based slide number minus 1; for
            // example, level 2 on its third slide draws index 5 + 3 - 1 = 7.
            Texture2D promptSlideToDraw = PromptSlides[SlideIndex + SlideNumber - 1];
            canvas.DrawWithDepth(promptSlideToDraw, PromptLocation, 1E-22f);
            // Next is drawn red while the last Update found the mouse over it, and black
            // otherwise.
            if (MouseOnNext)
            {
                canvas.DrawText(GameCanvas.font, NextString, NextSize, NextButtonLocation, Color.Red, 0.0f);
            }
            else
            {
                canvas.DrawText(GameCanvas.font, NextString, NextSize, NextButtonLocation, Color.Black, 0.0f);
            }

            // Saved after drawing, so Update for level -1 positions everything with the camera
            // from the previous Draw.
            TempCameraPos = tempCameraPos;
        }
    }
}

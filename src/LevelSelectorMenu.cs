/*
 * Level selection menu that lays out a grid of numbered tiles, two character-choice boxes and a
 * CLOSE label, all relative to a centered menu texture. The constructor probes Levels\level_N.xml
 * from 1 upward and adds a Selection tile for each file it can open, stopping at the first missing
 * one. Update is polled with the mouse state each frame; it refreshes hover flags and returns a
 * level number, -1 or 0, and Draw uses those flags to color outlines. LoadContent must run before
 * the constructor, because the layout reads the sizes of the static textures.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using System.IO;
using WithFarseer.Levels;
using Microsoft.Xna.Framework.Storage;

namespace WithFarseer
{
    public class LevelSelectorMenu
    {
        static Texture2D StartMenuBackground;
        static Texture2D menu;
        public Vector2 Position;
        public static Vector2 Size;
        public List<Selection> LevelSelection;
        public static Texture2D MaleSelection;
        public static Texture2D FemaleSelection;
        public Vector2 MaleSelectionPos;
        public Vector2 FemaleSelectionPos;
        public Vector2 MFSelectionSize;
        public bool MaleSelected;
        bool MouseOnMale;
        bool MouseOnFemale;
        Vector2 ClosePosition;
        Vector2 CloseSize;
        string CloseText = "CLOSE";
        bool OnClose = false;
        Vector2 TitlePos;
        Vector2 TitleSize;
        string TitleText = "November";
        float TitleScale = 2f;
        Vector2 BlankTileSize;
        Vector2 BlankTilePosition1;
        Vector2 BlankTilePosition2;
        Vector2 BlankTilePosition3;
        Vector2 BlankTilePosition4;

        public LevelSelectorMenu(GameCanvas canvas)
        {
            // Centers the menu texture on the canvas; every layout value below is an offset from
            // Position scaled by Size, which is static and so is overwritten by each new menu.
            Position = new Vector2(canvas.Width / 2 - menu.Width / 2, canvas.Height / 2 - menu.Height / 2);
            Size = new Vector2(menu.Width, menu.Height);
            // The title is measured at scale 1 and multiplied by TitleScale, so it is centered at
            // its drawn size, one tenth of the way down.
            TitleSize = new Vector2(GameCanvas.font.MeasureString(TitleText).X, GameCanvas.font.MeasureString(TitleText).Y)*TitleScale;
            TitlePos = new Vector2(Position.X + Size.X/2 - TitleSize.X/2, Position.Y+Size.Y/10);
            // Both choice boxes share one size, 1.5 times the width and twice the height of the
            // male head texture; they sit at two thirds of the menu height, each Size.X/10 from
            // the center line, so a 900-wide menu leaves 180 pixels between them.
            MFSelectionSize = new Vector2(MaleSelection.Width * 3/2 , MaleSelection.Height *2);
            MaleSelectionPos = new Vector2(Position.X + Size.X / 2 - Size.X/10 - MFSelectionSize.X, Position.Y + Size.Y*2/3 );
            FemaleSelectionPos = new Vector2(Position.X + Size.X / 2  + Size.X/10, Position.Y + Size.Y*2/3);
            MaleSelected = true;
            // The CLOSE hit area is its text measured at scale 1, placed 17/20 across and 9/10
            // down.
            ClosePosition = new Vector2(Position.X+Size.X*17/20, Position.Y + Size.Y * 9 / 10);
            CloseSize = new Vector2(GameCanvas.font.MeasureString(CloseText).X, GameCanvas.font.MeasureString(CloseText).Y);

            LevelSelection = new List<Selection>();

            int levelNum = 1;
            Vector2 pos = Position + new Vector2(Size.X/12, Size.Y/4);
            // Tiles are square, Size.X/9 wide, with a Size.X/144 gap: a 720-wide menu gives
            // 80-pixel tiles and an 85-pixel step. The first slot of the row is a blank tile, so
            // level 1 starts one step to the right.
            Vector2 size = new Vector2(Size.X / 9, Size.X / 9);
            BlankTileSize = size;
            BlankTilePosition1 = pos;
            pos.X += size.X + (Size.X / 144);
            // Loops until opening a level file throws FileNotFoundException; any other exception
            // escapes the constructor.
            do
            {
                string filename = "Levels\\level_" + levelNum + ".xml";
                try
                {
                    // Before level 6, the current slot becomes the second blank and a new row
                    // starts with the third blank, so the rows read blank, 1–5, blank and blank,
                    // 6–10, blank. These positions are set before the file is opened, so they
                    // exist even when level 6 is missing; blank slots the loop never reaches keep
                    // Vector2.Zero.
                    if (levelNum == 6)
                    {
                        BlankTilePosition2 = pos;
                        pos = new Vector2(Position.X + Size.X / 12, pos.Y + size.Y + (Size.X / 144));
                        BlankTilePosition3 = pos;
                        pos.X += size.X + (Size.X / 144);
                    }
                    // Opening and disposing the stream only tests that the file exists; the level
                    // is not read here.
                    TitleContainer.OpenStream(filename).Dispose();
                    LevelSelection.Add(new Selection(levelNum, pos,size));
                    levelNum++;
                    pos.X += size.X + (Size.X / 144);
                    if (levelNum == 11)
                    {
                        BlankTilePosition4 = pos;
                    }
                }
                catch (FileNotFoundException)
                {
                    break;
                }

                
            } while (true);


        }

        public static void LoadContent(ContentManager content)
        {
            menu = content.Load<Texture2D>("images\\level_selector_menu");
            MaleSelection = content.Load<Texture2D>("images\\alan_head");
            FemaleSelection = content.Load<Texture2D>("images\\annie_head");
            StartMenuBackground = content.Load<Texture2D>("images\\startscreen");
        }

        /// <summary>
        /// Every tile is checked without an early exit, so each one refreshes its hover flag; if
        /// more than one reports a hit the last wins, and a CLOSE press overrides any level because
        /// it is tested last. Pressed is the held button state, so the same value comes back on
        /// every frame the button stays down.
        /// </summary>
        public int Update(MouseState mouseState)
        {
            //Not zero is the same as changing the level
            int didclose = 0;
            foreach (Selection sel in LevelSelection)
            {
                int hit = sel.Update(mouseState);
                if(hit != 0)
                {
                    didclose  = hit;
                }
            }

            // Edges use strict comparisons, so the pointer exactly on a border counts as outside.
            // A press only ever sets the choice; moving away leaves MaleSelected as it is.
            if(mouseState.X > MaleSelectionPos.X && mouseState.X < MaleSelectionPos.X+MFSelectionSize.X && mouseState.Y > MaleSelectionPos.Y && mouseState.Y < MaleSelectionPos.Y+MFSelectionSize.Y)
            {
                MouseOnMale = true;
                if (mouseState.LeftButton == ButtonState.Pressed)
                {
                    MaleSelected = true;
                }
            }
            else
            {
                MouseOnMale = false;
            }
            if (mouseState.X > FemaleSelectionPos.X && mouseState.X < FemaleSelectionPos.X + MFSelectionSize.X && mouseState.Y > FemaleSelectionPos.Y && mouseState.Y < FemaleSelectionPos.Y + MFSelectionSize.Y)
            {
                MouseOnFemale = true;
                if (mouseState.LeftButton == ButtonState.Pressed)
                {
                    MaleSelected = false;
                }
            }
            else
            {
                
                MouseOnFemale = false;
            }

            OnClose = false;
            if (mouseState.X > ClosePosition.X && mouseState.X < ClosePosition.X + CloseSize.X && mouseState.Y > ClosePosition.Y && mouseState.Y < ClosePosition.Y + CloseSize.Y)
            {
                OnClose = true;
                if (mouseState.LeftButton == ButtonState.Pressed)
                {
                    didclose = -1;
                }
            }

            return didclose;
        }
        
        public void Draw(GameCanvas canvas, GameTime gameTime)
        {
            // Depths passed: background 1, menu 0.9, outlines 0.1, heads and text 0, and blank
            // tile outlines just above 0.
            canvas.DrawWithDepth(menu,Position,0.9f);

            canvas.DrawWithDepth(StartMenuBackground, Vector2.Zero, 1f);

            canvas.DrawText(GameCanvas.font, TitleText, TitleScale, TitlePos, Color.Black, 0f);
            foreach (Selection sel in LevelSelection)
            {
                sel.Draw(canvas, gameTime);
            }

            // Both boxes read MaleSelected, so exactly one is red; the other is gray while hovered
            // and white otherwise.
            if(MaleSelected)
            {
                canvas.DrawRectangleLikeAMan(MaleSelectionPos,(int)MFSelectionSize.X , (int)MFSelectionSize.Y, Color.Red,0.1f);
            }
            else if (MouseOnMale)
            {
                canvas.DrawRectangleLikeAMan(MaleSelectionPos, (int)MFSelectionSize.X, (int)MFSelectionSize.Y, Color.Gray, 0.1f);
            }
            else
            {
                canvas.DrawRectangleLikeAMan(MaleSelectionPos, (int)MFSelectionSize.X, (int)MFSelectionSize.Y, Color.White, 0.1f);
            }
            canvas.DrawWithDepth(MaleSelection,MaleSelectionPos + new Vector2(MaleSelection.Width/4,MaleSelection.Height/2),0f);

            if (!MaleSelected)
            {
                canvas.DrawRectangleLikeAMan(FemaleSelectionPos, (int)MFSelectionSize.X, (int)MFSelectionSize.Y, Color.Red, 0.1f);
            }
            else if (MouseOnFemale)
            {
                canvas.DrawRectangleLikeAMan(FemaleSelectionPos, (int)MFSelectionSize.X, (int)MFSelectionSize.Y, Color.Gray, 0.1f);
            }
            else
            {
                canvas.DrawRectangleLikeAMan(FemaleSelectionPos, (int)MFSelectionSize.X, (int)MFSelectionSize.Y, Color.White, 0.1f);
            }
            canvas.DrawWithDepth(FemaleSelection, FemaleSelectionPos + new Vector2(MaleSelection.Width / 4, MaleSelection.Height / 3), 0f);

            if (OnClose)
            {
                canvas.DrawText(GameCanvas.font, CloseText, 1f, ClosePosition, Color.Red, 0f);
            }
            else
            {
                canvas.DrawText(GameCanvas.font, CloseText, 1f, ClosePosition, Color.Black, 0f);
            }


            //BLANK TILES
            canvas.DrawText(GameCanvas.font, "Sun", 1f, BlankTilePosition1, Color.Black, 0f);
            canvas.DrawText(GameCanvas.font, "Sat", 1f, BlankTilePosition2, Color.Black, 0f);
            canvas.DrawText(GameCanvas.font, "Sun", 1f, BlankTilePosition3, Color.Black, 0f);
            canvas.DrawText(GameCanvas.font, "Sat", 1f, BlankTilePosition4, Color.Black, 0f);
            // Blank tiles are labelled and outlined but have no hit test in Update.
            canvas.DrawRectangleLikeAMan(BlankTilePosition1, (int)BlankTileSize.X, (int)BlankTileSize.Y, Color.White, 0.00000000001f);
            canvas.DrawRectangleLikeAMan(BlankTilePosition2, (int)BlankTileSize.X, (int)BlankTileSize.Y, Color.White, 0.00000000001f);
            canvas.DrawRectangleLikeAMan(BlankTilePosition3, (int)BlankTileSize.X, (int)BlankTileSize.Y, Color.White, 0.00000000001f);
            canvas.DrawRectangleLikeAMan(BlankTilePosition4, (int)BlankTileSize.X, (int)BlankTileSize.Y, Color.White, 0.00000000001f);

        }

        /// <summary>
        /// One level tile with its own rectangle and hover flag, which Update sets and Draw reads.
        /// </summary>
        public class Selection
        {
            int LevelNumber;
            Vector2 Position;
            Vector2 Size;
            bool MouseIsHere;

            public Selection(int number, Vector2 position, Vector2 size)
            {
                LevelNumber = number;
                Position = position;
                Size = size;
            }

            /// <summary>
            /// Returns LevelNumber while the button is held over the tile, else 0; 0 can stand for
            /// no hit because level numbers start at 1.
            /// </summary>
            public int Update(MouseState mouseState)
            {
                int returnNum = 0;
                if (mouseState.X > Position.X && mouseState.X < Position.X + Size.X && mouseState.Y > Position.Y && mouseState.Y < Position.Y + Size.Y)
                {
                    MouseIsHere = true;
                    if (mouseState.LeftButton == ButtonState.Pressed)
                    {
                        returnNum = LevelNumber;
                    }
                }
                else
                {
                    MouseIsHere = false;
                }

                return returnNum;
            }


            public void Draw(GameCanvas canvas, GameTime gameTime)
            {
                if (MouseIsHere)
                {
                    canvas.DrawRectangleLikeAMan(Position, (int)Size.X, (int)Size.Y, Color.Red, 0.1f);
                }
                else
                {
                    canvas.DrawRectangleLikeAMan(Position, (int)Size.X, (int)Size.Y, Color.White, 0.1f);
                }
                // Level 10 shows wrapped red text in place of its number.
                if (LevelNumber == 10)
                {
                    canvas.DrawText(GameCanvas.font, ResizeString(Size, "Black Friday", 1f, GameCanvas.font), 1f, Position, Color.Red, 0f);
                }
                else
                {
                    canvas.DrawText(GameCanvas.font, LevelNumber + "", 1f, Position, Color.Black, 0f);
                }
            }

            /// <summary>
            /// Wraps input to bounds.X by recursion: start is where the first line ends and add is
            /// the offset of the next space after start, and each pass grows the line by one word
            /// while the text before that space fits. The first pass sets start to 1, so the first
            /// character always stays on the first line. If no space remains and the whole input
            /// fits, it is returned as is; otherwise the first line is joined by a space, a newline
            /// and a space to the wrapped rest. Example: for "Black Friday" where only "Black"
            /// fits, the result is "Black " then the newline, then "Friday".
            /// </summary>
            public string ResizeString(Vector2 bounds, string input, float scale, SpriteFont font)
            {
                try {    
                    if (input.Length < 1) { return ""; }
                    int start = 0;
                    int add = 0;
                    while (font.MeasureString(input.Substring(0, start + add)).X * scale < bounds.X)
                    {
                        if (add == -1)
                        {
                            break;
                        }
                        start += add + 1;
                        add = input.Substring(start).IndexOf(' ');
                    }
                    if (add == -1 && font.MeasureString(input).X * scale < bounds.X)
                    {
                        return input;
                    }
                    return input.Substring(0, start) + " \n " + ResizeString(bounds, input.Substring(start), scale, font); 
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

    }
}

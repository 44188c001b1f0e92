using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using WithFarseer;
using Xunit;

namespace WithFarseer.Tests
{
    // Runs the real GameEngine under Xvfb: frames are its own Update and Draw, the mouse is the X pointer (moved by
    // xdotool), and held keys go into MonoGame's keyboard state.
    public sealed class GameDriver : IDisposable
    {
        /// <summary>
        /// Reaches private and static members of the engine and of MonoGame.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// 166667 ticks is 16.6667 ms, a 60th of a second, so 60 frames make one second of game
        /// time.
        /// </summary>
        private static readonly TimeSpan Frame = TimeSpan.FromTicks(166667);
        private TimeSpan total;

        public readonly GameEngine Engine;

        public GameDriver()
        {
            // Content and level files are found relative to the working directory.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Engine = new GameEngine();
            // A first frame runs initialization and content loading before the window is shown.
            Engine.RunOneFrame();
            // Shows the window, as the game's own run loop does before its first frame.
            Delegate show = (Delegate)typeof(Game).Assembly.GetType("Sdl+Window").GetField("Show", Any).GetValue(null);
            show.DynamicInvoke(Engine.Window.Handle);
        }

        public void Dispose()
        {
            Engine.Dispose();
        }

        public T Get<T>(string field, object from = null)
        {
            from = from ?? Engine;
            return (T)Field(from, field).GetValue(from);
        }

        public void Set(string field, object value, object on = null)
        {
            on = on ?? Engine;
            Field(on, field).SetValue(on, value);
        }

        /// <summary>
        /// Searches up the base types; a name none of them declares ends in a
        /// NullReferenceException once BaseType is null.
        /// </summary>
        private static FieldInfo Field(object o, string name)
        {
            for (Type type = o.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any);
                if (field != null)
                {
                    return field;
                }
            }
        }

        /// <summary>
        /// Game states compare by their enum names.
        /// </summary>
        public string State { get { return Get<object>("currentGameState").ToString(); } }
        public Level Level { get { return Get<Level>("level"); } }
        public GameCanvas Canvas { get { return Get<GameCanvas>("canvas"); } }

        /// <summary>
        /// Game time advances exactly one Frame per pass, whatever the wall clock does, and Update
        /// always runs before Draw.
        /// </summary>
        public void Frames(int count)
        {
            object platform = Field(Engine, "Platform").GetValue(Engine);
            for (int i = 0; i < count; i++)
            {
                // The window's events (the pointer entering it among them) as the game's own run loop takes them.
                platform.GetType().GetMethod("SdlRunLoop", Any).Invoke(platform, null);
                // The clock keeps running across tests, as one driver serves the whole collection.
                total += Frame;
                GameTime time = new GameTime(total, Frame);
                typeof(GameEngine).GetMethod("Update", Any).Invoke(Engine, new object[] { time });
                typeof(GameEngine).GetMethod("Draw", Any).Invoke(Engine, new object[] { time });
            }
        }

        public void Point(float x, float y)
        {
            Rectangle window = Engine.Window.ClientBounds;
            // ClientBounds gives the window's screen position, so x and y are in window pixels.
            Xdotool("mousemove " + (window.X + (int)x) + " " + (window.Y + (int)y));
            // One frame lets the game see the pointer before any press.
            Frames(1);
        }

        /// <summary>
        /// Press and release fall in separate frames so menus that wait for a fresh press see one.
        /// </summary>
        public void Click(float x, float y)
        {
            Point(x, y);
            Xdotool("mousedown 1");
            Frames(1);
            Xdotool("mouseup 1");
            Frames(1);
        }

        public void Hold(int frames, params Keys[] held)
        {
            // MonoGame's keyboard state reads this static list.
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", Any).GetValue(null);
            keys.AddRange(held);
            try
            {
                Frames(frames);
            }
            finally
            {
                // Removes the keys even when a frame throws, so none stays held into the next
                // test; a key already held before is removed too.
                keys.RemoveAll(k => Array.IndexOf(held, k) >= 0);
            }
        }

        private static void Xdotool(string arguments)
        {
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
            {
                // Waiting keeps the pointer move ahead of the next frame.
                p.WaitForExit();
            }
        }

        // Clicks the middle of NEXT on the tutorial slide where it is drawn: through the camera clamped to the level's
        // bounds, as Level.Draw draws.
        public void ClickNext()
        {
            // A frame first so NextButtonLocation is current.
            Frames(1);
            // NEXT is drawn at twice its measured size, so adding the size once lands on its
            // middle.
            Vector2 next = TutorialMenu.NextButtonLocation + GameCanvas.font.MeasureString("NEXT");
            // The camera's upper bound is the level's maximum less one screen.
            Vector2 camera = Vector2.Clamp(Canvas.cameraPosition, Level.minimumVector, Level.maximumVector - new Vector2(Canvas.Width, Canvas.Height));
            Click(next.X - camera.X, next.Y - camera.Y);
        }

        // From the start screen: the level selector, a head (Alan or Annie), the level's tile, its tutorial slides.
        public Level StartLevel(int number, bool alan = true)
        {
            BackToStart();
            Click(90, 300);
            LevelSelectorMenu menu = Engine.LevelMenu;
            Vector2 head = alan ? menu.MaleSelectionPos : menu.FemaleSelectionPos;
            Click(head.X + 10, head.Y + 10);
            // Level numbers start at 1.
            Vector2 tile = Get<Vector2>("Position", menu.LevelSelection[number - 1]);
            Click(tile.X + 10, tile.Y + 10);
            // At most five slides; level 1 has four.
            for (int i = 0; i < 5 && State == "Tutorial"; i++)
            {
                ClickNext();
            }
            Assert.Equal("Playing", State);
            return Level;
        }

        // Skips the intro's wait (crowd, LEVEL n, READY, SET, SHOP) to the moment play starts.
        public void SkipIntro()
        {
            // Only raises begin, so an intro already further on is not wound back.
            if (Get<int>("begin") < 650)
            {
                Set("begin", 650);
            }
            Frames(1);
            Level.player.Position = Level.entrance.Position + new Vector2(180, -150);
        }

        public void BackToStart()
        {
            // Each pass takes one step back from the screen shown; ten passes cover any path to
            // the start screen.
            for (int i = 0; i < 10 && State != "StartMenu"; i++)
            {
                switch (State)
                {
                    case "Playing": SkipIntro(); Hold(1, Keys.Escape); break;
                    case "PauseMenu": Click(620, 430); break;
                    case "Tutorial": ClickNext(); break;
                    case "Options":
                    case "Credits": Click(300, 140); break;
                    case "LevelSelector": Click(Engine.LevelMenu.Position.X + 780, Engine.LevelMenu.Position.Y + 520); break;
                    default: Click(400, 380); Click(600, 435); break;
                }
            }
            Assert.Equal("StartMenu", State);
        }
    }

    /// <summary>
    /// Every test in the "game" collection shares one GameDriver, so they run one after another on
    /// a single engine.
    /// </summary>
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameDriver>
    {
    }
}

using System;
using System.IO;

namespace WithFarseer
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the game. The game reads its content folders and high score file
        /// relative to the working folder, so the program's own folder is made the working folder.
        /// </summary>
        static void Main(string[] args)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            using (GameEngine game = new GameEngine())
            {
                game.Run();
            }
        }
    }
}

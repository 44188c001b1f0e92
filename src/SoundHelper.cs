namespace WithFarseer
{
    static class SoundHelper
    {
        /// <summary>
        /// Checks if any sound effects need to be played based on which flags have been set this level update.
        /// </summary>
        /// <param name="level">The level containing the player and its flags</param>
        /// <param name="soundFriend">The AudioManager used to play sounds</param>
        public static void checkFX(Level level, AudioManager soundFriend)
        {
            // Flags are checked independently, so one update can play several sounds.
            if (level.player.pushedThisUpdate) soundFriend.PlayPunch();
            if (level.player.stolenFromThisUpdate) soundFriend.PlayWoosh();
            if (level.player.playRegisterThisUpdate) soundFriend.PlayCoffeeReg();
            // Unlike the others, this flag lives on the level, not the player.
            if (level.announce) soundFriend.PlayDing();
        }
    }
}

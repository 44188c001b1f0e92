/*
 * Loads eight sound effects and four music tracks once from the content manager, then plays them
 * when asked, but only while soundon is true. Each music track is a single instance, and the music
 * field holds the one now playing. A request for that same track does nothing, and a request for
 * another track stops the current one first. Effects are played straight from their SoundEffect,
 * so several can sound at once.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace WithFarseer
{
    /// <summary>
    /// Plays the game's music and sound effects. The music is asked for every frame: a track starts once
    /// and loops until another track or CutMusic replaces it.
    /// </summary>
    public class AudioManager
    {
        /// <summary>
        /// Only blocks new sounds from starting: setting it false does not stop a track already
        /// playing, which takes a call to CutMusic.
        /// </summary>
        public bool soundon = true;

        private SoundEffect click, register, coffeeReg, punch, woosh, ding, lowBeep, highBeep;
        private SoundEffectInstance menu, bossa, sad, happy;
        private SoundEffectInstance music; // the track playing now, if any

        public AudioManager(ContentManager content)
        {
            click = content.Load<SoundEffect>("sounds\\click");
            register = content.Load<SoundEffect>("sounds\\register");
            coffeeReg = content.Load<SoundEffect>("sounds\\coffeereg");
            punch = content.Load<SoundEffect>("sounds\\punch");
            woosh = content.Load<SoundEffect>("sounds\\woosh");
            ding = content.Load<SoundEffect>("sounds\\ding");
            lowBeep = content.Load<SoundEffect>("sounds\\lowbeep");
            highBeep = content.Load<SoundEffect>("sounds\\highbeep");

            // Each track is one instance made here, so PlayMusic can compare a track by reference
            // and replay the same instance.
            menu = content.Load<SoundEffect>("sounds\\menu").CreateInstance();
            bossa = content.Load<SoundEffect>("sounds\\bossa").CreateInstance();
            sad = content.Load<SoundEffect>("sounds\\sad").CreateInstance();
            happy = content.Load<SoundEffect>("sounds\\happy").CreateInstance();
        }

        public void PlayMenu() { PlayMusic(menu); }
        public void PlayBossa() { PlayMusic(bossa); }
        public void PlaySad() { PlayMusic(sad); }
        public void PlayHappy() { PlayMusic(happy); }

        public void CutMusic()
        {
            if (music != null)
            {
                music.Stop();
                music = null;
            }
        }

        private void PlayMusic(SoundEffectInstance track)
        {
            // A request for the track already playing returns without restarting it, so callers
            // may ask for it every frame; while sound is off, music keeps whatever it held.
            if (!soundon || music == track)
            {
                return;
            }
            // Stops the previous track before the new one starts, so two tracks never overlap.
            CutMusic();
            track.IsLooped = true;
            track.Play();
            music = track;
        }

        public void PlayClick() { PlayEffect(click); }
        public void PlayRegister() { PlayEffect(register); }
        public void PlayCoffeeReg() { PlayEffect(coffeeReg); }
        public void PlayPunch() { PlayEffect(punch); }
        public void PlayWoosh() { PlayEffect(woosh); }
        public void PlayDing() { PlayEffect(ding); }
        public void PlayLowBeep() { PlayEffect(lowBeep); }
        public void PlayHighBeep() { PlayEffect(highBeep); }

        /// <summary>
        /// Plays a new copy of the effect each call, unless sound is off.
        /// </summary>
        private void PlayEffect(SoundEffect effect)
        {
            if (soundon)
            {
                effect.Play();
            }
        }
    }
}

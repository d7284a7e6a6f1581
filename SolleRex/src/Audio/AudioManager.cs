/*
 * Wraps an XNA audio engine with one wave bank and one sound bank, plays one-shot cues, and tracks
 * at most one music cue. Update must run each frame as a game component so the engine can advance
 * its playing cues. PlayMusic stops and disposes any earlier music cue before starting the next,
 * so only the latest one is held. Disposal releases the music cue, then the banks, then the engine
 * they were built on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace SolleRex.Audio
{
    public class AudioManager : GameComponent
    {
        private AudioEngine engine;
        private SoundBank sounds;
        private WaveBank waves;
        private Cue musicCue;

        public AudioManager(Game game, string settingsFile, string waveBankFile, string soundBankFile)
            : base(game)
        {
            // The engine is created first because both banks are constructed against it.
            engine = new AudioEngine(settingsFile);
            waves = new WaveBank(engine, waveBankFile);
            sounds = new SoundBank(engine, soundBankFile);
        }

        public Cue GetCue(string cueName)
        {
            return sounds.GetCue(cueName);
        }

        public void PlayCue(string cueName)
        {
            sounds.PlayCue(cueName);
        }

        /// <summary>
        /// Starting music while other music plays replaces it: the old cue is stopped as authored
        /// and disposed before the new cue is fetched.
        /// </summary>
        public void PlayMusic(string cueName)
        {
            StopMusic();
            musicCue = GetCue(cueName);
            musicCue.Play();
        }

        public void StopMusic()
        {
            // With no music playing this does nothing, so it can be called repeatedly.
            if (musicCue != null)
            {
                musicCue.Stop(AudioStopOptions.AsAuthored);
                musicCue.Dispose();
                musicCue = null;
            }
        }

        public override void Update(GameTime gameTime)
        {
            engine.Update();
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Releases the sound bank and wave bank before the engine they depend on, nulling
                // each one it disposes.
                if (disposing)
                {
                    StopMusic();

                    if (sounds != null)
                    {
                        if (!sounds.IsDisposed)
                        {
                            sounds.Dispose();
                            sounds = null;
                        }
                    }

                    if (waves != null)
                    {
                        if (!waves.IsDisposed)
                        {
                            waves.Dispose();
                            waves = null;
                        }
                    }

                    if (engine != null)
                    {
                        if (!engine.IsDisposed)
                        {
                            engine.Dispose();
                            engine = null;
                        }
                    }
                }
            }
            finally
            {
                // Running in finally keeps the base component's teardown going even if releasing
                // audio throws.
                base.Dispose(disposing);
            }
        }
    }
}

/*
 * Wraps one SoundEffectInstance, together with its SoundEffect, for play, pause, resume and stop.
 * Update is called each frame: a looping sound is restarted whenever it is found stopped, and
 * otherwise a stopped sound raises the end event. Stop also removes the sound from its Parent
 * SoundManager, so Parent must be set before Stop is used.
 */
using SolnoRio.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace SolnoRio.Sound
{
    public class Sound
    {
        public delegate void OnSoundEnd(Sound sender);

        private SoundEffect soundEffect;
        private SoundEffectInstance soundInstance;
        private OnSoundEnd soundEndCallback;

        public event OnSoundEnd OnSoundEndEvent
        {
            add { soundEndCallback += value; }
            remove { soundEndCallback -= value; }
        }

        public SoundManager Parent { get; set; }
        /// <summary>
        /// Internal, so the instance and effect are handed over by code in this assembly; IsLoop
        /// starts false.
        /// </summary>
        internal Sound(SoundEffectInstance instance, SoundEffect effect)
        {
            soundEffect = effect;
            soundInstance = instance;
            IsLoop = false;
        }

        public Microsoft.Xna.Framework.Audio.SoundState GetState()
        {
            return soundInstance.State;
        }

        public void Play()
        {
            soundInstance.Play();
        }

        public void Pause()
        {
            soundInstance.Pause();
        }

        public void Stop()
        {
            soundInstance.Stop();
            // Parent must not be null here, or Stop throws after the instance has already stopped.
            Parent.Remove(this);
        }

        public void Resume()
        {
            soundInstance.Resume();
        }

        public bool IsLoop { get; set; }

        public void Update(GameTime gameTime)
        {
            // A looping sound never reaches the end callback, because a stopped state restarts
            // playback instead.
            if (IsLoop)
            {
                if (soundInstance.State == SoundState.Stopped)
                {
                    soundInstance.Play();
                }
            }
            else if (soundInstance.State == SoundState.Stopped)
            {
                // Raised once: SoundManager drops a stopped non-looping sound after this update.
                if (soundEndCallback != null)
                    soundEndCallback(this);
            }
        }
    }
}

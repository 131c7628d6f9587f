/*
 * Plays one clip on a pooled AudioSource and hands itself back to its owner when done. Each play
 * overload records start and end times in unscaled time, sets clip and volume, starts playback and
 * schedules finish 0.1 seconds after the duration through ASync.WithDelay. FixedUpdate reads those
 * times every physics step to ramp the volume of faded sounds. finish stops and clears the source,
 * then calls release, so release must be set before play; reset clears loop and fade state so the
 * next play starts plain.
 */
using System;
using com.beltelor.LORVARELLib.Concurrent;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    [UsedImplicitly]
    public class AudioBinding : MonoBehaviour
    {
        public AudioSource audioSource;

        /// <summary>
        /// Exponent applied to the clamped linear fade level in FixedUpdate; a level of 0.5 becomes
        /// about 0.32, so the curve stays quiet longer than a straight ramp.
        /// </summary>
        private const float setExponent = 1.660964f;
        private const float getExponent = 1 / setExponent;
        
        private float fadeInDuration;
        private float fadeOutDuration;
        
        /// <summary>
        /// Unscaled-time bounds of the current playback, read by the fade-in and fade-out ramps.
        /// </summary>
        private float endTime;
        private float startTime;
        /// <summary>
        /// Volume requested by the current sound; the fade never writes a value at or above it.
        /// </summary>
        private float maxVolume;
        /// <summary>
        /// Assigned by the owner and called from finish with this binding to give it back.
        /// </summary>
        public Action<AudioBinding> release;

        [UsedImplicitly]
        void Awake()
        {
            // Keeps the binding alive across scene loads, so pooled instances and their pending
            // finish callbacks outlive the scene that borrowed them.
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Plays the whole clip once; its length sets the end time and the finish delay.
        /// </summary>
        public void play(Audio audio)
        {
            var duration = audio.clip.length;
            startTime = Time.unscaledTime;
            endTime = Time.unscaledTime + duration;
            audioSource.volume = maxVolume = audio.volume;
            audioSource.clip = audio.clip;
            audioSource.Play();

            // The extra 0.1 s lets the clip end before finish stops and clears it.
            ASync.WithDelay(duration + 0.1f, finish);
        }

        /// <summary>
        /// Plays for the given duration, which need not match the clip length; with
        /// startAtRandomAndLoop the clip starts at a random offset and loops to fill the time.
        /// </summary>
        public void play(AudioWithFade audio, float duration)
        {
            fadeInDuration = audio.fadeInDuration;
            fadeOutDuration = audio.fadeOutDuration;
            startTime = Time.unscaledTime;
            endTime = Time.unscaledTime + duration;
            audioSource.volume = maxVolume = audio.volume;
            audioSource.clip = audio.clip;
            if (audio.startAtRandomAndLoop)
            {
                // Random.value lies in [0,1], so the offset stays within the clip.
                audioSource.time = UnityEngine.Random.value * audio.clip.length;
                audioSource.loop = true;
            }
            // Runs the fade once before Play, so with a fade-in the first audible frame starts at
            // volume 0 rather than at maxVolume.
            FixedUpdate();
            audioSource.Play();
            ASync.WithDelay(duration + 0.1f, finish);
        }

        [UsedImplicitly]
        void FixedUpdate()
        { 
            // Fade level is the smaller of the fade-in and fade-out ramps, curved, then scaled by
            // maxVolume.
            if (fadeOutDuration != 0 || fadeInDuration != 0)
            {
              float volume = 1;
              if (fadeOutDuration != 0)
              {
                // Falls toward 0 as the end nears; e.g. 1 s left with a 2 s fade-out gives 0.5.
                volume = Mathf.Min(volume, (endTime - Time.unscaledTime) / fadeOutDuration);
              }
                if (fadeInDuration != 0)
                {
                    volume = Mathf.Min(volume, (Time.unscaledTime - startTime) / fadeInDuration);
                }
                // Clamp01 keeps the base in [0,1] before the power, so a negative ramp past the
                // end gives 0 instead of NaN.
                volume = Mathf.Pow(Mathf.Clamp01(volume), setExponent) * maxVolume;
                // Only values strictly below maxVolume are written, so at full level the source
                // keeps the volume set in play.
                if (volume < maxVolume) {
                    audioSource.volume = volume;
                }
            }
        }

        private void finish()
        {
            audioSource.clip = null;
            audioSource.Stop();
            release(this);
        }

        public void reset()
        {
            // Loop is set only by the fading overload, so it is cleared here for the next
            // borrower.
            audioSource.loop = false;
            fadeInDuration = fadeOutDuration = 0;
        }
    }
}

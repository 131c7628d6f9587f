/*
 * Static front for playing sounds through a pool of AudioBinding copies. init stores one
 * AudioPlayer as the shared instance and the static play methods forward to it, so init must run
 * before any play call. The pool clones a template binding on demand, wires each clone's release
 * back to the pool and passes reset as the pool's reset action.
 */
using com.beltelor.LORVARELLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    [UsedImplicitly]
    public class AudioPlayer
    {
        private static AudioPlayer instance;

        public static void init(AudioPlayer player)
        {
            instance = player;
        }

        public static void play(Audio audio)
        {
            instance.playAudio(audio);
        }

        public static void play(AudioWithFade audio, float duration)
        {
            instance.playAudio(audio, duration);
        }

        private Smooth.Pools.Pool<AudioBinding> pool;

        public AudioPlayer(AudioBinding binding)
        {
            // pool is read inside the lambda only when a binding is created, after the field has
            // been assigned.
            pool = new Smooth.Pools.Pool<AudioBinding>(() =>
                UnityEngine.Object.Instantiate(binding).tap(a => a.release = pool.Release),
                a => a.reset()
            );
        }

        public void playAudio(Audio audio)
        {
            // Only this overload checks the sound setting; the fading overload below plays
            // regardless of it.
            if (!Settings.soundsEnabled.value) return;
            // A missing clip borrows nothing, so no binding sits idle waiting for finish.
            if(audio.clip != null)
                pool.Borrow().play(audio);
        }
        public void playAudio(AudioWithFade audio, float duration)
        {
            if(audio.clip != null)
                pool.Borrow().play(audio, duration);
        }
    }
}

/*
 * Plays three feedback beeps through one lazily created SoundPool. The first static PlaySound call
 * builds the shared instance, which starts loading every sound resource. A request for a sound
 * still loading is flagged and played from the LoadComplete handler. Release disposes the pool and
 * clears the instance, so the next call rebuilds it. soundLock serialises access to the sound list
 * between requests and load callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Media;
using elsaRa.Mobile.AppBusinessServices.Constants;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal class SoundPlayer : IDisposable
    {
        /// <summary>
        /// Pairs a sound type with its raw resource and the sample id the pool returned; Loaded and
        /// PlayOnLoad track the asynchronous load.
        /// </summary>
        private class Sound
        {
            public Sound(SoundType type, int resourceId)
            {
                Type = type;
                ResourceId = resourceId;
            }

            public int PoolId { get; set; }
            public SoundType Type { get; set; }
            public int ResourceId { get; set; }
            public bool Loaded { get; set; }
            public bool PlayOnLoad { get; set; }
        }

        /// <summary>
        /// The shared instance, created on first use and cleared by Release.
        /// </summary>
        private static SoundPlayer instance;
        private SoundPool soundPool;
        private readonly List<Sound> sounds = new List<Sound>();
        private readonly object soundLock = new object();

        private SoundPlayer(Activity activity)
        {
            sounds.Add(new Sound(SoundType.BeepNegative, Resource.Raw.error));
            sounds.Add(new Sound(SoundType.BeepPositive, Resource.Raw.success));
            sounds.Add(new Sound(SoundType.BeepTransactionError, Resource.Raw.warning));

            // At most one stream plays at a time, so a new beep can cut off one still playing.
            soundPool = new SoundPool(1, Stream.Music, 0);
            // The handler is attached before loading starts, so no completion is missed.
            soundPool.LoadComplete += this.soundPool_LoadComplete;

            foreach (var sound in sounds)
            {
                // Load returns the sample id at once while decoding goes on in the background;
                // soundPool_LoadComplete matches the id back to this entry.
                sound.PoolId = soundPool.Load(activity, sound.ResourceId, 1);
            }
        }

        public static void PlaySound(Activity activity, SoundType sound)
        {
            // Any exception, including one from building the pool, is swallowed so that a sound
            // failure does not reach the caller.
            try
            {
                // None plays nothing and does not create the pool.
                if (sound == SoundType.None)
                    return;

                if (instance == null)
                    instance = new SoundPlayer(activity);

                instance.PlaySound(sound);
            }
            catch { }
        }

        public static void Release()
        {
            if (instance != null)
            {
                instance.Dispose();
                instance = null;
            }
        }

        public void PlaySound(SoundType type)
        {
            lock (soundLock)
            {
                // A type with no entry is ignored.
                var sound = sounds.Where(x => x.Type == type).FirstOrDefault();
                if (sound != null)
                {
                    // Before the load completes the request is only flagged, so several early
                    // requests still play once.
                    if (sound.Loaded && soundPool != null)
                    {
                        // Full volume on both channels, priority 0, no loop, normal rate.
                        soundPool.Play(sound.PoolId, 1f, 1f, 0, 0, 1f);
                    }
                    else
                    {
                        sound.PlayOnLoad = true;
                    }
                }
            }
        }

        public void Dispose()
        {
            soundPool.Release();
            // After this, play requests on this instance only set PlayOnLoad.
            soundPool = null;
        }

        void soundPool_LoadComplete(object sender, SoundPool.LoadCompleteEventArgs e)
        {
            lock (soundLock)
            {
                // Matches the completed sample by pool id.
                var sound = sounds.Where(x => x.PoolId == e.SampleId).FirstOrDefault();
                if (sound != null)
                {
                    sound.Loaded = true;

                    if (sound.PlayOnLoad)
                    {
                        sound.PlayOnLoad = false;
                        // Re-entering PlaySound under the same lock works because C# locks are
                        // reentrant on one thread; with Loaded now set, the sound plays at once.
                        PlaySound(sound.Type);
                    }
                }
            }
        }
    }
}

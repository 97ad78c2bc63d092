/*
 * Plays background music through AudioSource components found on the game root and fades it in or
 * out. The constructor reads the default audio config, uses the first source for music and copies
 * the rest into a sound-effect array, then builds a fader bound to the music source. Init and both
 * PlayBGM overloads route to one method that copies a template source's settings onto the music
 * source and restarts the fader. The static AudioSetting flag gates all playback.
 */
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.Common.Coroutines;

using UnityEngine;

namespace Cyvezo.InfiniteRunner.Implements
{
    public class AudioManager : IAudioManager
    {
        public AudioManager(IGame game)
        {
            mDefaultConfig = game.DAO.GetDefaultAudioConfig();

            GameObject root = game.Root;

            AudioSource[] AudioSources = root.GetComponents<AudioSource>();

            // Slot 0 is reserved for music, so at least minAudioSourceCount + 1 sources are
            // required. With minAudioSourceCount = 3, four are needed. On failure the constructor
            // returns early and leaves mBgAudio and mBGMFader null, so no music is played.
            if (AudioSources == null || AudioSources.Length == 0 || AudioSources.Length < mDefaultConfig.minAudioSourceCount + 1)
            {
                Debug.LogWarning("AudioManager需要 " + (mDefaultConfig.minAudioSourceCount + 1) + " 个AudioSouce预设在节点 "
                    + root.name + " 上，但" + (AudioSources != null && AudioSources.Length != 0 ? "现在只有" + AudioSources.Length + "个" : "现在一个都没"));

                return;
            }

            mBgAudio = AudioSources[0];

            // With five sources found, this array holds the four after slot 0.
            mSoundAudios = new AudioSource[AudioSources.Length - 1];

            for (int i = 1; i < AudioSources.Length; i++)
            {
                mSoundAudios[i - 1] = AudioSources[i];
            }


            mBGMFader = new SoundFader()
            {
                Duration = mDefaultConfig.fadeBgmDuration,
                Sound = mBgAudio
            };
        }

        /// <summary>
        /// Static, so one switch applies to every instance; while false, PlayBGM does nothing.
        /// </summary>
        public static bool AudioSetting = true;
        AudioSource mBgAudio;
        AudioSource[] mSoundAudios;

        int mNextIndex = 0;

        DefaultAudioConfig mDefaultConfig;

        SoundFader mBGMFader;

        public void Init()
        {
            PlayBGM(true);
        }

        public void PlayBGM(bool play)
        {
            PlayBGM(null, play);
        }

        public void PlayBGM(AudioSource bgm, bool play)
        {
            // A null fader means the constructor returned early, so there is no music source to
            // use.
            if (!AudioSetting || mBGMFader == null)
                return;

            if (!play)
            {
                // Stop runs before FadeIn changes, so the fader restarts in the new direction.
                mBGMFader.Stop();
                mBGMFader.FadeIn = false;
                mBGMFader.Start();
            }
            else
            {
                if (bgm == null)
                {
                    // A null argument falls back to the config's source; if that is also null,
                    // nothing plays.
                    bgm = mDefaultConfig.bgSource;
                }

                if (bgm == null)
                    return;

                copyAudioSoundSetting(bgm, mBgAudio);
                // Forced after the copy, overriding whatever loop value the template had.
                mBgAudio.loop = true;

                mBGMFader.Stop();
                mBGMFader.FadeIn = true;

                mBGMFader.Start();
            }
        }

        /// <summary>
        /// Only these five properties are copied; the target's other settings stay as they were.
        /// </summary>
        void copyAudioSoundSetting(AudioSource source, AudioSource target)
        {
            target.pitch = source.pitch;
            target.volume = source.volume;
            target.priority = source.priority;
            target.loop = source.loop;
            target.clip = source.clip;
        }
    }
}

// Replacement of the maker's common library (Cyvezo.Common), written from its callers in src/.
using System.Collections;
using UnityEngine;

namespace Cyvezo.Common.Coroutines
{
    /// <summary>
    /// Fades an AudioSource in (from silence up to the volume it had at Start, playing it) or out
    /// (down to silence, then stopped) over Duration seconds.
    /// </summary>
    public class SoundFader
    {
        private Coroutine mCoroutine;

        public float Duration { get; set; }

        public AudioSource Sound { get; set; }

        public bool FadeIn { get; set; }

        public void Start()
        {
            Stop();
            if (Sound != null)
                mCoroutine = MainThread.Instance.StartCoroutine(fade(Sound, FadeIn));
        }

        public void Stop()
        {
            if (mCoroutine != null)
                MainThread.Instance.StopCoroutine(mCoroutine);
            mCoroutine = null;
        }

        private IEnumerator fade(AudioSource sound, bool fadeIn)
        {
            float from = fadeIn ? 0 : sound.volume;
            float to = fadeIn ? sound.volume : 0;
            sound.volume = from;
            if (fadeIn && !sound.isPlaying)
                sound.Play();
            float time = 0;
            while (time < Duration)
            {
                yield return null;
                time += Time.unscaledDeltaTime;
                sound.volume = Mathf.Lerp(from, to, time / Duration);
            }
            sound.volume = to;
            if (!fadeIn)
                sound.Stop();
            mCoroutine = null;
        }
    }
}

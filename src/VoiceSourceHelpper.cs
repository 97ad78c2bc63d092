/*
 * Lazily created singleton that builds AudioSources for clips and plays them. GetSource either
 * reuses a caller's GameObject or keeps one child object per clip under a shared VoiceRoot object,
 * cached in ClipMap. PlayAudioSource then plays the source at a random pitch when VoiceSetting is
 * on. Pooled objects are keyed by clip, so playing the same clip again restarts its one source
 * instead of layering a second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class VoiceSourceHelpper
    {
        private GameObject root;
        private Dictionary<AudioClip, GameObject> _clipMap;
        public bool VoiceSetting = true;
        public VoiceSourceHelpper()
        {
            if (root == null)
                root = new GameObject("VoiceRoot");
        }
        static volatile VoiceSourceHelpper _instance = null;
        static readonly object _lockHelper = new object();

        /// <summary>
        /// Double-checked locking: the volatile field and the second check inside the lock stop
        /// concurrent first calls from creating two instances, each with its own VoiceRoot.
        /// </summary>
        public static VoiceSourceHelpper GetInstance()
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new VoiceSourceHelpper();
                    }
                }
            }
            return _instance;
        }

        public Dictionary<AudioClip, GameObject> ClipMap
        {
            get
            {
                if (_clipMap == null)
                    _clipMap = new Dictionary<AudioClip, GameObject>();
                return _clipMap;
            }
        }


        /// <summary>
        /// When isCreate is false and a gameObject is given, that object carries the source.
        /// Otherwise one pooled object per clip is reused.
        /// </summary>
        public AudioSource GetSource(AudioClip clip, GameObject gameObject, bool isCreate)
        {
            if (clip == null) return null;
            GameObject _object;
            // With isCreate true the passed object is ignored and the clip's pooled object is
            // used.
            if (!isCreate && gameObject != null)
            {
                _object = gameObject;
            }
            else
            {
                if (ClipMap.ContainsKey(clip))
                {
                    _object = ClipMap[clip];
                }
                else
                {
                    // For example, a clip named jump gets a child called jump_source at
                    // VoiceRoot's origin.
                    _object = new GameObject(clip.name + "_source");
                    _object.transform.parent = root.transform;
                    _object.transform.localPosition = Vector3.zero;
                    ClipMap.Add(clip, _object);
                }
            }
            var source = _object.GetComponent<AudioSource>();
            // An existing AudioSource is reused and its clip replaced, so this method never adds a
            // second source to an object.
            if (source == null) source = _object.AddComponent<AudioSource>();
            source.clip = clip;
            source.playOnAwake = false;
            return source;
        }

        public void PlayAudioSource(AudioSource _source)
        {
            if (_source != null && _source.clip.isReadyToPlay && VoiceSetting)
            {
                // Unity's float Range includes both ends, so each play gets a pitch from 1 up to
                // 1.25.
                _source.pitch = UnityEngine.Random.Range(1f, 1.25f);
                _source.Play();
            }
        }


        /// <summary>
        /// Returns the source even when it was not played, and returns null when clip is null.
        /// </summary>
        public AudioSource PlayAudioSource(AudioClip clip, GameObject gameObject = null, bool isCreate = false)
        {
            var _source = GetSource(clip, gameObject, isCreate);
            this.PlayAudioSource(_source);
            return _source;
        }
    }
}

// Replacement of the maker's common library (Cyvezo.Common), written from its callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvezo.Common
{
    /// <summary>
    /// Shakes its cameras: each frame of the shake offsets them by a random amount that fades out
    /// over the duration, then puts them back.
    /// </summary>
    public class CameraShake : MonoBehaviour
    {
        [Serializable]
        public class ShakeData
        {
            public float duration = 0.3f;
            public float amplitude = 0.2f;
        }

        public List<Camera> cameras = new List<Camera>();

        public void DoShake(ShakeData data)
        {
            StopAllCoroutines();
            StartCoroutine(shake(data));
        }

        private IEnumerator shake(ShakeData data)
        {
            Vector3 offset = Vector3.zero;
            float time = 0;
            while (time < data.duration)
            {
                float amount = data.amplitude * (1 - time / data.duration);
                Vector3 next = new Vector3(UnityEngine.Random.Range(-amount, amount), UnityEngine.Random.Range(-amount, amount), 0);
                moveCameras(next - offset);
                offset = next;
                yield return null;
                time += Time.deltaTime;
            }
            moveCameras(-offset);
        }

        private void moveCameras(Vector3 delta)
        {
            foreach (Camera cam in cameras)
            {
                if (cam != null)
                    cam.transform.position += delta;
            }
        }
    }
}

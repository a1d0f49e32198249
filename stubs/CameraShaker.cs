// Replacement for the EZCameraShake asset's CameraShaker: the one member the game calls, ShakeOnce.
// It really moves the object it sits on (put it on the camera, under whatever moves the camera).
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        class Shake
        {
            public float magnitude, roughness, fadeIn, fadeOut, start;
        }

        readonly List<Shake> shakes = new List<Shake>();
        Vector3 rest;

        /// <summary>An offset that grows over fadeInTime and dies away over fadeOutTime; roughness sets how fast it sways.</summary>
        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            if (shakes.Count == 0) rest = transform.localPosition;
            shakes.Add(new Shake { magnitude = magnitude, roughness = roughness, fadeIn = fadeInTime, fadeOut = fadeOutTime, start = Time.time });
        }

        void Update()
        {
            if (shakes.Count == 0) return;
            var offset = Vector3.zero;
            foreach (var s in shakes.ToArray())
            {
                float t = Time.time - s.start;
                float strength = t < s.fadeIn ? t / s.fadeIn : 1f - (t - s.fadeIn) / s.fadeOut;
                if (strength <= 0f)
                {
                    shakes.Remove(s);
                    continue;
                }
                float phase = t * s.roughness * 10f;
                offset = offset + new Vector3(Mathf.Sin(phase), Mathf.Cos(phase), 0f) * (s.magnitude * strength * 0.1f);
            }
            transform.localPosition = rest + offset;
        }
    }
}

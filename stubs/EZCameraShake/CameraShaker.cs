// Stand-in for EZ Camera Shake (EZCameraShake.CameraShaker): shakes its object's local position while shakes run.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShakeInstance
    {
        internal float Magnitude;
        internal float Roughness;
        internal float FadeIn;
        internal float FadeOut;
        internal float Age;

        /// <summary>Strength now: rises over the fade-in, then falls over the fade-out.</summary>
        internal float Strength
        {
            get
            {
                if (Age < FadeIn) return Magnitude * Age / FadeIn;
                return FadeOut <= 0f ? 0f : Magnitude * Mathf.Clamp01(1f - (Age - FadeIn) / FadeOut);
            }
        }

        public bool IsOver { get { return Age >= FadeIn + FadeOut; } }
    }

    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);

        private readonly List<CameraShakeInstance> _shakes = new List<CameraShakeInstance>();
        private Vector3 _offset;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            var shake = new CameraShakeInstance { Magnitude = magnitude, Roughness = roughness, FadeIn = fadeInTime, FadeOut = fadeOutTime };
            _shakes.Add(shake);
            return shake;
        }

        private void Update()
        {
            Vector3 offset = Vector3.zero;
            foreach (CameraShakeInstance shake in _shakes)
            {
                shake.Age += Time.deltaTime;
                float t = shake.Age * shake.Roughness;
                var wobble = new Vector3(Mathf.PerlinNoise(t, 0f) - 0.5f, Mathf.PerlinNoise(0f, t) - 0.5f, Mathf.PerlinNoise(t, t) - 0.5f);
                // Only position is offset. EZ Camera Shake also rotates the object by a rotation
                // influence.
                offset += Vector3.Scale(wobble, DefaultPosInfluence) * shake.Strength;
            }
            _shakes.RemoveAll(s => s.IsOver);
            transform.localPosition = transform.localPosition - _offset + offset;
            _offset = offset;
        }
    }
}

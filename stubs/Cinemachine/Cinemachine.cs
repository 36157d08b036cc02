// Stand-in for Cinemachine: virtual cameras with priorities, the brain that puts its camera where the live one is, noise and target groups; no blends or aiming.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        string Name { get; }
        int Priority { get; set; }
        GameObject VirtualCameraGameObject { get; }
        bool IsValid { get; }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        private static readonly List<CinemachineVirtualCameraBase> Enabled = new List<CinemachineVirtualCameraBase>();

        public int m_Priority = 10;
        public Transform m_LookAt;
        public Transform m_Follow;

        public string Name { get { return name; } }
        public GameObject VirtualCameraGameObject { get { return this != null ? gameObject : null; } }
        public bool IsValid { get { return this != null; } }

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public Transform LookAt
        {
            get { return m_LookAt; }
            set { m_LookAt = value; }
        }

        public Transform Follow
        {
            get { return m_Follow; }
            set { m_Follow = value; }
        }

        protected virtual void OnEnable()
        {
            Enabled.Remove(this);
            Enabled.Add(this);
        }

        protected virtual void OnDisable()
        {
            Enabled.Remove(this);
        }

        /// <summary>The live camera: highest priority, and of equals the one enabled last.</summary>
        internal static ICinemachineCamera Live()
        {
            Enabled.RemoveAll(c => c == null);
            CinemachineVirtualCameraBase best = null;
            foreach (CinemachineVirtualCameraBase c in Enabled)
            {
                if (c.isActiveAndEnabled && (best == null || c.m_Priority >= best.m_Priority)) best = c;
            }
            return best;
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public CinemachineVirtualCameraBase VirtualCamera { get { return GetComponentInParent<CinemachineVirtualCameraBase>(); } }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public float m_Lens_FieldOfView = 60f;

        /// <summary>The pipeline component of type T, on the camera's own object or the pipeline object under it.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>(true);
        }

        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            T existing = GetCinemachineComponent<T>();
            // Adds the component to the camera's own object. Cinemachine puts pipeline components
            // on a hidden child object and replaces any component of the same stage.
            return existing != null ? existing : gameObject.AddComponent<T>();
        }
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public NoiseSettings m_NoiseProfile;
        /// <summary>
        /// In this stub nothing reads these gains, so no noise moves the camera. In Cinemachine
        /// they scale the noise profile applied to the live camera.
        /// </summary>
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }

    public class NoiseSettings : ScriptableObject
    {
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];

        public bool IsEmpty
        {
            get
            {
                foreach (Target t in m_Targets)
                {
                    if (t.target != null && t.weight > 0f) return false;
                }
                return true;
            }
        }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        [Serializable]
        public class BrainEvent : UnityEngine.Events.UnityEvent<CinemachineBrain>
        {
        }

        [Serializable]
        public class VcamActivatedEvent : UnityEngine.Events.UnityEvent<ICinemachineCamera, ICinemachineCamera>
        {
        }

        public BrainEvent m_CameraCutEvent = new BrainEvent();
        public VcamActivatedEvent m_CameraActivatedEvent = new VcamActivatedEvent();

        private ICinemachineCamera _live;

        public Camera OutputCamera { get { return GetComponent<Camera>(); } }

        /// <summary>The virtual camera with the highest priority among the enabled ones.</summary>
        public ICinemachineCamera ActiveVirtualCamera
        {
            get { return CinemachineVirtualCameraBase.Live(); }
        }

        public bool IsLive(ICinemachineCamera vcam)
        {
            return vcam != null && vcam == ActiveVirtualCamera;
        }

        /// <summary>Each frame the brain's camera takes the live camera's place; a change of camera raises the events (a cut: no blends here).</summary>
        private void LateUpdate()
        {
            ICinemachineCamera live = ActiveVirtualCamera;
            if (live is Component c)
            {
                // Copies only position and rotation. m_Lens_FieldOfView never reaches the Camera
                // here, while Cinemachine also applies the live camera's lens.
                transform.position = c.transform.position;
                transform.rotation = c.transform.rotation;
            }
            if (live == _live) return;
            ICinemachineCamera from = _live;
            _live = live;
            if (live == null) return;
            m_CameraActivatedEvent.Invoke(live, from);
            m_CameraCutEvent.Invoke(this);
        }
    }
}

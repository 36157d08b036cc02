/*
 * Blinks a target object. It stays active for about OnDurationSeconds and inactive for about
 * OffDurationSeconds, each with random jitter. It starts from whatever active state the target has
 * at Start.
 */
using UnityEngine;

namespace CaldaNex.Components
{
    public class AutoObjectToggle : MonoBehaviour
    {
        public GameObject GameObjectToToggle;
        public float OnDurationSeconds = 0.33f;
        public float OnDurationRandomOffsetSeconds = 0.05f;
        public float OffDurationSeconds = 3.0f;
        public float OffDurationRandomOffsetSeconds = 0.5f;
        private float _timePassed;
        private bool _state;

        private void Start()
        {
            _state = GameObjectToToggle.activeInHierarchy;
            ResetTimer();
        }

        private void Update()
        {
            _timePassed += Time.deltaTime;
            if (_state)
            {
                // The random offset is drawn again every frame, so the threshold moves from frame
                // to frame. With the defaults, the on phase ends somewhere between 0.28 and 0.38
                // s.
                if (_timePassed >= (OnDurationSeconds +
                                    Random.Range(-OnDurationRandomOffsetSeconds, OnDurationRandomOffsetSeconds)))
                {
                    SetState(false);
                }
            }
            else
            {
                if (_timePassed >= (OffDurationSeconds +
                                    Random.Range(-OffDurationRandomOffsetSeconds, OffDurationRandomOffsetSeconds)))
                {
                    SetState(true);
                }
            }
        }

        private void SetState(bool state)
        {
            _state = state;
            GameObjectToToggle.SetActive(state);
            ResetTimer();
        }

        private void ResetTimer()
        {
            _timePassed = 0;
        }
    }
}

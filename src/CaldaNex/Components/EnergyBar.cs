/*
 * Shows an energy value from 0 to 100 with two images. SetEnergy stores the target at once, and a
 * coroutine eases the displayed value toward it. On a rise, the back image jumps to the new level
 * and the front follows. On a fall, the front jumps down and the back trails in the losing colour.
 * The arrow keys call SetEnergy with random amounts.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.Components
{
    public class EnergyBar : MonoBehaviour
    {
        public Image FrontEnergy;
        public Image BackEnergy;
        public float SpeedOfCharge;
        public Color EnergyColor;
        public Color LoosingColor;
        public Color GainingColor;

        private float _energy;
        private float _actualEnergy;
        private bool _updating;

        [Inject]
        public void Construct()
        {
        }

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                SetEnergy(Random.Range(10, 40));
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                SetEnergy(Random.Range(-10, -30));
            }
        }

        private void OnEnable()
        {
            if (!Mathf.Approximately(_actualEnergy, _energy))
            {
                StartCoroutine(UpdateEnergy());
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
            _updating = false;
        }

        public void SetEnergy(int energy)
        {
            // Amounts are relative to the current target, so 80 plus 40 is clamped to 100.
            _actualEnergy = Mathf.Clamp(energy + _actualEnergy, 0f, 100f);
            Image image = _actualEnergy > _energy ? BackEnergy : FrontEnergy;
            image.fillAmount = _actualEnergy / 100f;
            image.color = EnergyColor;
            StartCoroutine(UpdateEnergy());
        }

        private System.Collections.IEnumerator UpdateEnergy()
        {
            // Only one easing loop runs at a time. Later SetEnergy calls move the target that the
            // running loop is already chasing.
            if (_updating)
            {
                yield break;
            }

            _updating = true;


            while (!Mathf.Approximately(_actualEnergy, _energy))
            {
                // Each frame closes deltaTime × SpeedOfCharge of the remaining gap, about 8
                // percent with speed 5 at 60 fps.
                _energy = Mathf.Lerp(_energy, _actualEnergy, Time.deltaTime * SpeedOfCharge);

                var image = _actualEnergy < _energy ? BackEnergy : FrontEnergy;
                image.fillAmount = _energy / 100f;
                BackEnergy.color = _actualEnergy < _energy ? LoosingColor : GainingColor;

                yield return new WaitForEndOfFrame();
            }

            _updating = false;
        }
    }
}

/*
 * Displays one numbered step of the daily progress bar, showing the check mark and fill image only
 * when that step is complete.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex.View.Missions
{
    public class DailyProgressSegment : MonoBehaviour
    {
        [SerializeField] private Image _checkMark;
        [SerializeField] private Image _slider;
        [SerializeField] private TextMeshProUGUI _number;

        public void SetValues(bool complete, int number)
        {
            _checkMark.gameObject.SetActive(complete);
            _slider.enabled = complete;
            _number.text = number.ToString();
        }
    }
}

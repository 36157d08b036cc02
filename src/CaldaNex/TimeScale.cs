/*
 * Sets Time.timeScale from the first character typed this frame: digit 0 restores normal speed,
 * and digits 1 to 9 slow time to that many tenths.
 */
using UnityEngine;

namespace CaldaNex
{
    public class TimeScale : MonoBehaviour
    {
        private void Update()
        {
            string input = Input.inputString;
            // inputString is empty on frames with no typed text, so nothing changes on those
            // frames.
            if (input.Length > 0)
            {
                // Only the first character counts, e.g. typing "37" in one frame sets 0.3; other
                // characters leave the scale unchanged.
                switch (input[0])
                {
                    case '0':
                        Time.timeScale = 1f;
                        break;
                    case '1':
                        Time.timeScale = 0.1f;
                        break;
                    case '2':
                        Time.timeScale = 0.2f;
                        break;
                    case '3':
                        Time.timeScale = 0.3f;
                        break;
                    case '4':
                        Time.timeScale = 0.4f;
                        break;
                    case '5':
                        Time.timeScale = 0.5f;
                        break;
                    case '6':
                        Time.timeScale = 0.6f;
                        break;
                    case '7':
                        Time.timeScale = 0.7f;
                        break;
                    case '8':
                        Time.timeScale = 0.8f;
                        break;
                    case '9':
                        Time.timeScale = 0.9f;
                        break;
                }
            }
        }
    }
}

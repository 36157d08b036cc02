/*
 * Counts frames and raises checks once every 30 frames until checks reaches 10, which takes about
 * 300 frames. counter keeps rising after that.
 */
using TMPro;
using UnityEngine;

public class KeychainCheck : MonoBehaviour
{
    private int counter;
    private int checks;
    [SerializeField] private TextMeshProUGUI label;

    private int updateInterval = 30;
    private string cachedUdid;

    void Update()
    {
        counter++;

        if (checks >= 10)
        {
            return;
        }

        if (counter >= updateInterval)
        {
            checks++;
            counter = 0;
        }
    }
}

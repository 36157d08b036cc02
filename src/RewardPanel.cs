/*
 * Writes the sparks and credits amounts as plain integer text into two assigned labels.
 */
using UnityEngine;
using TMPro;

public class RewardPanel : MonoBehaviour {
    public TextMeshProUGUI sparksAmount;
    public TextMeshProUGUI creditsAmount;

    public void SetSparks(int amount)
    {
        this.sparksAmount.text = amount.ToString();
    }

    public void SetCredits(int amount)
    {
        this.creditsAmount.text = amount.ToString();
    }
}

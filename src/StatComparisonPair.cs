/*
 * Fills one comparison row. The left side shows "category:  number", and the right side uses the
 * same format wrapped in a TextMeshPro color tag picked by the result. The icon is shown for every
 * result except Equal.
 */
using CaldaNex.View.Inventory;
using UnityEngine;
using UnityEngine.UI;
using static StatComparer;

public class StatComparisonPair : MonoBehaviour
{
    public TMPro.TextMeshProUGUI LeftItemStats;
    public TMPro.TextMeshProUGUI RightItemStats;
    public Image Icon;
    
    public Sprite GainArrowIcon;
    public Sprite LossArrowIcon;
    public Sprite AddedIcon;
    public Sprite RemovedIcon;
    
    public void SetLeftStats(string category, string number)
    {
        LeftItemStats.text = $"{category}:  {number}";
    }

    public void SetRightStat(string category, string number, ComparisonResult result)
    {
        string text = $"{category}:  {number}";

        // This default code is kept for Equal, which has no case below.
        string colorCode = "FFFFFFFF";
        
        Icon.gameObject.SetActive(result != ComparisonResult.Equal);

        // GreaterThan and Added share one color code, and LessThan and Removed share another. Each
        // result sets its own sprite; for Equal the icon object is hidden and its sprite is left
        // as it was.
        switch (result)
        {
            case ComparisonResult.GreaterThan:
                colorCode = "86BE6AFF";
                Icon.sprite = GainArrowIcon;
                break;
            
            case ComparisonResult.LessThan:
                colorCode = "FB4237FF";
                Icon.sprite = LossArrowIcon;
                break;
            
            case ComparisonResult.Added:
                colorCode = "86BE6AFF";
                Icon.sprite = AddedIcon;
                break;
            
            case ComparisonResult.Removed:
                colorCode = "FB4237FF";
                Icon.sprite = RemovedIcon;
                break;
        }

        // For example, category "Armor", number "12" and GreaterThan give "<color=#86BE6AFF>Armor:
        // 12</color>".
        RightItemStats.text = $"<color=#{colorCode}>{text}</color>";
    }
}

/*
 * Lists stats two per row in the collection's key order, then shows itself; CloseDisplay destroys
 * the rows and hides it. It starts hidden at injection, and each row comes from StatPrefab with
 * its names looked up through the stat controller.
 */
using System.Collections.Specialized;
using CaldaNex.Interfaces;
using CaldaNex.View.Inventory;
using UnityEngine;
using Zenject;

public class StatLister : MonoBehaviour
{
    public RectTransform    TargetHolder;
    public GameObject       StatPrefab;
    private IStatController _statController;
    
    [Inject]
    public void Construct(IStatController statController)
    {
        _statController = statController;
        
        this.gameObject.SetActive(false);
    }
    
    public void DisplayComparison(NameValueCollection stats)
    {
        StatPair currentPair = null;

        foreach (string key in stats.AllKeys)
        {
            var value = stats[key];

            // A null currentPair means this key opens a new row on the left, and the next key
            // fills that row's right side and resets it. Keys A, B, C give rows (A, B) and (C,
            // empty).
            if (currentPair == null)
            {
                var obj = Instantiate(StatPrefab);
                obj.transform.SetParent(TargetHolder);
                obj.transform.localScale = Vector3.one;
                currentPair = obj.GetComponent<StatPair>();
                currentPair.SetLeftStat(_statController.GetStatName(key), value);
            }
            else
            {
                currentPair.SetRightStat(_statController.GetStatName(key), value);
                currentPair = null;
            }
        }

        if (currentPair != null)
        {
            // With an odd number of keys, the last row's right side is set with nulls.
            currentPair.SetRightStat(null, null);
        }

        gameObject.SetActive(true);
    }
    
    public void CloseDisplay()
    {
        CleanUp();

        gameObject.SetActive(false);
    }
    
    private void CleanUp()
    {
        // Destroys rows from the last child backwards, so every index stays valid during the loop.
        for (int i = TargetHolder.childCount - 1; i >= 0; i--)
        {
            Destroy(TargetHolder.GetChild(i).gameObject);
        }
    }
}

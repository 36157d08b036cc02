/*
 * Builds rows comparing two name/value stat collections, then shows itself; CloseDisplay destroys
 * the rows and hides it again. For each key in either collection, the stat controller decides
 * whether the stat is shown, may rewrite both values, and supplies a ComparisonResult. A prefab
 * row is then given the left and right text.
 */
using System.Collections.Specialized;
using System.Linq;
using CaldaNex.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class StatComparer : MonoBehaviour
{
    public enum ComparisonResult
    {
        Equal,
        GreaterThan,
        LessThan,
        Added,
        Removed,
    }
    
    public RectTransform    TargetHolder;
    public GameObject       StatComparisonPrefab;
    private IStatController _statController;
    
    [Inject]
    public void Construct(IStatController statController)
    {
        _statController = statController;
        
        // The panel starts hidden and becomes visible only through DisplayComparison.
        this.gameObject.SetActive(false);
    }
    
    public void DisplayComparison(NameValueCollection first, NameValueCollection second)
    {
        // Union yields each key once even when both collections contain it. A key missing from one
        // side reads as null from the NameValueCollection indexer.
        foreach (string key in first.AllKeys.Union(second.AllKeys))
        {
            string value      = first[key];
            string comparison = second[key];
            string statName   = string.Empty;
            ComparisonResult result;

            // A row is created only when CompareStats returns true. Both values are passed by ref,
            // so the text shown can differ from the collections' entries.
            if (_statController.CompareStats(key, ref value, ref comparison, out result, out statName))
            {
                //{name}:  {firstValue}     -> {secondValue}
                var obj = Instantiate(StatComparisonPrefab);
                obj.transform.SetParent(TargetHolder);
                obj.transform.localScale = Vector3.one;

                var pair = obj.GetComponent<StatComparisonPair>();
                
                pair.SetLeftStats(_statController.GetStatName(key), value);
                pair.SetRightStat(_statController.GetStatName(key), comparison, result);
            }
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

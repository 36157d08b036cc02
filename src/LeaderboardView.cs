/*
 * Builds a fixed pool of 25 leaderboard rows when the view loads and switches between a normal
 * panel and a top-25 panel. OnLoad highlights the arena label and calls CreateTop25Holders, which
 * instantiates the rows and ends with HideTop25, so the view starts on the normal panel. ShowTop25
 * asks the injected leaderboard controller for data, and the panel is shown only inside the
 * callback, after the rows are filled. The panels and the label highlight always change together,
 * and _currentHighlightedLabel records which label holds selectedColor so the previous one can be
 * reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CaldaNex.View;
using System;
using System.Linq;
using CaldaNex.Interfaces;
using CaldaNex.Data.Leaderboard;
using CaldaNex.Util;
using Zenject;

public class LeaderboardView : BaseView
{
    public GameObject top25Panel;
    public GameObject top25PlayerPrefab;
    public Transform top25Content;
    public Scrollbar top25Scrollbar;
    [Space(10)]
    [Header("Labels")]
    public TMP_Text arenaLabel;
    public TMP_Text top25Label;
    public TMP_Text rewardsLabel;
    public TMP_Text historyLabel;

    [Space(10)]
    public Color selectedColor;
    public Color nonSelectedColor;
    public GameObject normalPanel;

    private TMP_Text _currentHighlightedLabel;

    /// <summary>
    /// Filled by CreateTop25Holders; its count, 25 after load, sets how many rows OnReceivingTop25
    /// walks.
    /// </summary>
    private List<Top25Data> _top25Spots;
    private ILeaderboardController _leaderboardController;

    [Inject]
    public void Construct(ILeaderboardController leaderboardController)
    {
        _top25Spots = new List<Top25Data>();
        _leaderboardController = leaderboardController;
    }

    protected override void OnDispose()
    {
        Debug.Log("Hit leaderboard dispose");
    }

    protected override void OnLoad(params object[] parameters)
    {
        arenaLabel.color = selectedColor;
        // HideTop25, reached through CreateTop25Holders, recolours _currentHighlightedLabel, so
        // the label must be assigned before that call or it would still be null.
        _currentHighlightedLabel = arenaLabel;
        CreateTop25Holders();
    }

    void CreateTop25Holders()
    {
        // Clearing before the loop keeps the list at exactly 25 entries if OnLoad runs more than
        // once.
        _top25Spots.Clear();
        var prefab = top25PlayerPrefab;
        for (var i = 0; i < 25; i++)
        {
            var current = Instantiate(prefab);
            current.transform.SetParent(top25Content);
            // Scale and position are reset after reparenting so the row takes its place under
            // top25Content instead of keeping the values it had when instantiated.
            current.transform.localScale = Vector3.one;
            current.transform.localPosition = Vector3.zero;
            current.SetActive(true);
            _top25Spots.Add(current.GetComponent<Top25Data>());
        }
        HideTop25();
    }

    public void ShowTop25()
    {
        // Returns early while the panel is already visible, so a repeated tap does not request the
        // data again.
        if (top25Panel.activeInHierarchy)
        {
            return;
        }

        _leaderboardController.RefreshTop25(OnReceivingTop25);
    }

    private void OnReceivingTop25(List<Position> data, bool isCache)
    {
        // Walks the row pool, not the data: with 10 positions, rows 0 to 9 are filled and shown
        // and rows 10 to 24 are hidden, and any positions beyond 25 are ignored.
        for (var i = 0; i < _top25Spots.Count; i++)
        {
            if (i < data.Count)
            {
                _top25Spots[i].playerName.text = data[i].NameWithoutNumber;
                // Rank 3 is shown as "3.".
                _top25Spots[i].rank.text = $"{data[i].Rank}.";
                _top25Spots[i].gameObject.SetActive(true);
            }
            else
            {
                _top25Spots[i].gameObject.SetActive(false);
            }
        }

        normalPanel.SetActive(false);
        top25Panel.SetActive(true);
        _currentHighlightedLabel.color = nonSelectedColor;
        top25Label.color = selectedColor;
        _currentHighlightedLabel = top25Label;
    }

    public void HideTop25()
    {
        // Sets the scrollbar back to value 1 before hiding, so the next ShowTop25 opens at that
        // end of the list and not where the user left it.
        top25Scrollbar.value = 1.0f;
        top25Panel.SetActive(false);
        normalPanel.SetActive(true);
        _currentHighlightedLabel.color = nonSelectedColor;
        arenaLabel.color = selectedColor;
        _currentHighlightedLabel = arenaLabel;
    }
}

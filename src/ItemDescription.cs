/*
 * Shows a grid of position toggles for a set of tile infos, or hides the whole grid holder when
 * the array is null.
 */
using System.Linq;
using CaldaNex;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Localization;
using CaldaNex.Data.Squads;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ItemDescription : UnityEngine.MonoBehaviour
{
    public TMPro.TextMeshProUGUI Description;

    public RectTransform formationHolder;
    public UnityEngine.UI.Toggle[] positions;

    internal void SetPositions(TileInfo[] infos)
    {
        formationHolder.gameObject.SetActive(infos != null);
        if (infos == null) return;

        // Toggle i stands for the cell with col*3 + row == i, so col 1, row 2 is toggle 5. A
        // toggle is on only when some info for that cell is valid and has no obstacle.
        for (int i = 0; i < positions.Length; i++)
            positions[i].isOn = infos.Any(p => p.col * 3 + p.row == i && p.isValid.GetValueOrDefault() && !p.obstacleID.HasValue);
    }
}

/*
 * Builds and drives a scrollable side panel of unit cards for a squad's formation. Initialize
 * clears earlier cards and creates a card and a marker card for each unit that has a pilot or
 * guard. It places fully equipped units on their first stored attacker tile, then calls Spawn and
 * scrolls to the first entry. Other methods switch the cards between list and tile layouts, scroll
 * to a card, and aggregate state across cards through the shared _units dictionary, which all
 * queries iterate.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Squads;
using CaldaNex.View.Formation;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class FormationSidePanel : MonoBehaviour
{
    private FormationPanelUnit.Factory                        _unitFactory;
    /// <summary>
    /// Maps each squad unit that has a card to that card. Initialize empties and refills it, and
    /// IsRequestingStats, PositionModified and Speed all read from it.
    /// </summary>
    private Dictionary<Unit, FormationPanelUnit> _units;
    private Squad                                _squad;

    [SerializeField] private VerticalContentRescaler           Content;
    [SerializeField] private ScrollRect                        ScrollRect;
    [SerializeField] private RectTransform                     InventoryButton;
    [SerializeField] private RectTransform                     InventoryTile;
    [SerializeField] private RectTransform                     InventoryList;
    [SerializeField] private CaldaNex.View.Formation.UnitMarkerCard CardPrefab;
    [SerializeField] private RectTransform                               CardPanel;

    private DiContainer _container;

    /// <summary>
    /// True while any fully equipped unit's card still has no Speed value.
    /// </summary>
    public bool IsRequestingStats => _units.Any(u => u.Key.IsFullyEquipped && !u.Value.Speed.HasValue);

    [Inject]
    public void Construct(DiContainer container, FormationPanelUnit.Factory unitFactory)
    {
        _container   = container;
        _unitFactory = unitFactory;
        // Created here so that the destroy-and-clear in Initialize works on an empty dictionary on
        // first use.
        _units       = new Dictionary<Unit, FormationPanelUnit>();
    }

    public void Initialize(Squad squad, FormationGrid grid)
    {
        CurrentGrid = grid;
        _squad      = squad;
        // Destroys cards from a previous Initialize before the dictionary is cleared, so their
        // game objects do not stay in the scene.
        _units?.ForEach(u => Destroy(u.Value.gameObject));
        _units?.Clear();

        foreach (Unit unit in _squad.Units)
        {
            // Null entries and units with neither a pilot nor a guard get no card.
            if (unit != null && (unit.Pilot != null || unit.Guard != null))
            {
                FormationPanelUnit panelUnit = _unitFactory.Create(unit);

                // The marker card is created through the DI container so its injected members are
                // filled, then placed at CardPanel's local origin with scale reset after
                // parenting.
                GameObject go = _container.InstantiatePrefab(CardPrefab.gameObject);
                go.transform.SetParent(CardPanel);
                go.transform.localPosition = Vector3.zero;

                panelUnit.SetMarkerCard(go.GetComponent<UnitMarkerCard>());
                go.transform.localScale = Vector3.one;

                panelUnit.transform.SetParent(Content.transform);
                panelUnit.transform.localScale = Vector3.one;
                // Cards start inactive; Spawn activates them.
                panelUnit.gameObject.SetActive(false);
                panelUnit.Panel = this;
                _units?.Add(unit, panelUnit);
                if (panelUnit.IsUnitFullyEquipped)
                {
                    // Only the first stored location is used. The tile is the grid.Attacker entry
                    // whose row and column match it, and if none match, FirstOrDefault hands null
                    // to SetInitialTileLocation.
                    if (unit.Locations?.Values.FirstOrDefault() != null)
                    {
                        Location location = unit.Locations?.FirstOrDefault().Value;
                        var tile = grid.Attacker.FirstOrDefault(x => x.Info.row == location.Row && x.Info.col == location.Column);
                        panelUnit.SetInitialTileLocation(tile);
                    }
                }
            }
        }

        // Moves the inventory button to the end of its parent's child order.
        InventoryButton.transform.SetAsLastSibling();

        Spawn();

        // Select the first item by default
        SelectIndex(0);

        Content.ForceRebuild();
    }

    /// <summary>
    /// Clamps page in place to 0..totalItems/unitsPerPage and returns the item indices on that
    /// page. For 10 items at 4 per page, page 1 gives 4,5,6,7 and page 2 gives 8,9 because the
    /// remainder is 2. For 8 items at 4 per page, page 2 returns an empty array.
    /// </summary>
    private static int[] GetIndicies(int unitsPerPage, int totalItems, ref int page)
    {
        // A non-positive page size is treated as 1 so the modulo and division below cannot divide
        // by zero.
        if (unitsPerPage <= 0)
            unitsPerPage = 1;

        var partialRow = totalItems % unitsPerPage;
        page = Mathf.Clamp(page, 0, totalItems / unitsPerPage);

        var itemsInPage = page * unitsPerPage == totalItems - partialRow ? partialRow : unitsPerPage;

        var indicies   = new int[itemsInPage];
        var startIndex = page * unitsPerPage;
        for (var i = 0; i < indicies.Length; i++)
        {
            indicies[i] = startIndex + i;
        }

        return indicies;
    }

    /// <summary>
    /// Activates every card, walking backwards by position. It then starts the placement animation
    /// only on the first card in dictionary order that is fully equipped but not placed, and stops
    /// there.
    /// </summary>
    private void Spawn()
    {
        for (var i = _units.Count - 1; i >= 0; i--)
        {
            _units.Values.ElementAt(i).gameObject.SetActive(true);
        }

        foreach (FormationPanelUnit unit in _units.Values)
        {
            if (!unit.IsPlaced && unit.IsUnitFullyEquipped)
            {
                unit.CheckPlayPlacementAnimation();
                return;
            }
        }
    }

    /// <summary>
    /// Both paging methods only rerun Spawn.
    /// </summary>
    public void NextPage()
    {
        Spawn();
    }

    public void PreviousPage()
    {
        Spawn();
    }

    public void List(float delay)
    {
        // Each card animates to its list layout after the delay, and the coroutine swaps the
        // inventory list and tile objects after the same delay.
        _units.ForEach(x => x.Value.ShowList(delay));
         StartCoroutine(SetTiled(false, delay));
    }

    public void Tile(float delay)
    {
        _units.ForEach(x => x.Value.ShowTiled(delay));
        StartCoroutine(SetTiled(true, delay));
    }

    /// <summary>
    /// After the delay, shows InventoryTile when tiled is true and InventoryList otherwise, so
    /// exactly one of the two is active.
    /// </summary>
    private IEnumerator SetTiled(bool tiled, float delay)
    {
        yield return new WaitForSeconds(delay);
        InventoryList.gameObject.SetActive(!tiled);
        InventoryTile.gameObject.SetActive(tiled);
    }

    public void SelectIndex(int index)
    {
        // ScrollRect's vertical position counts from the bottom, so the element's position is
        // inverted and clamped. For example, an element at 0.3 tweens the scroll to 0.7 over 0.25
        // seconds with an ease-out.
        float normalizedPosition = Content.NormalizedPositionOfElement(index);

        LeanTween.value(ScrollRect.gameObject,
                        (float value) => ScrollRect.verticalNormalizedPosition = value,
                        ScrollRect.verticalNormalizedPosition,
                        Mathf.Clamp01(1 - normalizedPosition),
                        0.25f)
                 .setEase(LeanTweenType.easeOutQuad);
    }

    public void SelectUnit(FormationPanelUnit unit)
    {
        // Uses the card's sibling index within its parent as the element index for scrolling.
        SelectIndex(unit.transform.GetSiblingIndex());
    }

    public bool PositionModified
    {
        get => _units.Any(x => x.Value.PositionModified);
        // Applies the flag to every card. Setting it to false also makes each card's current
        // GuardsLocationTile its new InitialTile, so later moves are measured from the present
        // placement.
        set => _units.ForEach(x =>
        {
            x.Value.PositionModified = value;
            if (!value)
                x.Value.InitialTile = x.Value.GuardsLocationTile;
        });
    }

    public FormationGrid CurrentGrid { get; private set; }
    
    /// <summary>
    /// Sums the speeds of fully equipped, placed units, with a missing Speed counted as 0.
    /// </summary>
    public float Speed => _units.Where(u => u.Key.IsFullyEquipped && u.Value.IsPlaced)
                                .Sum(u => u.Value.Speed ?? 0);
}

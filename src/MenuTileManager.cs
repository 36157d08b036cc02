/*
 * Builds the scrolling tile menu: tiles described by a MenuTileSetup are instantiated through the
 * Zenject container, packed in order into MenuTileContainer instances, and the ScrollRect is
 * scrolled so the focus container is centred. Initialize runs on Awake unless
 * _overrideAutoPopulateOnAwake is set, in which case a caller runs it and can receive the tiles
 * through an IUseGeneratedTiles watcher or a list to fill. The focus container comes from a tile
 * marked IsFocus, but a tile whose tutorial state matches the running tutorial takes precedence. A
 * blocker image is shown at injection and hidden one frame after population, once the centring has
 * been repeated.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaNex.Data.Squads;
using CaldaNex.Interfaces;
using CaldaNex.UI.FTUE;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Receives the tile list after Initialize has placed the tiles into containers.
/// </summary>
public interface IUseGeneratedTiles
{
    void UseTiles(List<MenuTile> tiles);
}
public class MenuTileManager : MonoBehaviour
{
    private DiContainer _context;
    private IFTUEController _ftueController;
    private ICoroutineController _coroutineController;
    private SignalBus _signalBus;
    [SerializeField] private Image _blockerImage;
    [SerializeField]
    private MenuTileContainer _containerPrefab;
    [SerializeField]
    private Transform _contentParent;
    [SerializeField]
    private LayoutGroup _layout;
    [SerializeField]
    private List<MenuTileContainer> _tileContainers = new List<MenuTileContainer>(2);
    [SerializeField]
    private MenuTileSetup _setup;
    [SerializeField] private ScrollRect _scroll;
    [SerializeField]
    private bool _overrideAutoPopulateOnAwake = false;
    private int _focusTile;
    private bool _isGoingToTriggerLayoutDisable;

    /// <summary>
    /// A value of -1 means there is no tutorial override; Clear resets it to that.
    /// </summary>
    private int _focusTileFtueOverride = -1;

    public MenuTileSetup Setup => _setup;

    /// <summary>
    /// Evaluates to -1 when no container exists yet, which AddTile uses to create the first one.
    /// </summary>
    private int _currentContainer => _tileContainers.Count - 1;
    public List<MenuTileContainer> TileContainers => _tileContainers;

    [Inject]
    public void Construct(DiContainer context, ICoroutineController coroutineController, SignalBus bus, IFTUEController ftueController)
    {
        _ftueController = ftueController;
        _signalBus = bus;
        _context = context;
        _coroutineController = coroutineController;

        if (_blockerImage)
            _blockerImage.gameObject.SetActive(true);
    }

    public void Awake()
    {
        if (_overrideAutoPopulateOnAwake)
        {
            return;
        }

        Initialize();
    }

    public async void Initialize(IUseGeneratedTiles tileWatcher = null, List<MenuTile> tiles = null)
    {
        // Import receives a copy of the setup asset; it contains no await, so this line completes
        // synchronously.
        var generatedTiles = await Import(Instantiate(_setup));
        PopulateTiles(generatedTiles);
        tileWatcher?.UseTiles(generatedTiles);

        if (tiles != null)
        {
            // The caller's list is replaced, not appended to.
            tiles.Clear();
            tiles.AddRange(generatedTiles);
        }
    }

    public void Clear()
    {
        // Destroy takes effect at the end of the frame, but the list is emptied now, so the next
        // population starts with a fresh container.
        for (int i = 0; i < _tileContainers.Count; i++)
        {
            Destroy(_tileContainers[i].gameObject);
        }
        _tileContainers.Clear();
        _focusTile = 0;
        _focusTileFtueOverride = -1;
    }

    private void PopulateTiles(List<MenuTile> tiles)
    {
        foreach (var tile in tiles)
        {
            AddTile(tile);
        }

        if (_focusTileFtueOverride >= 0)
        {
            _focusTile = _focusTileFtueOverride;
        }

        // Centres once now; SetScroll repeats the centring one frame later and only then hides the
        // blocker.
        if (_focusTile >= 0 && _tileContainers.Count > 0 && _focusTile <= _currentContainer)
        {
            CenterOnItem(_tileContainers[_focusTile].transform as RectTransform);
        }

        _coroutineController.RunCoroutine(SetScroll());
    }

    private IEnumerator<float> SetScroll()
    {
        yield return MovementEffects.Timing.WaitForOneFrame;
        
        if (_focusTile >= 0 && _tileContainers.Count > 0 && _focusTile <= _currentContainer)
        {
            CenterOnItem(_tileContainers[_focusTile].transform as RectTransform);
        }

        if (_blockerImage)
            _blockerImage.gameObject.SetActive(false);
        
        yield return MovementEffects.Timing.WaitForOneFrame;
    }

    public void CenterOnItem(RectTransform target)
    {
        var viewport = _scroll.viewport;
        var myRectTransform = _scroll.transform as RectTransform;
        var scroll = _scroll;
        var contentPanel = _scroll.content;
        var myTargetPositionInScrollCoordinates = GetWorldPointInWidget(myRectTransform, GetWidgetWorldPoint(target));

        //Calculate the scroll offset in widget local space 
        var viewportLocalPosition = GetWorldPointInWidget(myRectTransform, GetWidgetWorldPoint(viewport));
        var centeringOffset = viewportLocalPosition - myTargetPositionInScrollCoordinates;

        //Convert the scroll offset into Normalized Space
        centeringOffset.z = 0f;
        if (!scroll.horizontal)
        {
            centeringOffset.x = 0f;
        }
        if (!scroll.vertical)
        {
            centeringOffset.y = 0f;
        }

        // Dividing by the scrollable range, content size minus view size, gives a normalized
        // delta; for example, a 200-unit offset with 1000 units of content and 600 of view is 0.5.
        Vector2 normalizedOffsetToAdd = new Vector2(centeringOffset.x / (contentPanel.rect.size.x - myRectTransform.rect.size.x), centeringOffset.y / (contentPanel.rect.size.y - myRectTransform.rect.size.y));

        //Adjust the scroll view by the normalized offset
        var newNormalizedPosition = scroll.normalizedPosition - normalizedOffsetToAdd;
        // Clamping keeps clamped and elastic scroll views between 0 and 1, while unrestricted ones
        // may go past either end.
        if (scroll.movementType != ScrollRect.MovementType.Unrestricted)
        {
            newNormalizedPosition.x = Mathf.Clamp01(newNormalizedPosition.x);
            newNormalizedPosition.y = Mathf.Clamp01(newNormalizedPosition.y);
        }

        scroll.normalizedPosition = newNormalizedPosition;
    }

    Vector3 GetWidgetWorldPoint(RectTransform target)
    {
        //pivot position + item size has to be included
        var pivotOffset = new Vector3(
            (0.5f - target.pivot.x) * target.rect.size.x,
            (0.5f - target.pivot.y) * target.rect.size.y,
            0f);
        var localPosition = target.localPosition + pivotOffset;
        return target.parent.TransformPoint(localPosition);
    }

    Vector3 GetWorldPointInWidget(RectTransform target, Vector3 worldPoint)
    {
        return target.InverseTransformPoint(worldPoint);
    }

    private void PopulateContainer()
    {
        var container = _context.InstantiatePrefab(_containerPrefab.gameObject, _contentParent);
        container.transform.localScale = Vector3.one;
        _tileContainers.Add(container.GetComponent<MenuTileContainer>());
    }

    private IEnumerator DisableLayoutNextFrame()
    {
        // The flag keeps a second call from starting another wait; the layout group is disabled
        // after three fixed-update waits.
        if (_isGoingToTriggerLayoutDisable)
        {
            yield break;
        }

        _isGoingToTriggerLayoutDisable = true;
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        _layout.enabled = false;
        _isGoingToTriggerLayoutDisable = false;
    }

    private void AddTile(MenuTile tile)
    {
        if (_currentContainer < 0)
        {
            PopulateContainer();
        }

        // If the current container is full, a new one is created and the tile goes there;
        // CheckIfFocus runs after creation so the focus index refers to that new container.
        if (_tileContainers[_currentContainer].TryAddTile(tile))
        {
            CheckIfFocus(tile);
            return;
        }

        PopulateContainer();
        CheckIfFocus(tile);
        _tileContainers[_currentContainer].TryAddTile(tile);
    }

    private void CheckIfFocus(MenuTile tile)
    {
        if (tile.IsFocus)
        {
            // A later focus tile overwrites an earlier one, so the last IsFocus tile wins.
            _focusTile = _currentContainer;
        }

        if (_ftueController.TutorialIsInProgress)
        {
            var usedInTutorialState = tile.GetComponent<UsedInTutorialState>();
            if (usedInTutorialState && _ftueController.TutorialState == usedInTutorialState.State)
            {
                // The same last-one-wins rule applies here, and PopulateTiles uses this value
                // instead of _focusTile whenever it is set.
                _focusTileFtueOverride = _currentContainer;
            }
        }
    }

    private async Task<List<MenuTile>> Import(MenuTileSetup data)
    {
        var list = new List<MenuTile>();

        // Fixed tiles come first, then each dynamic entry repeated amount times, so containers are
        // packed in that order.
        if (data.Tiles != null)
        {
            foreach (var tile in data.Tiles)
            {
                if (tile == null)
                {
                    continue;
                }

                GameObject instance = null;
                // Instantiated through the DiContainer so that injected components on the tile get
                // their dependencies.
                instance = _context.InstantiatePrefab(tile.gameObject);

                if (instance == null)
                {
                    continue;
                }

                instance.transform.localScale = Vector3.one;

                list.Add(instance.GetComponent<MenuTile>());
            }
        }

        if (data.dynamicTiles != null)
        {
            for (int i = 0; i < data.dynamicTiles.Length; i++)
            {
                if (data.dynamicTiles[i].Tile == null)
                {
                    continue;
                }

                GameObject instance = null;
                // An amount of zero or less adds no copies.
                for (int copyIndex = 0; copyIndex < data.dynamicTiles[i].amount; copyIndex++)
                {
                    instance = _context.InstantiatePrefab(data.dynamicTiles[i].Tile);

                    if (instance == null)
                    {
                        continue;
                    }

                    instance.transform.localScale = Vector3.one;

                    list.Add(instance.GetComponent<MenuTile>());
                }
            }
        }

        return list;
    }
}

/*
 * UI slot for one reward, created through its Zenject Factory with the Reward and a parent
 * RectTransform. Construct parents and resets the slot, gives the masker its own material copy,
 * and fills the labels and icon for item rewards. Tap restarts the Animate coroutine, which either
 * reveals the slot by hiding Masker or briefly enlarges it. Separately, Update rescales the slot
 * every frame from its horizontal screen position, writing the same localScale that Construct and
 * Animate set.
 */
using System.Collections;
using CaldaNex.Data;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;
using CaldaNex.Interfaces;
using UnityEngine.EventSystems;

public class RewardSlot : MonoBehaviour, IPointerClickHandler
{
    public Reward Reward { get; private set; }
    public GameObject Masker;
    public TextMeshProUGUI QuantitiyLabel;
    public TextMeshProUGUI NameLabel;
    public Image IconImage;
    public bool enableTaps = false;
    private Coroutine animationCoroutine;
    private int tapCounter = 0;
    
    private GSItem _gsItem;

    [Inject]
    public void Construct(IGameItemController gameItemController, IAssetController assetController, Reward item, RectTransform parent)
    {
        transform.SetParent(parent);
        transform.localScale = Vector3.one;
        var masker = Masker.GetComponent<Image>();
        // Copying the material lets this slot change its mask material without affecting other
        // slots that share the original.
        masker.material = Instantiate(masker.material);
        Reward = item;
        
        // Only ItemReward fills the labels and icon; any other reward type leaves them as they are
        // in the prefab.
        if(Reward as ItemReward != null)
        {
            var itemReward = Reward as ItemReward;
            _gsItem = gameItemController.GetItem(itemReward.Id);
            tapCounter = 0;
            tapCounter = -1;
            QuantitiyLabel.text = itemReward.Count.ToString();
            NameLabel.text = gameItemController.GetItemName(_gsItem.ItemID);
            IconImage.sprite = assetController.GetItemIcon(_gsItem.ItemID);
        }
    }

    public void Reveal()
    {
        // Setting the counter to -1 makes any later Animate run go straight back to Reveal.
        tapCounter = -1;
        Masker.gameObject.SetActive(false);
        
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
        }
    }
    
    public void Tap()
    {
        // The counter starts at -1 for item rewards and at 0 otherwise, so the first Tap takes it
        // below zero and Animate reveals at once.
        tapCounter--;
        
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
        }
        
        animationCoroutine = StartCoroutine(Animate());
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        
        if(tapCounter <= 0)
        { 
            return;
        }
    }

    private IEnumerator Animate()
    {
        var timer = 0f;
        // Reveal also stops animationCoroutine, which is this coroutine, so the yield break just
        // ends it.
        if (tapCounter <= 0 || !enableTaps)
        {
            Reveal();
            yield break;
        }

        // Scale grows from 1 toward about 1.1 over 0.1 seconds, then snaps back to 1.
        while (timer < .1f)
        {
            timer += Time.deltaTime;
            transform.localScale = Vector3.one * (1 + timer);
            yield return new WaitForEndOfFrame();
        }
        transform.localScale = Vector3.one;
    }

    public void Update()
    {
        var screenPosition = RectTransformUtility.WorldToScreenPoint(null, transform.position);
        
        // Example: a slot at 25% of the screen width gives distance 0.25, so scale 0.75; at the
        // centre distance is 0, so scale 1. Since 1 minus the distance is never above 1, the
        // result stays between 0.75 and 1.
        var distanceToMiddle = Mathf.Abs((screenPosition.x / Camera.main.pixelWidth) - 0.5f);

        var scaleValue = Mathf.Clamp(1 - distanceToMiddle, 0.75f, 1.25f);

        transform.localScale = new Vector3(scaleValue, scaleValue, 1);
    }
    
    /// <summary>
    /// The Reward and RectTransform parameters match the last two arguments of Construct; the
    /// container injects the controllers.
    /// </summary>
    public class Factory : PlaceholderFactory<Reward, RectTransform, RewardSlot> { }
}

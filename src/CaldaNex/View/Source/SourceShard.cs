/*
 * Shows one item as an animated shard, built by a Zenject factory from a CreationParams bundle.
 * Start hides the child, waits SpawnDelay seconds, then places the shard, fills its level, amount,
 * icon, quality materials and stars, and triggers the appear animation at OpeningSpeed.
 * OnPlayAppearAnimationFinished moves it to its resting pose, switches to idle and plays the
 * opening effect. PlayDisappearAnimation later waits, triggers the disappear state and stores a
 * callback, which OnPlayDisappearAnimationFinished runs before destroying the object. Any
 * ViewChangedSignal received while enabled destroys the shard at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaldaNex.Data;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using I2.Loc;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Source
{
	public class SourceShard : MonoBehaviour
	{
		/// <summary>
		/// Zenject factory whose Create call takes a CreationParams and returns the injected shard.
		/// </summary>
		public class Factory : PlaceholderFactory<CreationParams, SourceShard>
		{
		}

		/// <summary>
		/// Read-only values fixed at creation: SpawnDelay is in seconds, OpeningSpeed becomes the
		/// animator speed, and RarityRoll is passed to the opening effect.
		/// </summary>
		public class CreationParams
		{
			public readonly ItemData ItemData;
			public readonly Vector3 Position;
			public readonly int RarityRoll;
			public readonly float SpawnDelay;
			public readonly float OpeningSpeed;

			public CreationParams(ItemData itemData, Vector3 position, int rarityRoll, float spawnDelay, float openingSpeed)
			{
				ItemData = itemData;
				Position = position;
				RarityRoll = rarityRoll;
				SpawnDelay = spawnDelay;
				OpeningSpeed = openingSpeed;
			}
		}

		[SerializeField, TabGroup("Main")] private Renderer _renderer;
		[SerializeField, TabGroup("Main")] private Animator _animator;
		[SerializeField, TabGroup("Main")] private GameObject _childGameObject;
		[SerializeField, TabGroup("Main")] private Image _itemImage;
		/// <summary>
		/// Offset from the spawn Position to the resting place, e.g. Position (2,0,0) plus (0,1,0)
		/// puts the shard at (2,1,0).
		/// </summary>
		[SerializeField, TabGroup("Main")] private Vector3 _appearAnimationFinalPosition;
		[SerializeField, TabGroup("Main")] public TrailRenderer shardTrailRenderer;
		[SerializeField, TabGroup("Main")] public SourceTable_VFXHelper sourceVfxHelper;

		[SerializeField, TabGroup("Info")] private GameObject _informationButtonGameObject;

		[SerializeField, TabGroup("Level")] private GameObject _levelPanelGameObject;
		[SerializeField, TabGroup("Level")] private TextMeshProUGUI _levelLabel;

		[SerializeField, TabGroup("Amount")] private GameObject _amountPanelGameObject;
		[SerializeField, TabGroup("Amount")] private TextMeshProUGUI _amountLabel;

		[SerializeField, TabGroup("Star")] private GameObject _starPanelGameObject;
		[SerializeField, TabGroup("Star")] private List<Image> _starImages;

		[SerializeField, TabGroup("Quality")] private Image _borderImage;
		[SerializeField, TabGroup("Quality")] private Image _levelPanelImage;
		[SerializeField, TabGroup("Quality")] private Image _amountPanelImage;

		[SerializeField, TabGroup("Shards")] private GameObject _shardsPanelGameObject;
		[SerializeField, TabGroup("Shards")] private Slider _unlockIncompleteSlider;
		[SerializeField, TabGroup("Shards")] private Slider _unlockCompleteSlider;
		[SerializeField, TabGroup("Shards")] private Localize _unlockIncompleteLabel;
		[SerializeField, TabGroup("Shards")] private Localize _unlockCompleteLabel;
		[SerializeField, TabGroup("Shards")] private Material _lockedMaterial;
		[SerializeField, TabGroup("Shards")] private Material _defaultMaterial;

		private CreationParams _creationParams;
		private IGameItemController _gameItemController;
		private IInventoryController _inventoryController;
		private IAssetController _assetController;
		private SignalBus _signalBus;
		private Action _disappearAnimationCallback;
		private static readonly int Key_Appear = Animator.StringToHash("Appear");
		private static readonly int Key_Idle = Animator.StringToHash("Idle");
		private static readonly int Key_Disappear = Animator.StringToHash("Disappear");
		private static readonly int Key_Turn = Animator.StringToHash("Turn");

		[Inject]
		public void Construct(IGameItemController gameItemController, IInventoryController inventoryController, IAssetController assetController,
			SignalBus signalBus, CreationParams creationParams)
		{
			_gameItemController = gameItemController;
			_inventoryController = inventoryController;
			_assetController = assetController;
			_signalBus = signalBus;
			_creationParams = creationParams;
		}

		private void OnEnable()
		{
			// Needs _signalBus set by Construct before the first enable, and is paired with the
			// unsubscribe in OnDisable.
			_signalBus.Subscribe<ViewChangedSignal>(OnViewChangedSignalReceived);
		}

		private void OnDisable()
		{
			_signalBus.Unsubscribe<ViewChangedSignal>(OnViewChangedSignalReceived);
		}

		private IEnumerator Start()
		{
			// The child stays hidden for the whole spawn delay, so nothing is seen before the
			// shard is placed and populated.
			_childGameObject.SetActive(false);
			yield return new WaitForSeconds(_creationParams.SpawnDelay);
			_childGameObject.SetActive(true);

			transform.position = _creationParams.Position;
			SetRarity(_creationParams.RarityRoll);
			SetItem(_creationParams.ItemData);
			PlayAppearAnimation(_creationParams.OpeningSpeed);
		}

		private void SetItem(ItemData itemData)
		{
			// The icon and quality colours come from this looked-up item, while the stars read
			// itemData.GameItemData instead.
			var gsItem = _gameItemController.GetItem(itemData.Id);
			PopulateLevel(itemData);
			PopulateAmount(itemData);
			PopulateItemImage(gsItem);
			PopulateQualityColors(gsItem);
			PopulateStars(itemData);
        }

		private void SetRarity(int rarityRoll)
		{
		}

		private void PopulateItemImage(GSItem gsItem)
		{
			_itemImage.sprite = _assetController.GetItemIcon(gsItem.ItemID);
		}

		private void PopulateLevel(ItemData itemData)
		{
			// A missing level shows as "1", but the level panel is hidden in every case.
			_levelLabel.text = itemData.Level.GetValueOrDefault(1).ToString();
			_levelPanelGameObject.SetActive(false);
		}

		private void PopulateAmount(ItemData itemData)
		{
			_amountLabel.text = itemData.Count.ToString();
		}

		private void PopulateQualityColors(GSItem gsItem)
		{
			// A missing star rating counts as 1 before it is converted to a quality material.
			var itemMaterial = _assetController.GetQualityMaterial(ItemQualityConverter.ConvertStarRating(gsItem.StarRating.GetValueOrDefault(1)));
			_borderImage.material = itemMaterial;
			_levelPanelImage.material = itemMaterial;
			_amountPanelImage.material = itemMaterial;
		}

		private void PopulateStars(ItemData itemData)
		{
			var gsItem = itemData.GameItemData;
			// A missing rating gives 0 here, so every star is hidden; with rating 3 and five
			// images, indices 0 to 2 are shown.
			var quantity = gsItem.StarRating.GetValueOrDefault();
			for (var i = 0; i < _starImages.Count; i++)
			{
				_starImages[i].gameObject.SetActive(i < quantity);
			}
			// Every star gets the same sprite, and here a missing rating counts as 1, unlike the
			// count above.
			_starImages.ForEach(x => x.sprite = _assetController.GetStarSprite(ItemQualityConverter.ConvertStarRating(gsItem.StarRating.GetValueOrDefault(1))));

			// Guard and Pilot items hide the whole star panel, whatever the rating.
			if (itemData.Category == ItemCategory.Guard || itemData.Category == ItemCategory.Pilot)
			{
				_starPanelGameObject.SetActive(false);
				return;
			}

			_starPanelGameObject.SetActive(true);
		}

		private void PlayAppearAnimation(float openingSpeed)
		{
			_animator.SetTrigger(Key_Appear);
			// Scales the whole appear animation; OnPlayAppearAnimationFinished sets it back to 1.
			_animator.speed = openingSpeed;
		}

		public void PlayDisappearAnimation(float delay, Action callback)
		{
			// Snaps to the resting pose before the delay, so the disappear starts from the same
			// place even if the appear did not finish.
			transform.position = _creationParams.Position + _appearAnimationFinalPosition;
			// This sets the child's local position, relative to the shard, back to zero.
			_childGameObject.transform.localPosition = Vector3.zero;
			StartCoroutine(DelayedPlayDisappearAnimation(delay, callback));
		}

		private IEnumerator DelayedPlayDisappearAnimation(float delay, Action callback)
		{
			yield return new WaitForSeconds(delay);
			// Clearing first stops the trail from drawing a streak from old positions; it is
			// switched on here because the appear finish turned it off.
			shardTrailRenderer.Clear();
			shardTrailRenderer.enabled = true;
			// Stored only once the delay is over, for OnPlayDisappearAnimationFinished to invoke.
			_disappearAnimationCallback = callback;
			_animator.SetTrigger(Key_Disappear);
		}

		public void OnPlayAppearAnimationFinished()
		{
			// Restores normal speed, so the idle and disappear states are not played at the
			// opening speed.
			_animator.speed = 1.0f;
			transform.position = _creationParams.Position + _appearAnimationFinalPosition;
			_childGameObject.transform.localPosition = Vector3.zero;
			_animator.SetTrigger(Key_Idle);

			shardTrailRenderer.enabled = false;
            // Plays the opening effect for this rarity roll at the shard's current transform.
            sourceVfxHelper.ObjectOpeningEffect(_creationParams.RarityRoll, transform);
        }

		public void OnPlayDisappearAnimationFinished()
		{
            // If PlayDisappearAnimation never reached its trigger, the callback is null and the
            // shard is just destroyed.
            _disappearAnimationCallback?.Invoke();
			Dispose();
		}

		private void OnViewChangedSignalReceived(ViewChangedSignal signal)
		{
			// Destroys the shard mid-animation, and any pending disappear callback is never
			// called.
			Dispose();
		}

		private void Dispose()
		{
			// Unity destroys the object after the current frame, and OnDisable then drops the
			// signal subscription.
			Destroy(gameObject);
		}

	}
}

/*
 * Displays one reward, either an item or a currency, with rarity styling. The nested Factory
 * creates an entry from a Data holding the parent transform and the reward. Construct attaches the
 * entry to that parent, and Start looks up the scene's VFX helper and fills the visuals. When the
 * appear animation finishes, the entry switches its animator to idle and fires a signal with the
 * rarity and its transform.
 */
using System.Collections.Generic;
using CaldaNex.Interfaces;
using CaldaNex.UI.Animation;
using I2.Loc;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Rewards
{
	public class RewardEntry : MonoBehaviour
	{
		public class Data
		{
			public RectTransform Parent { get; }
			public CaldaNex.Data.Common.Reward Reward { get; }

			public Data(RectTransform parent, CaldaNex.Data.Common.Reward reward)
			{
				Parent = parent;
				Reward = reward;
			}
		}

		/// <summary>
		/// Zenject placeholder factory; the Data argument it receives is injected into Construct.
		/// </summary>
		public class Factory : PlaceholderFactory<Data, RewardEntry>
		{
		}

		#region InspectorVariables

		[TabGroup("Item")]
		[SerializeField]
		private GameObject _itemPanelGameObject;

		[TabGroup("Item")]
		[SerializeField]
		private Common.ItemPanel _itemPanel;

		[TabGroup("Currency")]
		[SerializeField]
		private GameObject _currencyPanelGameObject;

		[TabGroup("Currency")]
		[SerializeField]
		private Image _currencyImage;

		[TabGroup("Category")]
		[SerializeField]
		private Image _categoryImage;

		[TabGroup("Trail")]
		[SerializeField]
		private Image _trailImage;

		[TabGroup("Trail")]
		[SerializeField]
		private CanvasGroup _trailCanvasGroup;

		[TabGroup("Trail")]
		[SerializeField]
		private RectTransform _trailRectTransform;

		[TabGroup("Trail")]
		[SerializeField]
		private List<Material> _trailMaterials;

		[TabGroup("Text")]
		[SerializeField]
		private TextMeshProUGUI _xText;

		[TabGroup("Text")]
		[SerializeField]
		private TextMeshProUGUI _amountText;

		[TabGroup("Star")]
		[SerializeField]
		private GameObject _starPanelGameObject;

		[TabGroup("Star")]
		[SerializeField]
		private List<GameObject> _stars;

		[TabGroup("Rarity")]
		[SerializeField]
		private List<Material> _starQualityMaterials;

		[TabGroup("Rarity")]
		[SerializeField]
		private List<Material> _xTextQualityMaterials;

		[TabGroup("Rarity")]
		[SerializeField]
		private List<Material> _amountTextQualityMaterials;

		[TabGroup("Reference")]
		[SerializeField]
		private Sprite _currencyCategorySprite;

		[TabGroup("Animation")]
		[SerializeField]
		private Animator _animator;

		[TabGroup("Animation")]
		[SerializeField]
		private UIAnimationGroup _appearAnimationGroup;

		[TabGroup("Animation")]
		[SerializeField]
		private UIAnimationGroup _disappearAnimationGroup;

		#endregion InspectorVariables

		#region PrivateVariables

		private SignalBus _signalBus;
		private IRewardAssetService _rewardAssetService;
		private Data _data;
		private SourceTable_VFXHelper _vfxHelper;

		#endregion PrivateVariables

		#region PublicProperties

		public UIAnimationGroup AppearAnimationGroup => _appearAnimationGroup;
		public UIAnimationGroup DisappearAnimationGroup => _disappearAnimationGroup;

		#endregion PublicProperties

		#region Unity

		[Inject]
		public void Construct(SignalBus signalBus, Data data, IRewardAssetService rewardAssetService)
		{
			_signalBus = signalBus;
			_rewardAssetService = rewardAssetService;
			_data = data;
			// Passing false keeps the local position, rotation and scale instead of preserving
			// world placement; scale is then forced to one.
			transform.SetParent(data.Parent, false);
			transform.localScale = Vector3.one;
		}

		private void Start()
		{
			// This may find nothing; Populate checks for null before triggering the rarity effect.
			_vfxHelper = FindObjectOfType<SourceTable_VFXHelper>();
			Populate(_data.Reward);
		}

		#endregion Unity

		#region PublicMethods

		public void OnAppearAnimationFinished()
		{
			_animator.enabled = true;
			_animator.SetTrigger("Idle");

			// A reward without a rarity roll reports rarity 0.
			_signalBus.Fire(new RewardEntryAppearAnimationFinishedSignal(_data.Reward.RarityRoll.GetValueOrDefault(), transform));
		}

		public void OnDisappearAnimationStarted()
		{
			_animator.enabled = false;
		}

		#endregion PublicMethods

		#region PrivateMethods

		private void Populate(CaldaNex.Data.Common.Reward reward)
		{
			// Both panels start hidden, so a reward that is neither an item nor a currency shows
			// neither.
			_itemPanelGameObject.SetActive(false);
			_currencyPanelGameObject.SetActive(false);

			switch (reward)
			{
				case CaldaNex.Data.Common.ItemReward _:
					PopulateAsItemReward(reward as CaldaNex.Data.Common.ItemReward);
					break;
				case CaldaNex.Data.Common.CurrencyReward _:
					PopulateAsCurrencyReward(reward as CaldaNex.Data.Common.CurrencyReward);
					break;
			}

			// A rarity sets the trail, star and text materials and plays the drop effect; without
			// one the trail is hidden.
			if (reward.RarityRoll.HasValue)
			{
				PopulateRarity(reward.RarityRoll.GetValueOrDefault());

				if (_vfxHelper != null)
				{
					_vfxHelper.DropRarityEffect(reward.RarityRoll.GetValueOrDefault(), transform);
				}
			}
			else
			{
				_trailImage.gameObject.SetActive(false);
			}
		}

		private void PopulateAsItemReward(CaldaNex.Data.Common.ItemReward itemReward)
		{
			_itemPanelGameObject.SetActive(true);
			_amountText.text = itemReward.Count.ToString();
			// The category icon is looked up by item id through the reward asset service.
			_categoryImage.sprite = _rewardAssetService.GetItemCategoryIcon(itemReward.Id);
			_itemPanel.Populate(itemReward);
		}

		private void PopulateAsCurrencyReward(CaldaNex.Data.Common.CurrencyReward currencyReward)
		{
			_currencyPanelGameObject.SetActive(true);
			_categoryImage.sprite = _currencyCategorySprite;
			// Currency entries hide _xText and show only the amount.
			_xText.gameObject.SetActive(false);
			_currencyImage.sprite = _rewardAssetService.GetCurrencyIcon(currencyReward.CurrencyType);
			_amountText.text = currencyReward.Amount.ToString();
		}

		private void PopulateRarity(int rarityValue)
		{
			// Every material list here is indexed by rarity, so each needs at least rarityValue +
			// 1 entries or the lookup throws.
			_trailImage.material = _trailMaterials[rarityValue];
			_starPanelGameObject.SetActive(true);

			// Rarity 0 and 1 share a 30-unit trail width, and width grows by 20 per step up to 90
			// at rarity 4, with alpha 1, 0.7, 0.8, 0.9 and 1. Values outside 0 to 4 keep the
			// current width and alpha.
			switch (rarityValue)
			{
				case 0:
					_trailCanvasGroup.alpha = 1f;
					_trailRectTransform.sizeDelta = new Vector2(30f, _trailRectTransform.sizeDelta.y);

					break;
				case 1:
					_trailRectTransform.sizeDelta = new Vector2(30f, _trailRectTransform.sizeDelta.y);
					_trailCanvasGroup.alpha = 0.7f;

					break;
				case 2:
					_trailRectTransform.sizeDelta = new Vector2(50f, _trailRectTransform.sizeDelta.y);
					_trailCanvasGroup.alpha = 0.8f;

					break;
				case 3:
					_trailRectTransform.sizeDelta = new Vector2(70f, _trailRectTransform.sizeDelta.y);
					_trailCanvasGroup.alpha = 0.9f;

					break;
				case 4:
					_trailRectTransform.sizeDelta = new Vector2(90f, _trailRectTransform.sizeDelta.y);
					_trailCanvasGroup.alpha = 1f;

					break;
			}

			// Stars get the rarity material but are all deactivated here, even though the star
			// panel itself was just enabled.
			_stars.ForEach(x =>
			{
				x.GetComponent<Image>().material = _starQualityMaterials[rarityValue];
				x.gameObject.SetActive(false);
			});
			_xText.fontMaterial = _xTextQualityMaterials[rarityValue];
			_amountText.fontMaterial = _amountTextQualityMaterials[rarityValue];
		}
		#endregion PrivateMethods
	}
}

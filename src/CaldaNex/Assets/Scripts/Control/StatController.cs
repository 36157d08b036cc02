/*
 * Turns item and unit stats into display strings and stat cards placed under RectTransform
 * containers, and computes the combined stats of squads of units. Unit stats are first built
 * locally from the cloud-sync caches of base stats and modifiers. If any unit cannot be built that
 * way, the whole batch is requested through _gamesparksController instead, and the results arrive
 * later through a callback. Results from both paths are stored in _cachedUnitStats, which the
 * useCache overload reads and ClearUnitsStatsCache empties. For display, stats are flattened into
 * NameValueCollections of formatted strings, optionally compared pair by pair with CompareStats,
 * and each entry is handed to the CardStat factory, one container per entry in order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using CaldaNex.Control;
using CaldaNex.Data;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Squads;
using CaldaNex.Data.UI;
using CaldaNex.Extensions;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using UnityEngine;
using Zenject;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Responses;

namespace CaldaNex.Assets.Scripts.Control
{
	public class StatController : IStatController
	{
		/// <summary>
		/// Used for modifier stats. P0 multiplies by 100 and rounds to a whole percent, so 0.125
		/// shows as about 13 with a culture-dependent percent sign. CompareStats strips spaces and
		/// "%" before it parses.
		/// </summary>
		private const string percentFormat = "P0";
		/// <summary>
		/// Rounds to a whole number with no decimals, so 12.6 shows as "13" and 0.3 shows as "0".
		/// </summary>
		private const string standardFormat = "0";

		private readonly SignalBus                   _signalBus;
		private readonly ILocalizationController     _localizationController;
		private readonly IGameItemController         _gameItemController;
		private readonly ICloudSyncController        _cloudSyncController;
		private readonly GamesparksController        _gamesparksController;
		private readonly CardStat.Factory            _statFactory;
		private readonly ItemLevelingCalculator      _calculator;

		private readonly List<string>                                     StatKeys = new List<string>
		{
			"health",
			"defense",
			"kinetic",
			"energy",
			"hitChance",
			"evadeChance",
			"fcharge",
			"fusion",
			"speed",
			"critChance",
			"critModifier",
			"critShield",
			"counterChance",
			"counterModifier",
			"counterShield"
		};

		/// <summary>
		/// Holds the last combined stats computed for each unit, whichever path produced them. It
		/// is read only by the useCache overload and lasts until ClearCache. Key equality follows
		/// Unit's own Equals and GetHashCode.
		/// </summary>
		private readonly Dictionary<Unit, GSItem.Stats> _cachedUnitStats = new Dictionary<Unit, GSItem.Stats>();

		[Inject]
		public StatController(SignalBus signalBus, ILocalizationController localizationController,
			GamesparksController gamesparksController, IGameItemController gameItemController,
			CardStat.Factory cardStatFactory, ICloudSyncController cloudSyncController)
		{
			// Built here rather than injected, so each StatController has its own calculator.
			_calculator = new ItemLevelingCalculator();
			_signalBus = signalBus;
			_cloudSyncController = cloudSyncController;
			_statFactory = cardStatFactory;
			_localizationController = localizationController;
			_gamesparksController = gamesparksController;
			_gameItemController = gameItemController;
		}

		/// <summary>
		/// Each lookup passes the stat key, such as "critChance", with a fixed section path. The
		/// three lookups differ only in that path.
		/// </summary>
		public string GetStatName(string statIdentifier) 
			=> _localizationController.GetTranslation(statIdentifier, "Common/Stat/Name");

		public string GetStatDescription(string statIdentifier)
			=> _localizationController.GetTranslation(statIdentifier, "Common/Stat/Desc");

		public string GetStatTooltip(string statIdentifier)
			=> _localizationController.GetTranslation(statIdentifier, "Tooltips/Stat");	
		
		/// <summary>
		/// Normalizes two display strings in place and classifies their difference. LessThan means
		/// the right value is larger, and CompareCollections shows it as a gain. Example: "10 %"
		/// and "25 %" give LessThan with delta 15, and come back as "10 %" and "25 %".
		/// </summary>
		public bool CompareStats(string statKey, ref string first, ref string second,
			out StatComparer.ComparisonResult result, out string deltaValue)
		{
			result = StatComparer.ComparisonResult.Equal;
			deltaValue = string.Empty;
			
			// A missing value counts as zero.
			first = first ?? "0";
			second = second ?? "0";
			// Removing spaces and "%" lets "15 %" and "15%" both compare as "15".
			var leftNum = first.Replace(" ", "").Replace("%", "").Trim();
			var rightNum = second.Replace(" ", "").Replace("%", "").Trim();

			// When both sides are zero, result stays Equal with no delta, but a percent suffix is
			// still restored.
			if (leftNum == rightNum && leftNum == "0")
			{
				if (first.Contains("%") || second.Contains("%"))
				{
					leftNum += " %";
					rightNum += " %";
				}

				first = leftNum;
				second = rightNum;

				return true;
			}
			
			// This compares strings first. "5" and "5.0" differ here, then parse to the same
			// float, and Mathf.Approximately leaves the result Equal.
			if (leftNum != rightNum)
			{
				// Only the right side is non-zero. For example, "0" against "12" gives Removed and
				// "0" against "-3" gives Added.
				if (leftNum == "0" && rightNum != "0")
				{
					// If the parse fails, rNum stays 0, which takes the Removed branch.
					float.TryParse(rightNum, out var rNum);
					
					if (rNum < 0)
						result = StatComparer.ComparisonResult.Added;
					else
						result = StatComparer.ComparisonResult.Removed;
				}
				else if (rightNum == "0" && leftNum != "0")
				{
					float.TryParse(leftNum, out var lNum);
					
					if (lNum < 0)
						result = StatComparer.ComparisonResult.Removed;
					else
						result = StatComparer.ComparisonResult.Added;
				}
				else
				{
					float.TryParse(leftNum, out var lNum);
					float.TryParse(rightNum, out var rNum);

					// The delta is truncated, not rounded. For example, 7.9 against 10 gives |2.1|
					// cast to long, which is 2, before FormatStatsNumber.
					if (!Mathf.Approximately(lNum, rNum))
					{
						result = lNum < rNum ? StatComparer.ComparisonResult.LessThan : StatComparer.ComparisonResult.GreaterThan;
						deltaValue = ((long) Mathf.Abs(rNum - lNum)).FormatStatsNumber();
					}
				}
			}

			// If either side had a percent sign, both sides get " %", so a plain "0" paired with
			// "5%" becomes "0 %".
			if (first.Contains("%") || second.Contains("%"))
			{
				leftNum += " %";
				rightNum += " %";
			}

			first = leftNum;
			second = rightNum;

			return true;
		}

		/// <summary>
		/// Keeps only non-null units that have a pilot, a guard and are fully equipped. If none
		/// remain, the callback gets null. The callback runs synchronously when the local path
		/// succeeds, and later when the remote request answers.
		/// </summary>
		public void CalculateUnitsStats(List<Unit> units, Action<List<GSItem.UnitIndexStatsData>> calculateCallback)
		{
			var validUnits = new List<Unit>();
			
			if (units == null)
			{
				calculateCallback?.Invoke(null);
				return;
			}

			foreach (var unit in units)
			{
				if (unit == null) continue;
				if (!unit.Pilot.HasValue) continue;
				if (!unit.Guard.HasValue) continue;
				if (unit.IsFullyEquipped) validUnits.Add(unit);
			}
			
			if (validUnits.Count == 0)
			{
				calculateCallback?.Invoke(null);
				return;
			}

			// Returns true only when every valid unit was computed locally and the callback has
			// already run.
			if (CalculateStatsFromCloudsync(calculateCallback, validUnits)) return;

			// The response's unitIndex values are used as positions in validUnits, not in the
			// caller's original list.
			_gamesparksController.CalculateUnitStats(validUnits,
				x => 	OnUnitStatsCalculated(x, validUnits, calculateCallback),
				y => 	OnStatCalculationError(y, calculateCallback)
			);
		}

		/// <summary>
		/// This is all-or-nothing: the first unit that cannot be computed stops the loop and
		/// returns false. Units computed before that point have already been written to
		/// _cachedUnitStats.
		/// </summary>
		private bool CalculateStatsFromCloudsync(Action<List<GSItem.UnitIndexStatsData>> calculateCallback,
			List<Unit> validUnits)
		{
			var modifiers = _cloudSyncController.QueryCacheWhere<StatsModifiersCache, GSItem.Stats>(x => x != null);
			var baseStats = _cloudSyncController.QueryCacheWhere<BaseStatsStructuresCache, GSItem.Stats>(x => x != null);

			// With no modifier or base-stat entries in the cache, nothing can be computed locally.
			if (modifiers == null || baseStats == null)
				return false;

			if (modifiers.Count == 0 || baseStats.Count  == 0)
				return false;

			var misCached = false;
			var returnValues = new List<GSItem.UnitIndexStatsData>();
			for (var i = 0; i < validUnits.Count; i++)
			{
				var stats = GetUnitStats(validUnits[i], modifiers, baseStats);

				if (stats == null)
				{
					misCached = true;
					break;
				}
				
				// On this path unitIndex is the unit's own Index property.
				var item = new GSItem.UnitIndexStatsData
					{unitIndex = validUnits[i].Index, stats = stats};
				
				returnValues.Add(item);
				
				CacheUnitStats(validUnits[i], stats);
			}

			if (!misCached)
			{
				calculateCallback?.Invoke(returnValues);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Sums the leveled base stats of every non-modifier item, then adds the sum of all
		/// modifier items multiplied by that base. If the Stats operators work field by field, a
		/// base health of 1000 with modifiers of 0.1 gives 1100. Null means the unit cannot be
		/// built from the cache.
		/// </summary>
		private GSItem.Stats GetUnitStats(Unit unit, IList<GSItem.Stats> modifiers, IList<GSItem.Stats> baseStats)
		{
			GSItem.Stats combined = null;

			if (!unit.IsFullyEquipped)
				return null;
			
			var modData = new List<GSItem.Stats>();
			
			foreach (var itemData in unit.GetItemDataEnumerator())
			{
				// An empty slot makes the whole unit uncomputable here.
				if (!itemData.HasValue)
					return null;

				
				var item = itemData.Value;
				
				GSItem.Stats sModifier = null;
				
				// Item data lacking a name or item ID is reloaded from the game item controller by
				// id before its stat fields are read.
				if (!item.GameItemData.NameID.HasValue || !item.GameItemData.ItemID.HasValue)
					item.GameItemData = _gameItemController.GetItem(item.Id);

				// Only the first modifier ID is used. A modifier item never contributes base
				// stats, and one whose modifier is absent from the cache is skipped without
				// failing the unit.
				if (item.GameItemData.StatsModifierIDs != null && item.GameItemData.StatsModifierIDs.Any())
				{
					
					var id = item.GameItemData.StatsModifierIDs.FirstOrDefault();
					sModifier = modifiers?.FirstOrDefault(x => x.statsStructureID == id);

					if (sModifier != null)
						modData.Add(sModifier);

					continue;
				}				
				
				// A null or negative BaseStatsID leaves sModifier null, and the check below then
				// rejects the unit.
				if (item.GameItemData.BaseStatsID != null && item.GameItemData.BaseStatsID >= 0)
				{
					// Upgrades are matched to this item's id. A missing level is passed as 1, for
					// both the level arguments.
					var upgrades = _cloudSyncController.QueryCache<UpgradeDetailsCache,UpgradeDetails>(x => x.itemID == item.Id); 
					// A missing level is treated as 1, as in GetItemStats.
					sModifier = _calculator.CalculateStats(item.GameItemData.BaseStats, upgrades, item.Level.GetValueOrDefault(1), item.Level.GetValueOrDefault(1));
				}

				if (sModifier == null)
					return null;

				// The first base-stat item seeds the total, and later ones are added to it.
				if (combined == null)
					combined = sModifier;
				else
					combined += sModifier;
			}

			// If no item supplied base stats, combined stays null, modifiers are ignored and null
			// is returned.
			if (combined != null)
			{
				GSItem.Stats modAdds = null;
				for (var i = 0; i < modData.Count; i++)
				{
					if (modAdds == null)
						modAdds = modData[i];
					else
						modAdds += modData[i];
				}

				if (modAdds != null)
					combined += (combined * modAdds);
			}

			return combined;
		}

		/// <summary>
		/// The cache is used only when useCache is set and every unit in the list has a non-null
		/// entry. Otherwise the whole list is recomputed. An empty list with useCache set yields an
		/// empty list rather than null.
		/// </summary>
		public void CalculateUnitsStats(List<Unit> units, Action<List<GSItem.UnitIndexStatsData>> calculateCallback, bool useCache)
		{
			var cached = true;

			foreach (var unit in units)
			{
				if (useCache && IsUnitStatsCached(unit)) continue;
				cached = false;
				break;
			}

			if (useCache && cached)
			{
				// Cached entries are reported by position in units, without the filtering the
				// other overload applies.
				calculateCallback?.Invoke(GetCachedData(units));
			}
			else
			{
				CalculateUnitsStats(units, calculateCallback);
			}
		}

		public void ClearUnitsStatsCache()
		{
			ClearCache();
		}

		/// <summary>
		/// With includeAll, all fifteen stats are listed, or fifteen zeros when stats is null.
		/// Without it, only non-zero stats are listed. Each value takes the next container, so with
		/// three containers and five stats only the first three appear.
		/// </summary>
		public void PopulateStats(RectTransform[] containers, GSItem.Stats stats, bool includeAll)
		{
			ClearStats(containers);
			
			var collection = new NameValueCollection();
			if (includeAll)
			{
				if (stats == null)
				{
					GetAllStatsValuesZero(collection);
				}
				else
				{
					GetAllStatsValues(stats, collection);
				}
			}
			else
			{
				GetStatsValues(stats, collection);
			}
			
			var c = 0;
			for (var i = 0; i < collection.Count; i++)
			{
				var key = collection.GetKey(i);
				var values = collection.GetValues(key);
				
				if (values == null)
					continue;

				// Once the containers run out, the remaining keys are still visited but produce no
				// cards.
				if (c >= containers.Length)
					continue;
				
				foreach (var value in values)
				{
					var data = new CardStat.Data(key, value, StatComparer.ComparisonResult.Equal, "", containers[c]);
					_statFactory.Create(data);
					c++;
				}
			}
		}

		/// <summary>
		/// Children are removed last to first. Object.Destroy only takes effect at the end of the
		/// frame, so old cards linger beside new ones until then.
		/// </summary>
		public void ClearStats(RectTransform[] containers)
		{
			for (var c = 0; c < containers.Length; c++)
			{
				for (var o = containers[c].childCount-1; o >= 0; o--) 
					UnityEngine.Object.Destroy(containers[c].GetChild(o).gameObject);
			}
		}

		/// <summary>
		/// Does not clear the containers first. It renders the caller's collection with the same
		/// one-container-per-value rule.
		/// </summary>
		public void PopulateStats(RectTransform[] containers, NameValueCollection collection)
		{
			if (collection == null || containers == null) return;
			
			var c = 0;
			for (var i = 0; i < collection.Count; i++)
			{
				var key = collection.GetKey(i);
				var values = collection.GetValues(key);
				if (values == null)
					continue;

				if (c >= containers.Length)
					continue;
				
				foreach (var value in values)
				{
					var data = new CardStat.Data(key, value, StatComparer.ComparisonResult.Equal, "", containers[c]);
					_statFactory.Create(data);
					c++;
				}
			}
		}

		/// <summary>
		/// Item data lacking an item ID is loaded before the category check reads it.
		/// </summary>
		private bool IsGuardOrPilot(ItemData itemData)
		{
			if(!itemData.GameItemData.ItemID.HasValue)
				itemData.GameItemData = _gameItemController.GetItem(itemData);	
			return itemData.Category == ItemCategory.Guard || itemData.Category == ItemCategory.Pilot;
		}

		private GSItem.Stats GetStats(ItemData itemData) => 
			GetItemStats(itemData);

		/// <summary>
		/// Shows each stat that is non-zero on either item, compared left against right. A stat
		/// missing on one side is compared as "0".
		/// </summary>
		public void PopulateLeveledStats(RectTransform[] statContainers, ItemData itemData, ItemData value)
		{
			var leftCollection = new NameValueCollection();
			GetStatsValues(GetStats(itemData), leftCollection);

			var rightCollection = new NameValueCollection();
			GetStatsValues(GetStats(value), rightCollection);

			if (leftCollection == null || statContainers == null) return;
			
			// The union keeps the left keys in order, then appends keys found only on the right.
			var totalList = leftCollection.AllKeys.Union(rightCollection.AllKeys).ToList();

			ClearStats(statContainers);
			CompareCollections(statContainers, totalList, leftCollection, rightCollection);
		}
		
		/// <summary>
		/// Shows only the non-zero stats of the given object, without comparison.
		/// </summary>
		public void PopulateStats(RectTransform[] statContainers, GSItem.Stats item) 
		{
			ClearStats(statContainers);

			PopulateStats(statContainers, item, false);
		}
		
		/// <summary>
		/// The item is first resolved to stats by GetItemStats.
		/// </summary>
		public void PopulateStats(RectTransform[] statContainers, ItemData itemData)
		{
			ClearStats(statContainers);

			PopulateStats(statContainers, GetStats(itemData), false);
		}

		/// <summary>
		/// Shows each stat that is non-zero on either item, in union order, as in
		/// PopulateLeveledStats.
		/// </summary>
		public void PopulateStats(RectTransform[] statContainers, ItemData itemData, ItemData value)
		{
			var leftCollection = new NameValueCollection();
			GetStatsValues(GetStats(itemData), leftCollection);

			var rightCollection = new NameValueCollection();
			GetStatsValues(GetStats(value), rightCollection);

			if (leftCollection == null || statContainers == null) return;
			
			var zeroCollection = new NameValueCollection();
			var totalList = leftCollection.AllKeys.Union(rightCollection.AllKeys).ToList();

			foreach (var c in zeroCollection.AllKeys)
			{
				if (!totalList.Contains(c))
					totalList.Add(c);
			}
			
			ClearStats(statContainers);
			CompareCollections(statContainers, totalList, leftCollection, rightCollection);
		}

		/// <summary>
		/// Compares only non-zero stats and shows no delta text.
		/// </summary>
		public void PopulateStats(RectTransform[] statContainers, GSItem.Stats item, GSItem.Stats value)
		{
			PopulateStats(statContainers, item, value, false, false);
		}

		/// <summary>
		/// Every one of the fifteen keys becomes a row candidate. The order is the left non-zero
		/// keys, then the keys new on the right, then the remaining zero keys in fixed order. For
		/// example, left {health, speed} with right {defense} gives health, speed, defense,
		/// kinetic, energy, and so on.
		/// </summary>
		public void PopulateStats(RectTransform[] statContainers, ItemData itemData, ItemData value, bool includeAll, bool includeDelta)
		{
			var leftCollection = new NameValueCollection();
			GetStatsValues(GetStats(itemData), leftCollection);

			var rightCollection = new NameValueCollection();
			GetStatsValues(GetStats(value), rightCollection);

			if (statContainers == null) return;
			
			var zeroCollection = new NameValueCollection();
			GetAllStatsValuesZero(zeroCollection);
			
			var totalList = leftCollection.AllKeys.Union(rightCollection.AllKeys).ToList();

			foreach (var c in zeroCollection.AllKeys)
			{
				if (!totalList.Contains(c))
					totalList.Add(c);
			}
			
			ClearStats(statContainers);
			CompareCollections(statContainers, totalList, leftCollection, rightCollection, includeAll, includeDelta);
		}

		/// <summary>
		/// includeAll changes only the left side, which then lists all fifteen values. The right
		/// side always lists only its non-zero stats.
		/// </summary>
		public void PopulateStats(RectTransform[] statContainers, GSItem.Stats item, GSItem.Stats value, bool includeAll, bool includeDelta)
		{
			var leftCollection = new NameValueCollection();
			if (includeAll)
			{
				GetAllStatsValues(item, leftCollection);
			}
			else
			{
				GetStatsValues(item, leftCollection);
			}

			var rightCollection = new NameValueCollection();
			GetStatsValues(value, rightCollection);

			if (statContainers == null) return;
			
			var zeroCollection = new NameValueCollection();
			GetAllStatsValuesZero(zeroCollection);
			
			var totalList = leftCollection.AllKeys.Union(rightCollection.AllKeys).ToList();

			foreach (var c in zeroCollection.AllKeys)
			{
				if (!totalList.Contains(c))
					totalList.Add(c);
			}
			
			ClearStats(statContainers);
			CompareCollections(statContainers, totalList, leftCollection, rightCollection, includeAll, includeDelta);
		}

		/// <summary>
		/// Builds one card per key and value pair and shows the normalized left value styled by the
		/// comparison result. Collections built in this class hold one value per key, so the
		/// pairing is one to one. Cards stop once the containers run out.
		/// </summary>
		private void CompareCollections(RectTransform[] statContainers, List<string> keys, NameValueCollection left, 
			NameValueCollection right,  bool includeAll = false, bool includeDelta = false)
		{
			var count = 0;
			foreach (var key in keys)
			{
				if (count >= statContainers.Length)
					continue;

				var leftValues = left.GetValues(key);
				var rightValues = right.GetValues(key);
				
				// A key missing on one side compares as "0", which CompareStats turns into Added
				// or Removed.
				leftValues = leftValues ?? new[]{"0"};
				rightValues = rightValues ?? new[]{"0"};
				
				for (var v = 0; v < leftValues.Length; v++)
				{
					var leftStat = leftValues[v];
					var rightStat = rightValues[v];

					var result = StatComparer.ComparisonResult.LessThan;
					string delta = string.Empty;

					// The non-short-circuit | makes CompareStats always run, so leftStat and
					// rightStat are normalized and result is set even when includeAll is true.
					if (!(CompareStats(key, ref leftStat, ref rightStat, out result, out delta) | includeAll)) continue;
				
					var data = new CardStat.Data(key, leftStat, result, includeDelta ? delta : string.Empty,
						statContainers[count]);

					switch (result)
					{
						case StatComparer.ComparisonResult.Equal:
							_statFactory.Create(data).SetAsEqual();
							break;
						case StatComparer.ComparisonResult.LessThan:
							_statFactory.Create(data).SetAsGain();
							break;
						case StatComparer.ComparisonResult.GreaterThan:
							_statFactory.Create(data).SetAsLoss();
							break;
						case StatComparer.ComparisonResult.Added:
							_statFactory.Create(data).SetAsAdded();
							break;
						case StatComparer.ComparisonResult.Removed:
							_statFactory.Create(data).SetAsRemoved();
							break;
						default:
							// Any enum value outside the five handled cases throws instead of
							// producing an unstyled card.
							throw new ArgumentOutOfRangeException();
					}
					
					count ++;
				}
			}
		}
		
		/// <summary>
		/// With isPibs, empty slots are left out of the average. Otherwise they count as 0 stars,
		/// which lowers it. A unit with no filled slots gives 0 on the isPibs path.
		/// </summary>
		public float CalculateUnitStarRating(Unit unit, bool isPibs)
		{
			if (unit == null) return 0f;
			// Missing star ratings count as 0. DefaultIfEmpty lets Average return 0 instead of
			// throwing when no slot is filled. For example, slots 4, 5 and empty give (4+5)/2 =
			// 4.5 here.
			if (isPibs) return (float) unit.GetItemDataEnumerator().Where(x => x.HasValue).Select(y => _gameItemController.GetItem(y).StarRating.GetValueOrDefault(0)).DefaultIfEmpty().Average();
			// The same slots give (4+5+0)/3 = 3 here.
			return (float) unit.GetItemDataEnumerator().Select(x => x.HasValue ? _gameItemController.GetItem(x).StarRating.GetValueOrDefault(0) : 0).Average();
		}

		/// <summary>
		/// Always adds all fifteen keys in a fixed order, with null fields shown as 0. The format
		/// depends only on whether the stats are a modifier.
		/// </summary>
		public void GetAllStatsValues(GSItem.Stats item, NameValueCollection collection)
		{
			if (item == null) return;
			
			// Modifier formatting applies only when the flag is present and true.
			var ismod = item.isStatsModifier.HasValue && item.isStatsModifier.GetValueOrDefault();
			
			collection.Add("health", FormatNumber(item.health.GetValueOrDefault(0f), false, ismod));
			collection.Add("defense", FormatNumber(item.defense.GetValueOrDefault(0f), false, ismod));
			collection.Add("kinetic", FormatNumber(item.kinetic.GetValueOrDefault(0f), false, ismod));
			collection.Add("energy", FormatNumber(item.energy.GetValueOrDefault(0f), false, ismod));
			collection.Add("hitChance", FormatNumber(item.hitChance.GetValueOrDefault(0f), false, ismod));
			collection.Add("evadeChance", FormatNumber(item.evadeChance.GetValueOrDefault(0f), false, ismod));
			collection.Add("fcharge", FormatNumber(item.fcharge.GetValueOrDefault(0f), false, ismod));
			collection.Add("fusion", FormatNumber(item.fusion.GetValueOrDefault(0f), false, ismod));
			collection.Add("speed", FormatNumber(item.speed.GetValueOrDefault(0f), false, ismod));
			collection.Add("critChance", FormatNumber(item.critChance.GetValueOrDefault(0f), false, ismod));
			collection.Add("critModifier", FormatNumber(item.critModifier.GetValueOrDefault(0f), false, ismod));
			collection.Add("critShield", FormatNumber(item.critShield.GetValueOrDefault(0f), false, ismod));
			collection.Add("counterChance", FormatNumber(item.counterChance.GetValueOrDefault(0f), false, ismod));
			collection.Add("counterModifier", FormatNumber(item.counterModifier.GetValueOrDefault(0f), false, ismod));
			collection.Add("counterShield", FormatNumber(item.counterShield.GetValueOrDefault(0f), false, ismod));
		}

		/// <summary>
		/// Uses the same keys and order as GetAllStatsValues. The "0" strings are the value
		/// CompareStats treats as empty.
		/// </summary>
		private void GetAllStatsValuesZero(NameValueCollection collection)
		{
			collection.Add("health", "0");
			collection.Add("defense", "0");
			collection.Add("kinetic", "0");
			collection.Add("energy", "0");
			collection.Add("hitChance", "0");
			collection.Add("evadeChance", "0");
			collection.Add("fcharge", "0");
			collection.Add("fusion", "0");
			collection.Add("speed", "0");
			collection.Add("critChance", "0");
			collection.Add("critModifier", "0");
			collection.Add("critShield", "0");
			collection.Add("counterChance", "0");
			collection.Add("counterModifier", "0");
			collection.Add("counterShield", "0");
		}

		/// <summary>
		/// Only non-zero fields are added. A field of 0.3 in a non-modifier is still included and
		/// displays as "0".
		/// </summary>
		public void GetStatsValues(GSItem.Stats item, NameValueCollection holder)
		{
			if (item == null) return;
			var stats = item;
			var ismod = item.isStatsModifier.HasValue && item.isStatsModifier.GetValueOrDefault();
			
			if (stats.health.GetValueOrDefault(0f) != 0f)
				holder.Add("health", FormatNumber(stats.health, false, ismod));
			if (stats.defense.GetValueOrDefault(0f) != 0f)
				holder.Add("defense", FormatNumber(stats.defense, false, ismod));
			if (stats.kinetic.GetValueOrDefault(0f) != 0f)
				holder.Add("kinetic", FormatNumber(stats.kinetic, false, ismod));
			if (stats.energy.GetValueOrDefault(0f) != 0f)
				holder.Add("energy", FormatNumber(stats.energy, false, ismod));
			if (stats.hitChance.GetValueOrDefault(0f) != 0f)
				holder.Add("hitChance", FormatNumber(stats.hitChance, true, ismod));
			if (stats.evadeChance.GetValueOrDefault(0f) != 0f)
				holder.Add("evadeChance", FormatNumber(stats.evadeChance, true, ismod));
			if (stats.fcharge.GetValueOrDefault(0f) != 0f)
				holder.Add("fcharge", FormatNumber(stats.fcharge, false, ismod));
			if (stats.fusion.GetValueOrDefault(0f) != 0f)
				holder.Add("fusion", FormatNumber(stats.fusion, false, ismod));
			if (stats.speed.GetValueOrDefault(0f) != 0f)
				holder.Add("speed", FormatNumber(stats.speed, false, ismod));
			if (stats.critChance.GetValueOrDefault(0f) != 0f)
				holder.Add("critChance", FormatNumber(stats.critChance, true, ismod));
			if (stats.critModifier.GetValueOrDefault(0f) != 0f)
				holder.Add("critModifier", FormatNumber(stats.critModifier, false, ismod));
			if (stats.critShield.GetValueOrDefault(0f) != 0f)
				holder.Add("critShield", FormatNumber(stats.critShield, false, ismod));
			if (stats.counterChance.GetValueOrDefault(0f) != 0f)
				holder.Add("counterChance", FormatNumber(stats.counterChance, true, ismod));
			if (stats.counterModifier.GetValueOrDefault(0f) != 0f)
				holder.Add("counterModifier",  FormatNumber(stats.counterModifier, false, ismod));
			if (stats.counterShield.GetValueOrDefault(0f) != 0f)
				holder.Add("counterShield", FormatNumber(stats.counterShield, false, ismod));
		}

		/// <summary>
		/// Guard and pilot items return their first stats modifier, which is null if they have
		/// none. Other items get their base stats leveled by the calculator with their cached
		/// upgrades, and a missing level counts as 1.
		/// </summary>
		public GSItem.Stats GetItemStats(ItemData itemData)
		{
			if(!itemData.GameItemData.ItemID.HasValue)
				itemData.GameItemData = _gameItemController.GetItem(itemData);	
			if (IsGuardOrPilot(itemData))
				return itemData.GameItemData.StatsModifiers.FirstOrDefault();
			
			var upgradeDetails = _cloudSyncController.QueryCache<UpgradeDetailsCache,UpgradeDetails>(x => x.itemID == itemData.Id);
			
			return _calculator.CalculateStats(itemData.GameItemData.BaseStats, upgradeDetails, itemData.Level.GetValueOrDefault(1), itemData.Level.GetValueOrDefault(1));
		}

		private void StandardizeStats(ref string[] left, ref string[] right)
		{
			var leftStat = left.FirstOrDefault();
			var rightStat = right.FirstOrDefault();

			left = left ?? new[]{"0"};
			right = right ?? new[]{"0"};

			leftStat = left.FirstOrDefault();
			rightStat = right.FirstOrDefault();

			left = new[]{leftStat};
			right = new[]{rightStat};
		}

		/// <summary>
		/// A null value counts as 0. A modifier value of 0.25 shows as 25 with a percent sign,
		/// while a non-modifier 0.25 shows as "0".
		/// </summary>
		private static string FormatNumber(float? value, bool isChance, bool isMod) => 
			(value ?? 0f).ToString(isMod ? percentFormat : standardFormat);
		
		/// <summary>
		/// Shows the error in a notice popup, then reports null so the caller is not left waiting.
		/// </summary>
		private void OnStatCalculationError(GSError error, Action<List<GSItem.UnitIndexStatsData>> calculateCallback)
		{
			_signalBus.Fire(new NoticePopup.Signal(ButtonTextId.Ok, error));
			calculateCallback?.Invoke(null);
		}

		/// <summary>
		/// Each returned entry is cached against the unit at position unitIndex in the list passed
		/// in. The Complete blocker signal fires only after the callback has run.
		/// </summary>
		private void OnUnitStatsCalculated(GetUnitStatsResponse response, List<Unit> units, Action<List<GSItem.UnitIndexStatsData>> calculateCallback)
		{
			// A response with no list fires a failed blocker signal and reports null, and nothing
			// is cached.
			if(response.UnitStatList == null)
			{
				_signalBus.Fire(new Blocker.Signal(Blocker.Source.GameSparks, Blocker.Status.Failed, this.GetType().Name));
				calculateCallback?.Invoke(null);
				return;
			}

			foreach (var item in response.UnitStatList)
			{
				CacheUnitStats(units[item.unitIndex], item.stats);
			}
			
			calculateCallback?.Invoke(response.UnitStatList);
			_signalBus.Fire(new Blocker.Signal(Blocker.Source.GameSparks, Blocker.Status.Complete, this.GetType().Name));
		}
		
		/// <summary>
		/// A key whose stored value is null counts as not cached.
		/// </summary>
		private bool IsUnitStatsCached(Unit unit)
		{
			if (_cachedUnitStats.ContainsKey(unit) && _cachedUnitStats[unit] != null)
				return true;
			return false;
		}

		/// <summary>
		/// The dictionary indexer throws for a missing unit, so this is only reached after every
		/// unit passed IsUnitStatsCached.
		/// </summary>
		private List<GSItem.UnitIndexStatsData> GetCachedData(List<Unit> units)
		{
			var list = new List<GSItem.UnitIndexStatsData>();

			for (var i = 0; i < units.Count; i++)
			{
				var unit = units[i];
				list.Add(new GSItem.UnitIndexStatsData
				{
					unitIndex = i,
					stats = _cachedUnitStats?[unit]
				});
			}

			return list;
		}

		/// <summary>
		/// Always stores the new stats, replacing any earlier entry for the unit.
		/// </summary>
		private void CacheUnitStats(Unit unit, GSItem.Stats stats)
		{
			if (!_cachedUnitStats.ContainsKey(unit) || _cachedUnitStats[unit] == null)
			{
				_cachedUnitStats[unit] = stats;
			}

			_cachedUnitStats[unit] = stats;
		}
		
		private void ClearCache()
		{
			_cachedUnitStats.Clear();
		}
	}
}

using CaldaNex.ScriptableObjects;
using CaldaNex.View.Rewards;
using Cinemachine;
using CaldaNex.View.Shop;
using CaldaNex.View.Source;
using CaldaNex.View.Source.Timeline;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Player
{
    /// <summary>What the Shop, Salary and Source scenes and their prefabs hold beyond blank references.</summary>
    public static partial class SceneTable
    {
        /// <summary>The confirmation panel (hidden until a soft-currency product is tried) with its buttons, and the disclaimer, hidden.</summary>
        private static void ShopScene(ShopView view)
        {
            GameObject panel = Child(view.gameObject, "ConfirmationPanel");
            GameObject container = Child(panel, "Product");
            Child(panel, "Confirm", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(view.ConfirmPurchaseProduct);
            Child(panel, "Cancel", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(view.HideConfirmationPanel);
            panel.SetActive(false);
            Set(view, "_confirmationPanelGameObject", panel);
            Set(view, "_confirmationPanelShopProductContainer", container.transform);
            GameObject disclaimer = Child(view.gameObject, "Disclaimer");
            disclaimer.SetActive(false);
            Set(view, "_cellsDisclaimerPanelGO", disclaimer);
        }

        /// <summary>The button buys; the amount labels size to their text.</summary>
        private static void ShopProductPrefab(GameObject prefab)
        {
            var product = prefab.GetComponent<ShopProduct>();
            ((Button)Get(product, "_button")).onClick.AddListener(product.OnButtonClicked);
            foreach (string label in new[] { "_contentCellsAmountLabel", "_contentCreditsAmountLabel", "_costCellsAmountLabel", "_costCreditsAmountLabel" })
            {
                ((Component)Get(product, label)).gameObject.AddComponent<ContentSizeFitter>();
            }
        }
    
        /// <summary>The collect button claims; the freeze panel is hidden until shown.</summary>
        private static void SalaryScene(SalaryView view)
        {
            Child(view.gameObject, "Collect", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(view.Claim);
            Set(view, "_collectButton", view.transform.Find("Collect").GetComponent<Button>());
            GameObject freeze = Child(view.gameObject, "FreezePanel");
            freeze.SetActive(false);
            Set(view, "_freezePanel", freeze.transform);
        }

        /// <summary>
        /// The row's status materials; the player's own tier shows its range in green. The collect
        /// button starts hidden: only a claimable frozen tier shows it (the other states leave it as it is).
        /// </summary>
        private static void SalaryRankPrefab(GameObject prefab)
        {
            var rank = prefab.GetComponent<SalaryRank>();
            ((Button)Get(rank, "_collectButton")).gameObject.SetActive(false);
            Set(rank, "_defaultColor", new Material((Shader)null) { name = "Default", color = Color.white });
            Set(rank, "_lockedColor", new Material((Shader)null) { name = "Locked", color = Color.gray });
            Set(rank, "_currentColor", new Material((Shader)null) { name = "Current", color = Color.yellow });
            Set(rank, "_greenColor", new Material((Shader)null) { name = "Green", color = Color.green });
        }
    
        /// <summary>A freeze option's button buys it.</summary>
        private static void FreezeSalaryTimeItemPrefab(GameObject prefab)
        {
            var item = prefab.GetComponent<FreezeSalaryItem>();
            ((Button)Get(item, "_button")).onClick.AddListener(item.Buy);
        }

        /// <summary>
        /// The card strip (a snapping scroll rect whose content holds the entries), the opening timeline
        /// (its markers: started, container exploded, finished), the reward trail prefab and the debug
        /// currency buttons.
        /// </summary>
        private static void SourceScene(SourceView view)
        {
            GameObject strip = Child(view.gameObject, "Cards", typeof(ScrollRect), typeof(HorizontalScrollSnap));
            GameObject content = Child(strip, "Content");
            var scroll = strip.GetComponent<ScrollRect>();
            scroll.content = (RectTransform)content.transform;
            Set(view, "_scrollRect", scroll);
            Set(view, "_sourceEntriesContainer", content.transform);
            Set(view, "_sourceEntriesContainerHorizontalScrollSnap", strip.GetComponent<HorizontalScrollSnap>());

            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            var track = timeline.CreateTrack<OpeningTrack>("Opening");
            foreach (SourceEventHub.SourceAnimationState state in System.Enum.GetValues(typeof(SourceEventHub.SourceAnimationState)))
            {
                TimelineClip clip = track.CreateClip<SourceAnimationPlayableAsset>();
                clip.duration = 1;
                ((SourceAnimationPlayableAsset)clip.asset).State = state;
            }
            var director = Child(view.gameObject, "Opening", typeof(PlayableDirector)).GetComponent<PlayableDirector>();
            director.playOnAwake = false;
            director.playableAsset = timeline;
            Set(view, "_playableDirector", director);
            // A trail is given the table's effects when it is spawned: none of its own.
            var trail = Prefab("RewardTrail3D", typeof(RewardTrail3D)).GetComponent<RewardTrail3D>();
            Object.DestroyImmediate(trail.VFXHelper.gameObject);
            trail.VFXHelper = null;
            Set(view, "_rewardTrail3DPrefab", trail.gameObject);
            Set(view, "_vfxHelper", SourceTable(view.gameObject));
            SourceCrane(view.gameObject);
            // The debug buttons, each crediting a set amount.
            Wire(view.gameObject, "AddSparks", () => view.AddSparks(100));
            Wire(view.gameObject, "AddCredits", () => view.AddCredits(1000));
        }

        /// <summary>The table's effects: one colour, light, ring gradient and opening effect per source look, one colour, trail and shake per rarity.</summary>
        private static SourceTable_VFXHelper SourceTable(GameObject parent)
        {
            const int Looks = 3, Rarities = 6;
            var vfx = Child(parent, "Table", typeof(SourceTable_VFXHelper)).GetComponent<SourceTable_VFXHelper>();
            vfx.virtualCamera = Child(vfx.gameObject, "VirtualCamera", typeof(CinemachineVirtualCamera), typeof(CinemachineBasicMultiChannelPerlin)).GetComponent<CinemachineVirtualCamera>();
            vfx.shardContainerMaterial = new Material((Shader)null) { name = "ShardContainer" };
            vfx.sourceColors = new Color[Looks];
            vfx.sourceLightColors = new Color[Looks];
            vfx.sourceRingGradients = new Gradient[Looks];
            vfx.sourceOpenningEffects = new GameObject[Looks];
            for (int i = 0; i < Looks; i++)
            {
                vfx.sourceColors[i] = vfx.sourceLightColors[i] = Color.white;
                vfx.sourceRingGradients[i] = new Gradient();
                vfx.sourceOpenningEffects[i] = Child(vfx.gameObject, "OpeningEffect" + i);
                vfx.sourceOpenningEffects[i].SetActive(false);
            }
            vfx.itemRarityColors = new Color[Rarities];
            vfx.dropRarityColors = new Color[Rarities];
            vfx.dropRarityEmmsion = new int[Rarities];
            vfx.shardTrailGradients = new Gradient[Rarities];
            vfx.itemRarityScreenShakeSettings = new ItemRarityShakeSettings[Rarities];
            for (int i = 0; i < Rarities; i++)
            {
                vfx.itemRarityColors[i] = vfx.dropRarityColors[i] = Color.white;
                vfx.shardTrailGradients[i] = new Gradient();
                vfx.itemRarityScreenShakeSettings[i] = new ItemRarityShakeSettings { amplitudeGain = 1, frequencyGain = 1, shakeDuration = 0.2f };
            }
            Bound(vfx);
            return vfx;
        }

        /// <summary>A timeline track holding the source opening's marker clips.</summary>
        private sealed class OpeningTrack : TrackAsset
        {
        }

        /// <summary>The entry's buttons (the card, free and purchase); its 3D card: a card prefab whose model comes from Resources, as the assets collection names it.</summary>
        private static void SourceEntryPrefab(GameObject prefab)
        {
            var assets = ScriptableObject.CreateInstance<SourceAssetsCollectionScriptableObject>();
            assets.name = "SourceAssetsCollection";
            assets.DefaultEntry.CardPrefabPath = "Source/Card";
            Resources.Register("Source/Card", () =>
            {
                GameObject card = Prefab("SourceCard");
                Child(card, "SourceTicket_Effect_RarityOutline");
                return card;
            });
            var entry = prefab.GetComponent<SourceEntry>();
            prefab.AddComponent<Button>().onClick.AddListener(entry.OnCardButtonClicked);
            entry.FreeButtonGameObject.AddComponent<Button>().onClick.AddListener(entry.OnPurchaseButtonClicked);
            entry.PurchaseButtonGameObject.AddComponent<Button>().onClick.AddListener(entry.OnPurchaseButtonClicked);
            entry.SourceAssetsCollection = assets;
            // The card is made at run time from the card prefab: no card in the entry itself.
            Object.DestroyImmediate(entry.card3D.gameObject);
            entry.card3D = null;
            Object.DestroyImmediate((GameObject)Get(entry, "_card3DPrefab"));
            GameObject card3D = Prefab("Card3D", typeof(Card3D), typeof(Animator));
            card3D.GetComponent<Card3D>().SourceAssetsCollection = assets;
            Set(entry, "_card3DPrefab", card3D);
        }

        /// <summary>The OK button closes the popup.</summary>
        private static void RewardPopupPrefab(GameObject prefab)
        {
            var popup = prefab.GetComponent<RewardPopup>();
            ((GameObject)Get(popup, "_okButton")).AddComponent<Button>().onClick.AddListener(popup.OnOkButtonClicked);
        }

        /// <summary>A reward entry's trail, star and text materials, one per rarity (0 to 4).</summary>
        private static void RewardEntryPrefab(GameObject prefab)
        {
            var entry = prefab.GetComponent<RewardEntry>();
            foreach (string list in new[] { "_trailMaterials", "_starQualityMaterials", "_xTextQualityMaterials", "_amountTextQualityMaterials" })
            {
                var materials = (System.Collections.Generic.List<Material>)Get(entry, list);
                for (int rarity = 0; rarity < 5; rarity++) materials.Add(new Material((Shader)null) { name = list.TrimStart('_') + rarity });
            }
        }

        private static object Get(object target, string field)
        {
            return target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
        }
    }
}

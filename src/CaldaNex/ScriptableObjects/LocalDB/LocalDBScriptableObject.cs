/*
 * A single asset groups one collection asset for each meta type. GetCollection<T> maps a meta type
 * to the matching field. Each field must be assigned on the asset, because an unassigned field
 * yields null from the lookup.
 */
using CaldaNex.Data.DataBase;
using UnityEngine;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class LocalDBScriptableObject : ScriptableObject
    {
        public AudioMetaCollection AudioMetaCollection;
        public BattleEffectBasicMetaCollection BattleEffectBasicMetaCollection;
        public BattleEffectOtherMetaCollection BattleEffectOtherMetaCollection;
        public BattleEffectSpecialMetaCollection BattleEffectSpecialMetaCollection;
        public ItemCategoryImageMetaCollection ItemCategoryImageMetaCollection;
        public ItemIconMetaCollection ItemIconMetaCollection;
        public ItemModelMetaCollection ItemModelMetaCollection;
        public MissionImageMetaCollection MissionImageMetaCollection;
        public ShopProductImageMetaCollection ShopProductImageMetaCollection;
        public StatImageMetaCollection StatImageMetaCollection;
        public QuestTagImageMetaCollection QuestTagImageMetaCollection;
        public CurrencyImageMetaCollection CurrencyImageMetaCollection;

        /// <summary>
        /// Compares typeof(T) against each meta type in turn by exact equality, so a type derived
        /// from one of them matches none. For a match the as cast cannot fail, because each field's
        /// class derives from DataCollection of that same type. For example,
        /// GetCollection&lt;ItemIconMeta&gt;() returns ItemIconMetaCollection, and any unlisted T
        /// returns null.
        /// </summary>
        public DataCollection<T> GetCollection<T>() where T : LookupResult
        {
            DataCollection<T> dataCollection = null;
            if (typeof(T) == typeof(AudioMeta))
            {
                dataCollection = AudioMetaCollection as DataCollection<T>;
            }
            else if (typeof(T) == typeof(BattleEffectBasicMeta))
            {
                dataCollection = BattleEffectBasicMetaCollection as DataCollection<T>;
            }
            else if (typeof(T) == typeof(BattleEffectOtherMeta))
            {
                dataCollection = BattleEffectOtherMetaCollection as DataCollection<T>;
            }
            else if (typeof(T) == typeof(BattleEffectSpecialMeta))
            {
                dataCollection = BattleEffectSpecialMetaCollection as DataCollection<T>;
            }
            else if (typeof(T) == typeof(ItemCategoryImageMeta))
            {
                dataCollection = ItemCategoryImageMetaCollection as DataCollection<T>;
            }
            else if (typeof(T) == typeof(ItemIconMeta))
            {
                dataCollection = ItemIconMetaCollection as DataCollection<T>;
            }
            else if (typeof(T) == typeof(ItemModelMeta))
            {
                dataCollection = ItemModelMetaCollection as DataCollection<T>;
            }
            else if (typeof(T) == typeof(MissionImageMeta))
            {
                dataCollection = MissionImageMetaCollection as DataCollection<T>;
            }
            else if (typeof(T) == typeof(ShopProductImageMeta))
            {
                dataCollection = ShopProductImageMetaCollection as DataCollection<T>;
            }
            else if (typeof(T) == typeof(StatImageMeta))
            {
                dataCollection = StatImageMetaCollection as DataCollection<T>;
            }
            else if (typeof(T) == typeof(QuestTagImageMeta))
            {
                dataCollection = QuestTagImageMetaCollection as DataCollection<T>;
            }
            else if (typeof(T) == typeof(CurrencyImageMeta))
            {
                dataCollection = CurrencyImageMetaCollection as DataCollection<T>;
            }

            // Null either when T is not listed or when the matching field is unassigned, so
            // callers must check.
            return dataCollection;
        }
    }
}

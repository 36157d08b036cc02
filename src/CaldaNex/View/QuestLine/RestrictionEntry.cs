/*
 * Shows one quest restriction as a localized line. The nested factory creates the entry with its
 * RestrictionData injected through Construct, and Start builds the localization term from the
 * restriction's type and binds the value that term needs.
 */
using CaldaNex.Data.Missions;
using CaldaNex.Interfaces;
using I2.Loc;
using Zenject;

namespace CaldaNex.View.QuestLine
{
    public class RestrictionEntry : UnityEngine.MonoBehaviour
    {
        public class Factory : PlaceholderFactory<RestrictionData, RestrictionEntry> { }

        private IGameItemController _gameItemController;
        
        private RestrictionData _restriction;
        
        public Localize Localize;

        [Inject]
        private void Construct(IGameItemController gameItemController, RestrictionData restriction)
        {
            this._gameItemController = gameItemController;

            this._restriction = restriction;
        }

        /// <summary>
        /// Has-item, has-basic-item and unique-unlocked restrictions bind the item looked up by
        /// ItemId, a minimum-level restriction binds its level, and any other type shows the term
        /// alone.
        /// </summary>
        private void Start()
        {
            Localize.Term = $"Quests/Restriction/{_restriction.Type}/Descr";

            if (_restriction is HasItemRestriction)
            {
                var restriction = _restriction as HasItemRestriction;
                Localize.BindGSItem(_gameItemController.GetItem(restriction.ItemId));
            }
            else if (_restriction is HasBasicItemRestriction)
            {
                var restriction = _restriction as HasBasicItemRestriction;
                Localize.BindGSItem(_gameItemController.GetItem(restriction.ItemId));
            }
            else if (_restriction is UniqueUnlockedRestriction)
            {
                var restriction = _restriction as UniqueUnlockedRestriction;
                Localize.BindGSItem(_gameItemController.GetItem(restriction.ItemId));
            }
            else if (_restriction is MinLevelRestriction)
            {
                var restriction = _restriction as MinLevelRestriction;
                Localize.BindCount(restriction.Level);
            }
        }
    }
}

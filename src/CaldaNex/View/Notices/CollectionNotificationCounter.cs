/*
 * Shows on a notification badge the count read live from the injected collection service's
 * ItemsThatCanUpgraded; it overrides only Value, so the badge refreshes only when CheckValues
 * runs.
 */
using CaldaNex.Control;
using Zenject;

namespace CaldaNex.View.Notices
{
    public sealed class CollectionNotificationCounter : NotificationCounter
    {
        #region Service References
        private ItemCollectionService _collectionService;
        #endregion

        public override int Value => _collectionService.ItemsThatCanUpgraded;

        #region Dependency Injection
        [Inject]
        public void Construct(ItemCollectionService collectionService)
        {
            _collectionService = collectionService;
        }
        #endregion
    }
}

/*
 * Each time the object is enabled, feeds the localize component the count and the game item that
 * the injected controller returns for itemId. The localize field must be assigned in the
 * inspector.
 */
using CaldaNex.Interfaces;
using I2.Loc;
using UnityEngine;
using Zenject;

namespace CaldaNex.Localization
{
    public class TestItem  : MonoBehaviour
    {
        private IGameItemController _gameItemController;
        
        [Inject]
        public void Construct(IGameItemController gameItemController)
        {
            _gameItemController = gameItemController;
        }
        
        public int count = 1;
        public int itemId;
        public Localize localize;

        private void OnEnable()
        {
            localize.BindCount(count).BindGSItem(_gameItemController.GetItem(itemId));
        }
    }
}

/*
 * Popup base class whose virtual Dispose does nothing unless overridden.
 */
using UnityEngine;

namespace CaldaNex.UI.Popup
{
    public abstract class BasePopup : MonoBehaviour
    {
        public virtual void Dispose()
        {

        }
    }
}

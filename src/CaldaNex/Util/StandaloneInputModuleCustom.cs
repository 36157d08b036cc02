using UnityEngine.EventSystems;

namespace CaldaNex.Util
{
    /// <summary>
    /// The standalone input module, with the last pointer data of a touch open to callers.
    /// </summary>
    public class StandaloneInputModuleCustom : StandaloneInputModule
    {
        public PointerEventData GetLastPointerEventDataPublic(int id)
        {
            return GetLastPointerEventData(id);
        }
    }
}

/*
 * Each time the object is enabled, a coroutine waits two physics steps, then deactivates the
 * object and removes this component, so the effect happens only once.
 */
using System.Collections;
using UnityEngine;

namespace CaldaNex.Assets.Scripts.Components
{
    public class DeactivateNextFrame: MonoBehaviour
    {
        private void OnEnable()
        {
            StartCoroutine(DisableAfterFrame());
        }

        private IEnumerator DisableAfterFrame()
        {
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            gameObject.SetActive(false);
            Destroy(this);
        }
    }
}

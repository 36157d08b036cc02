/*
 * On enable, waits until the end of the current frame, then starts loading the Login scene
 * asynchronously by its build index.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace CaldaNex
{
    public class Root : MonoBehaviour {
    
        // Use this for initialization
        void OnEnable ()
        {
            StartCoroutine(WaitToLoad());            
        }

        private IEnumerator WaitToLoad()
        {
            yield return new WaitForEndOfFrame();
            SceneManager.LoadSceneAsync((int) ScenesGlobals.Login);
        }
    }
}

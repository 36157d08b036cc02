/*
 * A button that, when clicked, loads the Battle0 scene additively and asynchronously, and shows
 * the load's progress each frame as a radial fill on the same GameObject's Image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MovementEffects;

public class BattleResourceLoadingTestComponentForTestingWithReallyLongName : MonoBehaviour
{
  public Image TestImage;
  
  void OnEnable()
  {
    // Registers the listener on enable, keeping a single registration across re-enables.
    GetComponent<Button>().onClick.RemoveListener(LoadScene);
    GetComponent<Button>().onClick.AddListener(LoadScene);
    // Any Image assigned to TestImage beforehand is replaced by this GameObject's own Image.
    TestImage = GetComponent<Image>();
    TestImage.fillMethod = Image.FillMethod.Radial360;    
  }

  private void LoadScene()
  {
    Timing.RunCoroutine(LoadingSceneAsync());
  }

  private IEnumerator<float> LoadingSceneAsync() 
  {
    AsyncOperation test = SceneManager.LoadSceneAsync(UnityConstants.Scenes.Battle0, LoadSceneMode.Additive);
    while(!test.isDone)
    { 
        // The fill is written only while loading is unfinished, so no final value is set once
        // isDone turns true.
        TestImage.fillAmount = test.progress;     
        yield return 0f;
    }
  }
}

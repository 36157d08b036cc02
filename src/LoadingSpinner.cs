/*
 * Rotates a spinner about z in timed steps while enabled, chaining a new step coroutine after
 * every four steps until OnDisable stops it.
 */
using System.Collections;
using UnityEngine;

public class LoadingSpinner : MonoBehaviour
{
    public RectTransform loadingSpinnerRect;
    public float interval = .25f;
    private void OnEnable()
    {
        StartCoroutine(SpinStep(interval));
    }

    /// <summary>
    /// Each wait uses scaled time, so the spinner halts while Time.timeScale is 0; the final
    /// StartCoroutine starts a fresh run instead of looping inside this one.
    /// </summary>
    IEnumerator SpinStep(float interval)
    {

        loadingSpinnerRect.Rotate(new Vector3(0, 0, loadingSpinnerRect.transform.rotation.z + -90));
        yield return new WaitForSeconds(interval);
        
        loadingSpinnerRect.Rotate(new Vector3(0, 0, loadingSpinnerRect.transform.rotation.z + -90));
        yield return new WaitForSeconds(interval);

        loadingSpinnerRect.Rotate(new Vector3(0, 0, loadingSpinnerRect.transform.rotation.z + -90));
        yield return new WaitForSeconds(interval);
        
        loadingSpinnerRect.Rotate(new Vector3(0, 0, loadingSpinnerRect.transform.rotation.z + -90));
        yield return new WaitForSeconds(interval);


        StartCoroutine(SpinStep(interval));
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
}

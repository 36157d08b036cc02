/*
 * Drives the Animator float CraneMovement toward a target clamped to 0 to 1 with an eight-second
 * lerp coroutine. At Start it reads the current value and heads to 0.8; nine seconds later,
 * through Invoke, it heads back to 0. Update restarts the lerp whenever moveAmount differs from
 * the last target applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
public class SourceScene_CraneController: MonoBehaviour
{

    [Range(0, 1)] public float moveAmount;
    private float craneTravelTime =8;
    public Animator anim;

    private float prevAmount;

    public float craneMovement;

    //Delegate
    public delegate float LerpReturnedFloat(float value);
    void Start()
    {
        craneMovement = anim.GetFloat("CraneMovement");
        SetCraneMoveAmount(0.8f);
        Invoke("test", craneTravelTime + 1f);
    }

    void test()
    {
        SetCraneMoveAmount(0);
    }

    void Update()
    {
        
        if (prevAmount != moveAmount)
        {
            SetCraneMoveAmount(moveAmount);
            Debug.LogError("!");
        }
    }

    private void SetCraneMoveAmount(float amount)
    {
        // Stopping running lerps first keeps two coroutines from writing the parameter at once;
        // the new lerp begins from the current, possibly partial, position.
        StopAllCoroutines();
        amount = Mathf.Clamp(amount, 0f, 1f);
        moveAmount = amount;

        StartCoroutine(PresiceLerp(craneMovement, moveAmount, craneTravelTime, CranePosition));
        prevAmount = moveAmount;
    }

    public float CranePosition(float value)
    {
        anim.SetFloat("CraneMovement", value);
        craneMovement = value;
        return 0;
       
    }

    public IEnumerator PresiceLerp(float startingValue, float endValue, float duration, LerpReturnedFloat valueCallback = null)
    {
        float time = 0;
        float returnValue;
        while (time < duration)
        {

            // For example, 4 of 8 seconds from 0 toward 0.8 writes 0.4; endValue itself is written
            // once the loop ends.
            returnValue = Mathf.Lerp(startingValue, endValue, time / duration);
            if (valueCallback != null)
                valueCallback(returnValue);
            yield return null;
            time += Time.deltaTime;
        }

        returnValue = endValue;
        if (valueCallback != null)
            valueCallback(returnValue);
    }
}

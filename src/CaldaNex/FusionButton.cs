/*
 * Button subclass whose block flag is static, so while one click is handled, pointer, select and
 * submit events on all FusionButton instances are ignored. SetBlock(false) releases the flag after
 * a 0.33 second wait through CoroutineController when an instance exists, or at once when it does
 * not or instant is set. While time scale is zero the flag is cleared instead.
 */
using CaldaNex.Control;
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CaldaNex
{
public class FusionButton : Button
{
    /// <summary>
    /// Static, so a single flag is shared by every instance of this type.
    /// </summary>
    private static bool block = false;

    public static bool Block { get { return block; } }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (block)
            return;

        base.OnPointerUp(eventData);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (block)
            return;

        base.OnPointerDown(eventData);
    }

    public override void Select()
    {
        if (block)
            return;

        base.Select();
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        if (block)
            return;

        base.OnSubmit(eventData);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // While time scale is zero, the click skips blocking entirely and clears the flag.
        if (Mathf.Approximately(Time.timeScale, 0))
        {
            block = false;
            base.OnPointerClick(eventData);
            return;
        }
        if (block)
            return;

        // Blocks other FusionButtons while click handlers run; the SetBlock(false) that follows
        // schedules the release rather than clearing the flag immediately.
        SetBlock(true);

        base.OnPointerClick(eventData);

        SetBlock(false);
    }

    static IEnumerator<float> Reactivate()
    {
        yield return Timing.WaitForSeconds(0.33f);
        block = false;
    }

    public static void SetBlock(bool flag, bool instant = false)
    {
        if (Mathf.Approximately(Time.timeScale, 0))
        {
            block = false;
            return;
        }
        else if (block && !flag)
        {
          
            if (CoroutineController.Instance == null || instant)
            {
                block = false;
            }
            else
            { 
                CoroutineController.Instance.RunCoroutine(Reactivate());
            }
        }
        else
        {
            block = flag;
        }
    }
}
}

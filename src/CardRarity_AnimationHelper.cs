/*
 * Copies the chosen index (0 to 2) into the Animator's EffectSize integer once at Start.
 */
using System;

using UnityEngine;
public class CardRarity_AnimationHelper: MonoBehaviour
{

    [Range(0, 2)] public int animationEffectIndex;

    public Animator anim;
    void Start()
    {
        anim.SetInteger("EffectSize", animationEffectIndex);
    }
}

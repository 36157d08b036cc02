/*
 * Fills a dropdown with the animation clip names of the first Animator on this object or its
 * children, and plays the selected clip by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class childAnimatorSwapper : MonoBehaviour
{
    public Dropdown animationSwapper;
    public Animator currentAnimator;
    public List<string> animNames;
    void Update()
    {
        // The animator is looked up every frame, and the names are rebuilt only while it has bound
        // playables; the selected index is saved and restored, so rebuilding the options does not
        // reset it.
        currentAnimator = GetComponentInChildren<Animator>();
        if (currentAnimator != null)
        {
            if (currentAnimator.hasBoundPlayables == true)
            {
                animNames.Clear();
                for (int i = 0; i < currentAnimator.runtimeAnimatorController.animationClips.Length; i++)
                {
                    animNames.Add(currentAnimator.runtimeAnimatorController.animationClips[i].name);
                }

                int selected = animationSwapper.value;
                animationSwapper.ClearOptions();
                // Add names into drop-down list.
                animationSwapper.AddOptions(animNames);
                animationSwapper.SetValueWithoutNotify(selected);
            }
        }
    }

    public void PlayAnimation()
    {
        currentAnimator.Play(animNames[animationSwapper.value]);
    }
}

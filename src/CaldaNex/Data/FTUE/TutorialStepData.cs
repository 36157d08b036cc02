/*
 * Describes tutorials as Unity assets. A TutorialOrder lists TutorialFeature assets, each tied to
 * an ETutorialState and holding TutorialStepData assets whose hook fields name what activates and
 * completes a step and which dialogue it shows. TutorialSignal carries a single hook at runtime.
 */
using System;
using CaldaNex.Control;
using CaldaNex.UI.FTUE;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;

namespace CaldaNex.Data.FTUE
{
    [Serializable]
    public class TutorialFeature : ScriptableObject
    {
        public ETutorialState Step;

        public bool savePosition;
        
        public TutorialStepData[] Steps;
    }
    
    [Serializable]
    public class TutorialOrder : ScriptableObject
    {
        public TutorialFeature[] Steps;
    }

    [Serializable]
    public class TutorialStepData : ScriptableObject
    {
        public States State;

        public TutorialHooks TriggerToActivate;
        public TutorialHooks OnActivationTrigger;

        public TutorialHooks CompletionTrigger;
        public TutorialHooks OnCompletionTrigger;

        public string PrefabId;

        public bool FreezeTime;
        
        public bool DontForceLoadState;
        
        public bool useVideo;
        
        public bool saveStepToNextFeature;

        [SerializeField]
        public DialoguePopup.Signal.Payload[] Dialogue;
    }
    
    public class TutorialSignal {        
        public readonly TutorialHooks Trigger;
        public readonly bool AllowAutomatedViewControl;

        /// <summary>
        /// allowAutomatedViewControl defaults to false, so a signal built from a hook alone
        /// disallows automated view control.
        /// </summary>
        public TutorialSignal(TutorialHooks trigger, bool allowAutomatedViewControl = false)
        {
            Trigger = trigger;
            AllowAutomatedViewControl = allowAutomatedViewControl;
        }
    }
}

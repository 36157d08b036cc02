/*
 * Tutorial contract: progress and step changes through OnChangedTutorialStep, continue or skip,
 * automated control, and per-view popups keyed by States.
 */
using System;
using CaldaNex.Control;

namespace CaldaNex.Interfaces
{
  public interface IFTUEController
  {
    event EventHandler<ETutorialState> OnChangedTutorialStep;

    bool TutorialIsInProgress { get; }

    States CurrentViewState { get; }

    bool ShowViewPopup(States state);

    /// <summary>
    /// Has player alrady been shown this view FTUE
    /// </summary>
    bool HasShownFTUE(States state);

    ETutorialState TutorialState { get; }

    bool AutomatedControl { get; }

    void ContinueTutorial();

    void SkipTutorial();
  }
}

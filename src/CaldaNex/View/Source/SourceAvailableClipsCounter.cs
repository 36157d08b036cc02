/*
 * Feeds a notification counter with the number of free available sources from the source
 * controller. On initialize it subscribes to both source-change events, and on dispose it removes
 * those handlers. Either event triggers the base CheckValues, which refreshes what the counter
 * shows from Value.
 */
using System;
using System.Collections;
using CaldaNex.Interfaces;
using CaldaNex.View.Notices;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Source
{
    public class SourceAvailableClipsCounter
            : NotificationCounter
    {
        private ISourceController _sourceController;

        #region Properties

        /// <summary>
        /// Reads 0 until the controller has been injected.
        /// </summary>
        public override int Value => _sourceController?.FreeAvailableSourcesCount ?? 0;
        private ICoroutineController _coroutineController;

        #endregion

        #region Construction and Deconstruction

        [Inject]
        public void Construct(
                ISourceController sourceController,
                ICoroutineController coroutineController
        )
        {
            _sourceController = sourceController;
            _coroutineController = coroutineController;
        }

        protected override void OnInitialize()
        {
            // Both handlers must be removed in OnDispose with the same method references, or the
            // controller keeps calling this counter.
            _sourceController.OnSourceDetailsChanged += OnSourceDetailsChanged;
            _sourceController.OnSourceDetailChanged += OnSourceDetailChanged;
        }

        protected override void OnDispose()
        {
            _sourceController.OnSourceDetailsChanged -= OnSourceDetailsChanged;
            _sourceController.OnSourceDetailChanged -= OnSourceDetailChanged;
        }

        #endregion

        #region ISourceControllerObserver

        private void OnSourceDetailsChanged(object sender, EventArgs e)
        {
            CheckValues();
        }

        private void OnSourceDetailChanged(object sender, Data.Source.SourceData e)
        {
            CheckValues();
        }

        /// <summary>
        /// Only requests the details and does not set the count itself; the count changes through
        /// CheckValues.
        /// </summary>
        protected override void CheckData()
        {
            _sourceController.GetSourceDetails();
        }

        private IEnumerator DelayedCheckValues()
        {
            // Waits half a second before re-checking. It runs only when started as a coroutine.
            yield return new WaitForSeconds(.5f);
            CheckValues();
        }

        #endregion
    }
}

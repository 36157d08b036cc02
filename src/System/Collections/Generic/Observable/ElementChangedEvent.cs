using UnityEngine;
using UnityEngine.Events;

namespace System.Collections.Generic.Observable
{
    /// <summary>
    /// The event signature for binding to listen for Element Changes from observable
    /// </summary>
    public delegate void ElementChangedEvent(ElementChangedEventArgs args);
}

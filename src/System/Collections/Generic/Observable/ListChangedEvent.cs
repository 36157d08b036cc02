using UnityEngine;
using UnityEngine.Events;

namespace System.Collections.Generic.Observable
{
    /// <summary>
    /// The event signature for binding to listen for changes in an Observable list
    /// </summary>
    public delegate void ListChangedEvent<T>(ListChangedEventArgs<T> args);
}

namespace System.Collections.Generic.Observable
{
    /// <summary>
    /// What an ElementChangedEvent tells; its listeners read nothing from it yet.
    /// </summary>
    public class ElementChangedEventArgs
    {
    }
}

namespace System.Collections.Generic.Observable
{
    /// <summary>
    /// What a ListChangedEvent tells; its listeners read nothing from it yet.
    /// </summary>
    public class ListChangedEventArgs<T>
    {
    }
}

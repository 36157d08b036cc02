namespace CaldaNex.Interfaces
{
  /// <summary>
  /// Startup contract for controllers. Priority orders them, and IsBlocking marks controllers that
  /// others must wait for.
  /// </summary>
  public interface IGSInitialize
  {
    int Priority { get; }
    bool IsInitialized { get;}
    
    bool IsInitializing { get; }
    
    bool IsBlocking { get; }

    /// <summary>
    /// This will only initialise the controller if it has not previously been
    /// done this play session
    /// </summary>
    void Initialize();

    /// <summary>
    /// When force is true, the controller initialises again even if it already has this session.
    /// </summary>
    void Initialize(bool force);
  }
}

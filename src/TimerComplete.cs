/// <summary>
/// Raised when a timer reaches its end.
/// </summary>
public delegate void TimerComplete(object sender, TimerCompleteArgs args);

/// <summary>
/// Delegate shapes for the game's parameterless and two-argument events.
/// </summary>
public delegate void ED_Void();
public delegate void ED_2Param<T1, T2>(T1 p1, T2 p2);

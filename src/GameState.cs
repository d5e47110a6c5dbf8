/// <summary>
/// Declares three states in order: WaitPlayer = 0, WaitTimer = 1, Race = 2.
/// </summary>
public enum GameState { WaitPlayer, WaitTimer, Race }

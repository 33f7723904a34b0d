/// <summary>
/// Three timer settings: on replays, always, or never.
/// </summary>
public enum TimerMode { OnReplays, Always, Never }

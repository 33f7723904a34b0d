/// <summary>
/// Two settings for GIF recording: continuous or non-continuous.
/// </summary>
public enum GifRecordMode { Continuous, NonContinuous }

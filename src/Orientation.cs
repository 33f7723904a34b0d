/// <summary>
/// Orientation choices: automatic, or one of four fixed screen orientations.
/// </summary>
public enum Orientation { Auto, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

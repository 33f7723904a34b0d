/// <summary>
/// The screen corner the pause button is anchored to in SetBackButtonMode.
/// </summary>
public enum ButtonPosition { BottomLeft, BottomRight, TopLeft, TopRight }

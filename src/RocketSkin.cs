/// <summary>
/// The six rocket skins; leaving the workshop rebuilds the rocket with the saved one.
/// </summary>
public enum RocketSkin { UsualSkin, CosmicSkin, TelekineticSkin, RainbowSkin, SteamSkin, AngelSkin }

/// <summary>
/// The languages with a string table; L.init loads the resource LANG_ plus the name, and the
/// settings save it by name.
/// </summary>
public enum Language { EN, RU, DE, JA }

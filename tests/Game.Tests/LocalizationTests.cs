/*
 * Checks the string tables behind the static class L: every public static string field is filled
 * for each of four languages, an unknown language leaves the loaded strings in place, and
 * XMLParser reads a file from disk.
 */
using System.IO;
using System.Reflection;
using Xunit;

public class LocalizationTests
{
	[Theory]
	[InlineData(Language.EN)]
	[InlineData(Language.RU)]
	[InlineData(Language.DE)]
	[InlineData(Language.JA)]
	public void EveryStringTableFillsEveryString(Language language)
	{
		Assert.True(L.init(language));
		foreach (FieldInfo f in typeof(L).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			// lang_initialized is skipped by name; any text that still contains "STR_" counts as
			// unfilled.
			if (f.FieldType != typeof(string) || f.Name == "lang_initialized") continue;
			string text = (string)f.GetValue(null);
			Assert.False(string.IsNullOrEmpty(text), f.Name);
			Assert.DoesNotContain("STR_", text);
		}
	}

	[Fact]
	public void LanguageWithoutTableKeepsTheLoadedStrings()
	{
		Assert.True(L.init(Language.DE));
		string german = L.settings;
		Assert.True(L.init(Language.EN));
		Assert.NotEqual(german, L.settings);
		string english = L.settings;
		// 99 is not a defined Language, so init must return false and leave the English strings
		// loaded.
		Assert.False(L.init((Language)99));
		Assert.Equal(english, L.settings);
	}

	[Fact]
	public void XmlParserReadsDiskFilesAndNullForMissing()
	{
		string path = Path.Combine(Path.GetTempPath(), "xmlparser-test.xml");
		File.WriteAllText(path, "<resources><string name=\"a\">b</string></resources>");
		Assert.Equal("b", XMLParser.ReadXML(path, false, false).Root.Element("string").Value);
		File.Delete(path);
		// The same path after deletion must give null rather than throw.
		Assert.Null(XMLParser.ReadXML(path, false, false));
	}
}

using System.IO;
using System.Reflection;
using Xunit;

public class DMDataPrefsTests
{
	[Fact]
	public void SavedValuesReadBackAfterANewLoad()
	{
		System.Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		DMDataPrefs.DeleteAll();
		DMDataPrefs.SetString("slot0/name", "Hero \"1\"");
		DMDataPrefs.SetInt("slot0/lv", 42);
		DMDataPrefs.SetFloat("volume", 0.25f);
		DMDataPrefs.SetString("gone", "x");
		Assert.True(DMDataPrefs.DeleteKey("gone"));
		DMDataPrefs.Save();

		typeof(DMDataPrefs).GetField("_json", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

		Assert.Equal("Hero \"1\"", DMDataPrefs.GetString("slot0/name"));
		Assert.Equal(42, DMDataPrefs.GetInt("slot0/lv"));
		Assert.Equal(0.25f, DMDataPrefs.GetFloat("volume"));
		Assert.False(DMDataPrefs.HasKey("gone"));
		Assert.Equal(7, DMDataPrefs.GetInt("missing", 7));
	}
}

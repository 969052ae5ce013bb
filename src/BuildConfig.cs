/*
 * Holds build-wide settings as compile-time constants and static tables: version strings, build
 * flags and type, asset-bundle settings, the supported language codes and the ordered list of
 * scene asset paths.
 */
using System.Collections.Generic;

public class BuildConfig
{
    /// <summary>
    /// Two version strings are kept, an internal one and a shorter public one. Both are const, so
    /// C# copies their values into any code that reads them when that code is compiled.
    /// </summary>
    public const string s_internalVersion = "20150218_150_47";
    public const string s_publicVersion = "1.50";

    public const bool s_betaBuild = false;
    public const bool s_devBuild = false;
    public const BuildType s_buildType = BuildType.FULL_Steam;

    /// <summary>
    /// Bundles are off, so the bundle version stays at zero and the map below starts empty. Nothing
    /// in this class fills the map.
    /// </summary>
    public const bool s_useBundles = false;
    public const int s_bundleVersion = 0;
    /// <summary>
    /// These fields are static but not readonly, so any caller can replace or change the map and
    /// the arrays at runtime.
    /// </summary>
    public static Dictionary<string, string> s_bundleMap = new Dictionary<string, string>();

    public static string[] s_languages = new string[] { "en", "fr", "it", "de", "es", "nl", "pt", "pt-BR", "pl", "ru", "cs", "tr", "hu" };

    /// <summary>
    /// Scene paths in a fixed order: menus, intro level and HUD first, then the levels of chapters
    /// one to five, 22 entries in all.
    /// </summary>
    public static string[] s_scenes = new string[] { 
	  "Assets/Content/Scenes/Menus/Startup.unity",
	  "Assets/Content/Scenes/Menus/Loading/LoadingScene.unity",
	  "Assets/Content/MainMenu/MainMenu.unity",
	  "Assets/Content/Scenes/Levels/Intro/Intro_Level.unity",
	  "Assets/Content/Scenes/Menus/HUD/HUDScene.unity",
	  "Assets/Content/Scenes/Levels/Chapter1/Level1/Chapter1_Level1.unity",
	  "Assets/Content/Scenes/Levels/Chapter1/Level2/Chapter1_Level2.unity",
	  "Assets/Content/Scenes/Levels/Chapter1/Level3/Chapter1_Level3.unity",
	  "Assets/Content/Scenes/Levels/Chapter1/Level4/Chapter1_Level4.unity",
	  "Assets/Content/Scenes/Levels/Chapter1/Level5/Chapter1_Level5.unity",
	  "Assets/Content/Scenes/Levels/Chapter2/Level1/Chapter2_Level1.unity",
	  "Assets/Content/Scenes/Levels/Chapter2/Level2/Chapter2_Level2.unity",
	  "Assets/Content/Scenes/Levels/Chapter2/Level3/Chapter2_Level3.unity",
	  "Assets/Content/Scenes/Levels/Chapter3/Level1/Chapter3_Level1.unity",
	  "Assets/Content/Scenes/Levels/Chapter3/Level2/Chapter3_Level2.unity",
	  "Assets/Content/Scenes/Levels/Chapter3/Level3/Chapter3_Level3.unity",
	  "Assets/Content/Scenes/Levels/Chapter3/Level4/Chapter3_Level4.unity",
	  "Assets/Content/Scenes/Levels/Chapter4/Level1/Chapter4_Level1.unity",
	  "Assets/Content/Scenes/Levels/Chapter4/Level2/Chapter4_Level2.unity",
	  "Assets/Content/Scenes/Levels/Chapter4/Level3/Chapter4_Level3.unity",
	  "Assets/Content/Scenes/Levels/Chapter5/Level1/Chapter5_Level1.unity",
	  "Assets/Content/Scenes/Levels/Chapter5/Level2/Chapter5_Level2.unity"
	};
}

// A plain stand-in for the Android expansion-file (OBB) downloader plugin: see the README.
// The game runs on the desktop here, where there are no expansion files to find or fetch.
public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return false; }
	public static string GetExpansionFilePath() { return null; }
	public static string GetMainOBBPath(string expansionFilePath) { return null; }
	public static string GetPatchOBBPath(string expansionFilePath) { return null; }
	public static void FetchOBB() { }
}

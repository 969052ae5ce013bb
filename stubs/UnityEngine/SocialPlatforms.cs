// A plain stand-in for the Unity engine (not Unity's code): see the README.
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
	}

	public interface ISocialPlatform
	{
		IAchievement CreateAchievement();
	}

	// The local platform: achievements are plain records kept in memory.
	internal class LocalPlatform : ISocialPlatform
	{
		public IAchievement CreateAchievement() { return new LocalAchievement(); }
	}

	internal class LocalAchievement : IAchievement
	{
		public string id { get; set; }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static ISocialPlatform s_active = new LocalPlatform();

		public static ISocialPlatform Active { get { return s_active; } set { s_active = value; } }
	}
}

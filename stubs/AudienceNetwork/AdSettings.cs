// Stand-in for Facebook Audience Network's ad settings.
namespace AudienceNetwork
{
	public static class AdSettings
	{
		public static void AddTestDevice(string deviceIdHash) { UnityEngine.Debug.Log("[ads] audience network test device " + deviceIdHash); }
	}
}

using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SocialTests
{
	static string Server(string friends)
	{
		string dir = TestGame.NewFolder();
		File.WriteAllText(Path.Combine(dir, "friends.json"), friends);
		File.WriteAllText(Path.Combine(dir, "me.json"), @"{""id"": ""me"", ""name"": ""Zoe""}");
		return dir;
	}

	/// <summary>
	/// Cid has no invitable field, so only Ann and Bob are offered for invites.
	/// </summary>
	const string Friends = @"[{""id"": ""f1"", ""name"": ""Ann"", ""level"": 12, ""invitable"": true},
		{""id"": ""f2"", ""name"": ""Bob"", ""level"": 3, ""invitable"": true}, {""id"": ""f3"", ""name"": ""Cid"", ""level"": 30}]";

	static string Rows(string shown)
	{
		// Joins the first word of each m_…Text field, so a leaderboard row reads "1 Cid 30".
		return string.Join(" ", Regex.Matches(shown, @"m_\w+Text: (\w+)").Select(m => m.Groups[1].Value));
	}

	[Fact]
	public void TheLeaderboardAfterALateConnectRanksFriendsAndMeByLevel()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(null, Server(Friends));
		// With the network off, connecting fails; turning it on and trying again opens the
		// leaderboard.
		Assert.Contains("[HomeScreen > FBDialog]", host.Run("net off", "tap BtnLeaderBoard"));
		Assert.Contains("[HomeScreen > FBFailedDialog]", host.Run("tap BtnConnectFB", "wait 1"));
		Assert.Contains("[LeaderBoardScreen]", host.Run("net on", "tap BtnFBTryAgain", "wait 1"));
		// Rows rank by level, highest first; the player, Zoe, has level 0 and comes last.
		Assert.Equal("1 Cid 30 2 Ann 12 3 Bob 3 4 Zoe 0", Rows(host.Run("show")));
		// A second visit shows the rows afresh.
		Assert.Equal("1 Cid 30 2 Ann 12 3 Bob 3 4 Zoe 0", Rows(host.Run("tap BtnBack", "tap BtnLeaderBoard", "wait 1", "show")));
	}

	[Fact]
	public void InvitingTheSelectedFriendAndLoggingOut()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(null, Server(Friends));
		Assert.Contains("BtnLogout is hidden", host.Run("tap BtnSetting", "tap BtnLogout"));
		Assert.Contains("[HomeScreen > SettingDialog > InviteDialog]", host.Run("tap BtnInvite", "tap BtnConnectFB", "wait 1"));
		Assert.Equal("Ann Bob", Rows(host.Run("show")));
		// The invite button stays hidden until a friend is picked.
		Assert.Contains("BtnDoInvite is hidden", host.Run("tap BtnDoInvite"));
		var log = TestGame.CaptureLog();
		string shown = host.Run("tap Bob", "tap BtnDoInvite", "wait 1", "show");
		// f2 is Bob's id.
		Assert.Contains("[facebook] invite f2:", log.ToString());
		Assert.Contains("m_Text: Your invitation has been sent.", shown);
		Assert.Contains("[HomeScreen > SettingDialog > LogoutDialog]", host.Run("tap BtnOK", "tap BtnLogout"));
		Assert.Contains("BtnLogout is hidden", host.Run("tap BtnLogoutFB", "tap BtnLogout"));
	}

	[Fact]
	public void WithNoInvitableFriendsTheDialogSaysSo()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(null, Server(@"[{""id"": ""f3"", ""name"": ""Cid"", ""level"": 30}]"));
		string shown = host.Run("tap BtnSetting", "tap BtnInvite", "tap BtnConnectFB", "wait 1", "show");
		Assert.Contains("m_NonInvitableText: No friends to invite right now.", shown);
	}
}

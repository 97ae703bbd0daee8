using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The server stand-in on a free loopback port, reached through the proxy setting.</summary>
public class ServerFixture
{
	/// <summary>
	/// Binding port 0 lets the system pick a free loopback port, which is then released for the
	/// server. The data directory is found by walking up from the test assembly to the folder
	/// holding Game.slnx. The server runs on a background thread so it ends with the test run. The
	/// loop retries a connection up to 100 times, 100 ms apart, which is about 10 s. If no
	/// connection ever succeeds, the constructor returns anyway.
	/// </summary>
	public ServerFixture()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string dir = Path.GetDirectoryName(typeof(ServerFixture).Assembly.Location);
		while (!File.Exists(Path.Combine(dir, "Game.slnx"))) dir = Path.GetDirectoryName(dir);
		string data = Path.Combine(dir, "stubs", "Servers");
		new Thread(() => Servers.Main(new[] { "--port", port.ToString(), "--codes", Path.Combine(data, "codes.tsv"), "--sources", Path.Combine(data, "sources.json") })) { IsBackground = true }.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
		for (int i = 0; i < 100; i++)
		{
			try { new TcpClient("127.0.0.1", port).Dispose(); return; }
			catch (SocketException) { Thread.Sleep(100); }
		}
	}
}

/// <summary>Redeem codes and install rewards.</summary>
public class ServerTests : IClassFixture<ServerFixture>
{
	/// <summary>
	/// Types the code into the input field, taps the redeem button and returns the tip shown 0.1 s
	/// later.
	/// </summary>
	static string Redeem(string code)
	{
		Cmd("type UI/ConvertLayer/InputPanel/CodeInput " + code);
		Tap("UI/ConvertLayer", "BtnBuy_Click");
		Wait(0.1f);
		return Text("UI/ConvertLayer/Tip");
	}

	/// <summary>
	/// Empty and 3-character codes are refused before any network use, and the tip returns to the
	/// prompt 3 s after a refusal. With the network switched off the network tip appears. Each
	/// server code then gives its own tip. COIN0100 raises 1 coin to 101 and is refused when used
	/// again. NEXTHERO unlocks hero 1, CHEF0050 adds 50 (151), and ALLHEROS unlocks up to index 16.
	/// </summary>
	[Fact]
	public void RedeemWindowChecksTheCodeAndGivesEachReward()
	{
		Scene("game", SystemLanguage.English, 1, (TGLogicManager.USER_COINS, 1));
		Wait(0.5f);
		Tap("Game", "ConvertButtonTapped");
		Assert.Equal("兑换码不能为空!", Redeem(""));
		Wait(3);
		Assert.Equal("请输入兑换码:\n", Text("UI/ConvertLayer/Tip"));
		Assert.Equal("输入的兑换码位数错误！", Redeem("ABC"));
		UnityHelper.SetNetworkForTest(false);
		Assert.Equal("请检查您的网络是否畅通！", Redeem("COIN0100"));
		UnityHelper.SetNetworkForTest(true);
		Assert.Equal("兑换码不存在！", Redeem("ZZZZZZZZ"));
		Assert.Equal("礼包不存在！", Redeem("NOGIFT00"));
		Assert.Equal("礼包已关闭，请留意官网！", Redeem("CLOSED00"));
		Assert.Equal("礼包已经过期！", Redeem("EXPIRED0"));
		Assert.Equal("兑换码还没到使用时间！", Redeem("NOTYET00"));
		Assert.Equal("超出该礼包领取的次数！", Redeem("ALLTAKEN"));
		Assert.Equal("兑换金币100", Redeem("COIN0100"));
		Assert.Equal(101, Coins);
		Assert.Equal("兑换码已使用！", Redeem("COIN0100"));
		Assert.Equal("解锁人物:CHEF", Redeem("NEXTHERO"));
		Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + 1));
		Assert.Equal("50金币+大厨解锁", Redeem("CHEF0050"));
		Assert.Equal(151, Coins);
		Assert.Equal("解锁全部人物 ", Redeem("ALLHEROS"));
		Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + 16));
	}

	/// <summary>
	/// The request asks for the ad sources with device=cn. Orders 1001 and 1004 are each posted
	/// exactly once, with values 20 and 30. Order 1002 may appear only as a "sid" inside the logged
	/// JSON, which the Replace removes before checking, and order 1003 is never posted.
	/// </summary>
	[Fact]
	public void InstallRewardsCommitEachAwardableInstallOnce()
	{
		Scene("game");
		string output = Output(() =>
		{
			Tap("ROZPHandler", "RequestTasks");
			Wait(0.2f);
		});
		Assert.Contains("/production/getAdSource?device=cn&appid=YOUR_GAME_ID", output);
		Assert.Single(Regex.Matches(output, "post success! .*sid=order-1001&value=20"));
		Assert.Single(Regex.Matches(output, "post success! .*sid=order-1004&value=30"));
		Assert.DoesNotContain("order-1002", output.Replace("\"sid\":\"order-1002\"", ""));
		Assert.DoesNotContain("sid=order-1003", output);
	}
}

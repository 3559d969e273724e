/*
 * Drives MainManager's session work through its first frames and through Host pause, resume and
 * quit. This covers the player report, the ad list, the login report, life refill and its
 * notification, play time and music. Each test edits the save through d, builds a MainManager and
 * steps frames. Restart builds a new one on the same save, so start-up code runs again.
 */
using System;
using System.Linq;
using Cross.Android;
using UnityEngine;
using Xunit;

public class MainManagerSessionTest : GameTest {

	static SaveData.Data d => SaveData.instance.data;

	static void Restart(){
		UnityEngine.Object.Destroy(MainManager.instance.gameObject);
		BuildMain();
		Frames(1, 0);
	}

	[Fact]
	public void PlayerReportSavesTheServersIdentityOnce(){
		d.userName = "Ann";
		d.playTime = 42;
		d.stageStars.AddRange(new[]{ 3, 2 });
		SaveData.instance.stageStarsData.difficult.Add(1);
		Reply("updateUserStatus", "{\"user_id\":7,\"deviceId\":\"dev-7\"}");
		BuildMain();
		Frames(2);
		var form = Requests("updateUserStatus")[0].form;
		// The keys and expected values line up one to one; name and play time come from the save
		// and the device and country from Global.
		Assert.Equal(new[]{ "device-1", "US", "Ann", "2", "42", "1", "6", "2" },
			new[]{ "device_id", "country_code", "user_name", "user_state01", "user_state02", "user_state03", "user_state04", "app_ver" }.Select(k => form[k]));
		Assert.Equal(7, Saved().data.user_id);
		Assert.Equal("dev-7", Saved().data.deviceId);
		Assert.Equal("dev-7", Global.deviceId);

		// The second report gets new ids back, yet the saved user_id and the device stay 7 and
		// dev-7, so the identity is stored only once.
		Reply("updateUserStatus", "{\"user_id\":8,\"deviceId\":\"dev-8\"}");
		Host.Pause(true);
		Frames(1);
		Assert.Equal("dev-7", Requests("updateUserStatus")[1].form["device_id"]);
		Assert.Equal(7, Saved().data.user_id);
		Assert.Equal("dev-7", Global.deviceId);
	}

	[Fact]
	public void PlayerReportErrorChangesNothingAndClearsTheSendingState(){
		MainManager main = BuildMain();
		Frames(1);
		Host.Pause(true);
		// With no reply written, the requests fail. Wait still ends and lets Host quit one frame
		// later, and the device ids stay unchanged.
		main.StartCoroutine(main.Wait());
		Assert.False(Host.quitting);
		Frames(1);
		Assert.True(Host.quitting);
		Assert.Null(Saved().data.deviceId);
		Assert.Equal("device-1", Global.deviceId);
	}

	[Fact]
	public void AdListSetsMoreUrlAndSendsTheTitleCalls(){
		Reply("loadAdStatus", "{\"adList\":[{\"id\":2,\"string02\":\"x\"},{\"id\":4,\"string02\":\"http://more\"}]}");
		MainManager main = BuildMain();
		MessageWindow[] calls = new MessageWindow[2];
		for(int i = 0; i < 2; i++){
			calls[i] = new GameObject("Call").AddComponent<MessageWindow>();
			calls[i].window = new GameObject("Panel");
			calls[i].window.SetActive(false);
			main.initTitleCallMethodList.Add(new CallMethod(calls[i].gameObject, "Open", ""));
		}
		Frames(2);
		Assert.Equal("US", Requests("loadAdStatus")[0].form["country_code"]);
		// Entries are found by id, and entry 4's string02 becomes moreUrl. Both title calls
		// registered before the first frame are opened once the list arrives.
		Assert.Equal("x", main.GetAdFlag(2).string02);
		Assert.Null(main.GetAdFlag(3));
		Assert.Equal("http://more", main.moreUrl);
		Assert.True(calls.All(c => c.openFlag));
		Assert.True(main.loadAdvertisementSuccessFlag);
	}

	[Fact]
	public void AdListErrorOrNoEntry4KeepsTheDefaults(){
		MainManager main = BuildMain();
		string url = main.moreUrl;
		Frames(2);
		Assert.Null(main.GetAdFlag(4));
		Assert.False(main.loadAdvertisementSuccessFlag);
		Assert.Equal(url, main.moreUrl);

		Reply("loadAdStatus", "{\"adList\":[{\"id\":2,\"string02\":\"x\"}]}");
		// A list without entry 4 still counts as loaded but leaves moreUrl at its default.
		Restart();
		Frames(1);
		Assert.True(MainManager.instance.loadAdvertisementSuccessFlag);
		Assert.Equal(url, MainManager.instance.moreUrl);
	}

	[Fact]
	public void FirstLoginIsReportedOnlyWhenLoginTotalWasOne(){
		d.loginTotal = 1;
		BuildMain();
		Frames(1);
		Assert.Equal("0", Requests("insertUserAction").Single().form["action_category"]);
		Restart();
		Assert.Single(Requests("insertUserAction"));
		Host.Pause(true);
		// Each start adds one login, 1 then 2 then 3, yet only the first start reports it.
		Assert.Equal(3, Saved().data.loginTotal);
	}

	[Fact]
	public void PauseReportsTheSessionAndResumeRestartsIt(){
		d.chancePoint = 2;
		d.addChanceTimer = 120;
		d.playTime = 10;
		d.logoutTime = DateTime.Now.Ticks;
		BuildMain();
		Frames(6, 0.5f);
		long before = DateTime.Now.Ticks;
		Host.Pause(true);
		Assert.Equal(2, Requests("updateUserStatus").Length);
		Assert.Equal("3", Requests("insertUserLogin").Single().form["total_playtime"]);
		Assert.Equal(13, Saved().data.playTime);
		Assert.InRange(Saved().data.logoutTime, before, DateTime.Now.Ticks);
		Assert.Equal("Life was all recovered.", Notification.pending[0].ticker);
		// Life 2 with 120 s left, less 3 s, gives 117 s plus two more 600 s periods to reach 5.
		// That is 1317 s, sent in milliseconds.
		Assert.Equal(1317000, Notification.pending[0].when);

		d.logoutTime = DateTime.Now.Ticks - 130 * TimeSpan.TicksPerSecond;
		// Away for 130 s with 117 s left refills one life and leaves 600 − 13 = 587 s. Play time
		// restarts, so four more half-second frames send 2.
		Host.Pause(false);
		Assert.Equal(3, d.chancePoint);
		Assert.Equal(587, d.addChanceTimer);
		Assert.Empty(Notification.pending);
		Frames(4, 0.5f);
		Host.Pause(true);
		Assert.Equal("2", Requests("insertUserLogin")[1].form["total_playtime"]);
	}

	[Fact]
	public void LifeNotificationFollowsCountryFlagAndLife(){
		BuildMain();
		Frames(1, 0);
		d.chancePoint = 4;
		d.addChanceTimer = 50;
		Global.country = "JP";
		Host.Pause(true);
		Assert.Equal("体力が全回復しました。", Notification.pending[0].ticker);
		// Life 4 with 50 s left is one period from full, so 50000 ms; the text follows
		// Global.country.
		Assert.Equal(50000, Notification.pending[0].when);
		Host.Pause(false);
		d.notificationFlag = true;
		Host.Pause(true);
		Assert.Empty(Notification.pending);
		d.notificationFlag = false;
		d.chancePoint = 5;
		Host.Pause(true);
		Assert.Empty(Notification.pending);
	}

	[Fact]
	public void QuitReportsTheSessionAndWaitHoldsForBothReplies(){
		Reply("updateUserStatus", "{}");
		Reply("insertUserLogin", "{}");
		MainManager main = BuildMain();
		Frames(2);
		main.Finish();
		Assert.False(Host.quitting);
		Assert.Equal(2, Requests("updateUserStatus").Length);
		Assert.Single(Requests("insertUserLogin"));
		Frames(1);
		Assert.True(Host.quitting);
	}

	[Fact]
	public void LifeRefillsPerPeriodAtHomeAndAway(){
		d.chancePoint = 2;
		d.addChanceTimer = 120;
		d.logoutTime = DateTime.Now.Ticks - 130 * TimeSpan.TicksPerSecond;
		BuildMain();
		Frames(1, 0);
		Assert.Equal(3, d.chancePoint);
		// Away for 130 s with 120 s left: one life, and 600 − 10 leaves 590. Away for 2000 s
		// covers 120 s plus three periods, so life stops at 5 and the timer resets to 600.
		Assert.Equal(590, d.addChanceTimer);

		d.chancePoint = 2;
		d.addChanceTimer = 120;
		d.logoutTime = DateTime.Now.Ticks - 2000 * TimeSpan.TicksPerSecond;
		Host.Pause(false);
		Assert.Equal(5, d.chancePoint);
		Assert.Equal(600, d.addChanceTimer);

		d.chancePoint = 3;
		d.addChanceTimer = 1;
		Frames(2, 0.5f);
		// Two half-second frames bring a 1 s timer to 0 without a refill; the third frame adds the
		// life and resets the timer.
		Assert.Equal(3, d.chancePoint);
		Frames(1, 0.5f);
		Assert.Equal(4, d.chancePoint);
		Assert.Equal(600, d.addChanceTimer);
		d.chancePoint = 5;
		d.addChanceTimer = 7;
		Frames(1);
		Assert.Equal(600, d.addChanceTimer);
	}

	[Fact]
	public void PlayTimeStartsAtTheSavedTimeAndGrowsEachFrame(){
		d.playTime = 100;
		MainManager main = BuildMain();
		Frames(3, 0.5f);
		// The saved 100 s plus three 0.5 s frames gives 101.5, so the first frame's time counts
		// too.
		Assert.Equal(101.5, main.playTimeTotal);
	}

	[Fact]
	public void MusicPlaysUnlessMuted(){
		d.muteFlag = true;
		BuildMain();
		Frames(1);
		Assert.False(MainManager.bgm.isPlaying);
		d.muteFlag = false;
		Restart();
		Assert.True(MainManager.instance.GetComponent<AudioSource>().isPlaying);
	}
}

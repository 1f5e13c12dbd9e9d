/*
 * Tests two kinds of reporting. The first test starts the first campaign level with 100 gold,
 * earns 30, completes the level, and checks the session data and the logged analytics calls. The
 * second test adds scripts that throw and counts the failed error-report posts in the log, to show
 * that each distinct exception is reported only once.
 */
using UnityEngine;
using Xunit;

public class J35_Analytics : GameTest
{
	/// <summary>
	/// Each report attempt leaves one log line with this prefix, so counting the lines counts the
	/// reports.
	/// </summary>
	const string ReportPost = "WebRequest: post to http://errors.example/errorreport.php failed";

	/// <summary>A script that fails on every frame, always at the same place.</summary>
	class FailingScript : MonoBehaviour
	{
		void Update()
		{
			// Update runs every frame and fails at the same place, so the same exception repeats.
			throw new InvalidOperationException("failing every frame");
		}
	}

	/// <summary>A script that fails once, elsewhere.</summary>
	class OtherFailingScript : MonoBehaviour
	{
		void Start()
		{
			throw new ArgumentException("failing at start");
		}
	}

	[Fact]
	public void J35_LevelSendsItsSessionAndAnalyticsEvents()
	{
		Boot();
		Campaign.LevelItemDescriptor item = Campaign.instance.levels[0];
		PersistantData.Data.gold = 100;
		Campaign.LoadLevel(item);
		StepUntil(() => Level.current != null && Level.current.initialized);
		string level = Level.current.levelDescriptor.name;
		Assert.Equal(level, DataLoader.Data.sessionData.level);
		Assert.Equal(100, DataLoader.Data.sessionData.goldStart);
		PersistantData.Data.current.EarnGold(30);

		LevelLogic.instance.level_complete();
		StepUntil(() => EngineLoop.LoadedScene == "campaign_screen");

		SessionData session = DataLoader.Data.sessionData;
		Assert.Equal("STATUS_SUCCESS", session.status);
		Assert.Equal(PersistantData.Data.gold, session.goldEnd);
		// At least 130 because the player started with 100 gold and earned 30; completing the
		// level may add more.
		Assert.True(session.goldEnd >= 130);
		Assert.Equal(1, PersistantData.Data.levels[level].completed);
		// Flurry events reach the Android bridge; the Unity Analytics event carries the session.
		Assert.Contains("flurry log LevelStarted_" + level, LoggedMessages);
		Assert.Contains("flurry log LevelCompleted_" + level, LoggedMessages);
		Assert.Contains(LoggedMessages, l => l.StartsWith("Android Java call norvinor.JaneActivity.flurryLogEvent(LevelCompleted_" + level + ")"));
		string analytics = LoggedMessages.Single(l => l.StartsWith("Analytics event LevelCompleteData"));
		Assert.Contains("levelName=" + level, analytics);
		Assert.Contains("status=STATUS_SUCCESS", analytics);
		Assert.Contains("goldEnd=" + session.goldEnd, analytics);
	}

	[Fact]
	public void J35_EachNewExceptionIsReportedOnce()
	{
		Boot();
		GameObject faulty = new GameObject("Faulty");
		faulty.AddComponent<FailingScript>();
		EngineLoop.Step(5);
		// Five frames log five exceptions, but only the first is sent as a report.
		Assert.Equal(5, LoggedMessages.Count(l => l.Contains("failing every frame")));
		Assert.Equal(1, LoggedMessages.Count(l => l.StartsWith(ReportPost)));

		// Start runs once, so this adds one new, different exception.
		faulty.AddComponent<OtherFailingScript>();
		EngineLoop.Step(3);
		// The new exception adds exactly one report, and the repeats from Update still add none.
		Assert.Equal(2, LoggedMessages.Count(l => l.StartsWith(ReportPost)));

		// Other log types are not reported.
		Debug.LogError("an error, not an exception");
		EngineLoop.Step(2);
		Assert.Equal(2, LoggedMessages.Count(l => l.StartsWith(ReportPost)));
	}
}

/*
 * Tests the mission and achievement system through the Achievements object of a launched game
 * scene. Goal builds a config with empty strings instead of nulls for its text fields. Progress
 * reads a named achievement's progress and treats a missing entry as 0. Most tests replace the
 * configured achievements or missions with Set, then log statistics, play runs or claim rewards.
 * They then check progress, completion, the active mission, coins and the analytics events
 * recorded.
 */
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using Xunit;

public class MissionTests : GameTest
{
    static AchievementConfig Goal(string name, AchievementType type, int value, MatchCriteria criteria = MatchCriteria.GREATER_OR_EQUAL)
    {
        return new AchievementConfig { name = name, type = type, value = value, matchCriteria = criteria, keyword = "", costumeToUnlockId = "", iOSID = "", androidID = "" };
    }

    static int Progress(GameScene s, string name)
    {
        // SingleOrDefault throws if two progress entries share a name. An achievement with no
        // entry yet counts as 0.
        AchievementProgress p = s.Achievements.AllAchievementProgress.SingleOrDefault(a => a.achievementName == name);
        return p == null ? 0 : p.progressValue;
    }

    [Fact]
    public void Progress_MatchesTypeKeywordAndLevel()
    {
        GameScene s = Launch();
        AchievementConfig birds = Goal("Birds", AchievementType.JUMPED_OBSTACLES, 5);
        birds.keyword = "bird";
        AchievementConfig levelTwo = Goal("Level Two Jumps", AchievementType.JUMPS, 5);
        levelTwo.isSpecificLocation = true;
        levelTwo.levelNum = 1;
        // Set replaces the scene's configured achievements, so only these two goals are tracked.
        s.Achievements.Set("m_achievements", new[] { birds, levelTwo });

        // Trace for "Birds": "spike" has no bird keyword, the second call is the wrong type, and
        // the third matches because "bird" is one of its keywords. That gives progress 1.
        s.Achievements.LogStatistic(AchievementType.JUMPED_OBSTACLES, 1, new[] { "spike" });
        s.Achievements.LogStatistic(AchievementType.HIT_OBSTACLES, 1, new[] { "bird" });
        s.Achievements.LogStatistic(AchievementType.JUMPED_OBSTACLES, 1, new[] { "ledge", "bird" });
        // The jump is logged without a level, and the goal is tied to levelNum 1. It is expected
        // not to count in the state Launch leaves, so progress stays 0.
        s.Achievements.LogStatistic(AchievementType.JUMPS, 1);

        Assert.Equal(1, Progress(s, "Birds"));
        Assert.Equal(0, Progress(s, "Level Two Jumps"));
    }

    [Fact]
    public void Completion_EqualNeedsAnExactHitGreaterOrEqualDoesNot()
    {
        GameScene s = Launch();
        s.Achievements.Set("m_achievements", new[] { Goal("Exact", AchievementType.COIN, 10, MatchCriteria.EQUAL), Goal("AtLeast", AchievementType.COIN, 10) });

        s.Achievements.LogStatistic(AchievementType.COIN, 9);
        // The totals reach 9 and then 11. They pass 10 without ever equalling it, so EQUAL stays
        // incomplete while GREATER_OR_EQUAL completes.
        s.Achievements.LogStatistic(AchievementType.COIN, 2);

        List<AchievementProgress> all = s.Achievements.AllAchievementProgress;
        Assert.False(all.Single(p => p.achievementName == "Exact").isComplete);
        Assert.True(all.Single(p => p.achievementName == "AtLeast").isComplete);
    }

    [Fact]
    public void SingleRunDistance_KeepsTheBestRun()
    {
        GameScene s = Launch();
        // Init makes "Deep Drop" the active mission with fresh progress, so both runs below
        // measure against it.
        s.Achievements.Init(new List<AchievementProgress>(), new List<string>(), true, 1, "Deep Drop", new AchievementProgress { achievementName = "Deep Drop" });

        s.OneTap.PlayPressed();
        Land(s, -8);
        s.Game.LoseGame();
        s.Game.DontContinue();
        // The bean is put back at depth 8 before the second run. The expected progress of 8 is the
        // first run's value, not a sum of the two runs.
        s.Bean.transform.position = new Vector3(-1.5f, -8);
        s.OneTap.PlayPressed();
        Land(s, -11);
        s.Game.LoseGame();
        s.Game.DontContinue();

        Assert.Equal(8, s.Achievements.ActiveMissionProgress.progressValue);
    }

    [Fact]
    public void Missions_OnboardingFirstThenRandomAndSkipMovesOn()
    {
        GameScene s = Launch();
        // A new install starts on the onboarding mission "First Jumps".
        Assert.Equal("First Jumps", s.Achievements.ActiveMission.name);
        Assert.False(s.Achievements.HasCompletedOnboarding);

        s.Achievements.SkipMission();

        Assert.True(s.Achievements.HasCompletedOnboarding);
        // After a skip, the next mission is drawn from the remaining pool, so either name is
        // accepted.
        Assert.Contains(s.Achievements.ActiveMission.name, new[] { "Leaper", "Deep Drop" });
        // The skip event carries the skipped mission's name as its first parameter.
        Assert.Contains(FirebaseAnalytics.Events, e => e.Key == "mission_skipped" && (string)e.Value[0].Value == "First Jumps");
    }

    [Fact]
    public void Missions_NoneToOfferLeavesNoActiveMission()
    {
        GameScene s = Launch();
        s.Achievements.Set("m_missions", new AchievementConfig[0]);

        s.Achievements.SkipMission();
        Assert.Null(s.Achievements.ActiveMission);

        // Re-initialising with nothing completed and onboarding not done still offers nothing,
        // because the mission list is empty.
        s.Achievements.Init(new List<AchievementProgress>(), new List<string>(), false, -1, "", null);
        s.Achievements.SetMission();
        Assert.Null(s.Achievements.ActiveMission);
    }

    [Fact]
    public void Claim_PaysTheRewardTimesOneTwoOrThree()
    {
        GameScene s = Launch();
        int coins = 0;
        foreach (int multiplier in new[] { 1, 2, 3 })
        {
            s.Achievements.ClaimMissionReward(multiplier);
            // Each claim pays 50 times the multiplier: 50, then 50 + 100 = 150, then 150 + 150 =
            // 300.
            Assert.Equal(coins += 50 * multiplier, s.Game.Coins);
        }

        Assert.Equal(new[] { "mission_complete", "mission_doubled", "mission_tripled" },
            FirebaseAnalytics.Events.Where(e => e.Key == "earn_virtual_currency").Select(e => e.Value[0].Value));
        // With every mission claimed the list starts over.
        Assert.Empty(s.Achievements.CompletedMissions);
    }

    [Fact]
    public void Save_ThenTheNextLaunchRestoresProgressMissionAndCoins()
    {
        GameScene s = Play();
        // Landing at depth 4 passes the bird, which completes "Bird Dodger" before the claim.
        Land(s, -4);
        s.Achievements.ClaimMissionReward(1);
        string mission = s.Achievements.ActiveMission.name;

        Host.Reset();
        s = Launch();

        // Host.Reset keeps saved data, so the relaunch restores the mission chosen after the
        // claim, the completed list and the 50 coins.
        Assert.Equal(mission, s.Achievements.ActiveMission.name);
        Assert.True(s.Achievements.HasCompletedOnboarding);
        Assert.Equal(new[] { "First Jumps" }, s.Achievements.CompletedMissions);
        Assert.True(s.Achievements.AllAchievementProgress.Single(p => p.achievementName == "Bird Dodger").isComplete);
        Assert.Equal(50, s.Game.Coins);
    }
}

/*
 * Tests a run in the game scene. Play launches and presses play. Host.Press, Host.Release and
 * Host.Frame simulate holding and releasing the input. Land puts the bean on a ledge at a negative
 * y depth. Collisions are simulated by sending OnTriggerEnter2D with the other collider.
 * Assertions read the bean's velocity, animator triggers, mission and achievement progress, coins
 * and analytics events.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void Climb_LaunchesWithThrustLogsJumpsAndPassesAnObstacleOnce()
    {
        GameScene s = Play();

        Host.Press();
        Host.Frame();
        Assert.Contains("Jump", s.BeanAnimator.triggers);
        // On the press frame the bean gets the Jump trigger and a downward velocity of exactly -3.
        Assert.Equal(-3f, s.BeanBody.velocity.y);
        float launched = s.BeanBody.velocity.x;
        Host.Frames(3);
        Assert.True(s.BeanBody.velocity.x > launched, "held: thrust outweighs the pull to the wall");
        Host.Release();
        float held = s.BeanBody.velocity.x;
        Host.Frame();
        Assert.True(s.BeanBody.velocity.x < held, "released: only the pull to the wall");

        // Two landings count two jumps for the active mission. Both pass the bird, but Bird Dodger
        // rises only once. Distance is the deepest depth reached, 5.
        Land(s, -4);
        Land(s, -5);

        Assert.Equal(2, s.Achievements.ActiveMissionProgress.progressValue);
        Assert.True(s.Bird.HasPassed);
        Assert.Equal(1, s.Achievements.AllAchievementProgress.Single(p => p.achievementName == "Bird Dodger").progressValue);
        Assert.Equal(5, s.Bean.Distance);
    }

    [Fact]
    public void Death_FallsSeeksBackContinuesWithTheDistanceBankedThenCountsDownToGameOver()
    {
        GameScene s = Play();
        Land(s, -4);
        // Hitting the spike ends the game at once and shows the continue panel with the active
        // mission's text.
        s.Bean.gameObject.SendMessage("OnTriggerEnter2D", s.Spike.GetComponent<Collider2D>());

        Assert.True(s.Game.IsGameOver);
        Assert.True(s.Spike.HasHit);
        Assert.True(s.ContinuePanel.gameObject.activeSelf);
        Assert.Equal("Jump twice", s.ContinuePanel.m_missionDescription.text);
        Assert.Equal("Fall", s.BeanAnimator.triggers.Last());
        Assert.True(Host.RunUntil(() => !s.Bean.IsFalling));
        // After the fall ends, the bean moves back up until it is within 0.05 of the restart
        // target.
        Assert.True(Host.RunUntil(() => Mathf.Abs(s.Bean.transform.position.y - s.Game.RestartTarget) < 0.05f));

        s.Game.Continue();
        Land(s, -9);
        Assert.False(s.Game.IsGameOver);
        // After continuing, distance reaches 9, so the earlier 4 is kept rather than restarted.
        Assert.Equal(9, s.Bean.Distance);

        s.KillBox.gameObject.SendMessage("OnTriggerEnter2D", s.BeanCollider);
        // 300 frames into the game-over countdown the panel is still open. It closes later on its
        // own.
        Host.Frames(300);
        Assert.True(s.ContinuePanel.gameObject.activeSelf);
        Assert.True(Host.RunUntil(() => !s.ContinuePanel.gameObject.activeSelf));
        Host.Frames(5);
        // Only one level_complete event is recorded, and it carries the final distance as the long
        // 9.
        Assert.Single(Firebase.Analytics.FirebaseAnalytics.Events, e => e.Key == "level_complete" && e.Value[0].Value.Equals(9L));
    }

    [Fact]
    public void Bonus_DriftsUpIsCollectedOnceAndLeavesAboveTheCamera()
    {
        GameScene s = Play();
        Bonus bonus = Scenes.SpawnBonus(s, -6);
        Host.Frame();
        // One frame after spawning at -6 the bonus has moved up by 0.02.
        Assert.Equal(-5.98f, bonus.transform.position.y, 3);

        bonus.gameObject.SendMessage("OnTriggerEnter2D", s.BeanCollider);
        bonus.gameObject.SendMessage("OnTriggerEnter2D", s.BeanCollider);
        // Two triggers give 5 coins, so the second collection is ignored.
        Assert.Equal(5, s.Game.Coins);

        // A destroyed Unity object compares as false. The bonus is expected to be destroyed within
        // 200 frames.
        Assert.True(Host.RunUntil(() => !bonus, 200));
        Assert.True(bonus.transform.position.y > s.Camera.transform.position.y + 10);
    }

    [Fact]
    public void Bonus_AtGameOverNearOnesAreCollectedAndFarOnesRemoved()
    {
        GameScene s = Play();
        Bonus near = Scenes.SpawnBonus(s, -4);
        Bonus far = Scenes.SpawnBonus(s, -20);

        s.Game.LoseGame();
        Host.Frame();

        // At game over the bonus far below is destroyed. The near one stays to play its Collect
        // animation.
        Assert.False(far);
        Assert.True(near);
        Assert.Equal("Collect", near.GetComponent<Animator>().triggers.Single());
        // No coins yet: collecting at game over starts the animation only.
        Assert.Equal(0, s.Game.Coins);
    }

    [Fact]
    public void Costumes_SwitchSpritesAndRopesAndUnlockOnlyThroughTheirAchievement()
    {
        GameScene s = Play();
        Assert.Equal(new[] { "Default" }, s.Game.GetUnlockedCostumes().Select(c => c.name));
        s.CostumeInfo.PopulateInfo(s.Costumes[1]);
        Assert.Equal("Hard Hat", s.CostumeInfoTitle.text);
        Assert.Equal("Jump past a bird", s.CostumeQuest.text);
        // The progress bar's y position is 36 before the quest is done and 466 once it is
        // complete.
        Assert.Equal(36f, s.CostumeProgressBar.rectTransform.anchoredPosition.y);

        Land(s, -4);
        // Passing the bird completes the costume's achievement; playing alone does not unlock it.
        Assert.Equal(new[] { "Default", "Helmet" }, s.Game.GetUnlockedCostumes().Select(c => c.name));
        s.CostumeInfo.PopulateInfo(s.Costumes[1]);
        Assert.Equal(466f, s.CostumeProgressBar.rectTransform.anchoredPosition.y);

        s.Bean.SetCostume("Helmet");
        Assert.Equal("Helmet torso", s.Torso.sprite.name);
        Assert.True(s.Hat.gameObject.activeSelf);
        Assert.True(s.Costumes[1].ropeTop.activeSelf);
        // Only the worn costume's rope top is active.
        Assert.False(s.Costumes[0].ropeTop.activeSelf);
        s.Bean.ShowCostume("Default");
        Assert.False(s.Hat.gameObject.activeSelf);

        // A fixed seed makes the random pick repeat; either unlocked costume is accepted.
        Random.InitState(1);
        s.Bean.SetRandomCostume();
        Assert.Contains(s.Torso.sprite.name, new[] { "Default torso", "Helmet torso" });

        s.CostumeUnlocked.PopulateInfo(s.Costumes[1]);
        Assert.Equal("Hard Hat", s.CostumeUnlockedTitle.text);
        Assert.True(s.UnlockSource.isPlaying);
        // The unlock sound plays through the Interface mixer group.
        Assert.Equal("Interface", s.UnlockSource.outputAudioMixerGroup.name);
    }
}

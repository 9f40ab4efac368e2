using System.Collections.Generic;
using DalmeTor.OneTapUI;
using PriraRen.SaveLoad;
using UnityEngine;

/// <summary>
/// Runs the game scene. A run starts when OneTapManager's play is pressed; when the climber dies
/// the continue panel opens, and the run either continues from where the climber fell or ends.
/// Coins, costume, best distance and the achievement state are saved through SaveLoadManager.
/// </summary>
public class GameManager : MonoBehaviour
{
	private const string SAVE_FILENAME = "gameSave";

	[SerializeField]
	private AbseilCharacterControl m_character;
	[SerializeField]
	private BeanAchievementManager m_achievementManager;
	[SerializeField]
	private BeanAnalyticsManager m_analyticsManager;
	[SerializeField]
	private BeanAppManager m_appManager;
	[SerializeField]
	private ContinuePanel m_continuePanel;
	[SerializeField]
	private GameObject m_gameCamera;
	[SerializeField]
	private Obstacle[] m_obstacles;

	[SerializeField]
	private int m_level = 0;
	[SerializeField]
	private bool[] m_unlockedLevels = { true };
	[SerializeField]
	private int m_bonusCoinValue = 5;
	[SerializeField]
	private string m_themeName = "Default";

	// No run is going until play is pressed.
	private bool m_isGameOver = true;
	private float m_restartTarget;
	private float m_runStartTime;
	private int m_runJumps;
	private int m_runObstaclesPassed;

	private int m_coins;
	private int m_bestDistance;
	private string m_costume = "Default";

	public bool IsGameOver
	{
		get { return m_isGameOver; }
	}

	public GameObject GameCamera
	{
		get { return m_gameCamera; }
	}

	/// <summary>
	/// Height the climber seeks back to after its death fall: where it died.
	/// </summary>
	public float RestartTarget
	{
		get { return m_restartTarget; }
	}

	public int Level
	{
		get { return m_level; }
	}

	public bool[] UnlockedLevels
	{
		get { return m_unlockedLevels; }
	}

	public Obstacle[] AllObstacles
	{
		get { return m_obstacles; }
	}

	public int Coins
	{
		get { return m_coins; }
	}

	private void Start()
	{
		OneTapManager.Instance.OnGameStarted += StartGame;

		LoadGame();
	}

	private void StartGame()
	{
		m_isGameOver = false;
		m_runStartTime = Time.time;
		m_runJumps = 0;
		m_runObstaclesPassed = 0;

		m_character.StartGame(false);
		m_achievementManager.StartGame(false);
		m_analyticsManager.StartSession(m_themeName);
	}

	public void BeanJump()
	{
		m_runJumps++;
	}

	// Called once for each obstacle passed on a landing.
	public void BeanLand()
	{
		m_runObstaclesPassed++;
	}

	/// <summary>
	/// Play stops, and the continue panel opens and counts down. A second death before the run
	/// goes on, such as the kill box catching the falling climber, changes nothing.
	/// </summary>
	public void LoseGame()
	{
		if (m_isGameOver)
		{
			return;
		}
		m_isGameOver = true;
		m_restartTarget = m_character.transform.position.y;

		m_continuePanel.gameObject.SetActive(true);
		m_continuePanel.Populate();
	}

	/// <summary>
	/// Continue button: the run goes on, keeping the distance so far.
	/// </summary>
	public void Continue()
	{
		m_continuePanel.gameObject.SetActive(false);
		m_isGameOver = false;

		m_character.StartGame(true);
		m_achievementManager.StartGame(true);
	}

	/// <summary>
	/// The countdown ran out or the player declined: the run ends.
	/// </summary>
	public void DontContinue()
	{
		// The panel calls this on every frame past its limit until it is closed.
		if (!m_continuePanel.gameObject.activeSelf)
		{
			return;
		}
		m_continuePanel.gameObject.SetActive(false);

		int distance = (int)m_character.Distance;
		m_achievementManager.LogStatistic(AchievementType.DISTANCE, distance);
		m_achievementManager.EndGame();

		print("Run over: distance " + distance + ", jumps " + m_runJumps + ", obstacles passed " + m_runObstaclesPassed);
		m_analyticsManager.GameOver(distance, distance > m_bestDistance, (int)(Time.time - m_runStartTime), m_themeName, m_character.KillerSegment, m_character.KillerObstacle);
		m_appManager.GameOver();

		SaveGame(true);
	}

	public void GiveCoins(int a_coins)
	{
		m_coins += a_coins;
		m_analyticsManager.SetCoins(m_coins);
	}

	public void GiveBonusCoins()
	{
		m_analyticsManager.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.Gameplay, BeanAnalyticsManager.VirtualCurrency.Coins, m_bonusCoinValue);
		GiveCoins(m_bonusCoinValue);
	}

	public List<Costume> GetUnlockedCostumes()
	{
		List<Costume> unlocked = new List<Costume>();
		foreach (Costume costume in m_character.Costumes)
		{
			if (m_achievementManager.GetIsCostumeUnlocked(costume.name))
			{
				unlocked.Add(costume);
			}
		}
		return unlocked;
	}

	public void SetCostume(string a_costumeName)
	{
		m_costume = a_costumeName;
		m_analyticsManager.SetCurrentCostume(a_costumeName);
		SaveGame(false);
	}

	/// <summary>
	/// At game over the finished run's distance also counts toward the best.
	/// </summary>
	public void SaveGame(bool a_isGameOver)
	{
		if (a_isGameOver)
		{
			m_bestDistance = Mathf.Max(m_bestDistance, (int)m_character.Distance);
		}

		GameSaveData data = new GameSaveData();
		data.coins = m_coins;
		data.bestDistance = m_bestDistance;
		data.costume = m_costume;
		data.achievementProgress = m_achievementManager.AllAchievementProgress;
		data.completedMissions = m_achievementManager.CompletedMissions;
		data.hasCompletedOnboarding = m_achievementManager.HasCompletedOnboarding;
		data.currentOnboardingMission = m_achievementManager.CurrentOnboardingMission;
		data.activeMissionName = m_achievementManager.ActiveMission != null ? m_achievementManager.ActiveMission.name : string.Empty;
		data.activeMissionProgress = m_achievementManager.ActiveMissionProgress;

		SaveLoadManager.SaveFile(SAVE_FILENAME, JsonUtility.ToJson(data), isCrypted: true);
	}

	/// <summary>
	/// Without a save, this is a first launch and the first mission starts.
	/// </summary>
	private void LoadGame()
	{
		string json = SaveLoadManager.LoadFile(SAVE_FILENAME, isCrypted: true);
		if (json == null)
		{
			m_achievementManager.StartFirstMission();
			return;
		}

		GameSaveData data = JsonUtility.FromJson<GameSaveData>(json);
		m_coins = data.coins;
		m_bestDistance = data.bestDistance;

		m_achievementManager.Init(data.achievementProgress, data.completedMissions, data.hasCompletedOnboarding,
		                          data.currentOnboardingMission, data.activeMissionName, data.activeMissionProgress);
		m_character.SetCostume(data.costume);
	}
}

[System.Serializable]
public class GameSaveData
{
	public int coins;
	public int bestDistance;
	public string costume;
	public List<AchievementProgress> achievementProgress;
	public List<string> completedMissions;
	public bool hasCompletedOnboarding;
	public int currentOnboardingMission;
	public string activeMissionName;
	public AchievementProgress activeMissionProgress;
}

using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System.Linq;

// Track achievements and mission progress

public class BeanAchievementManager : MonoBehaviour
{

	[SerializeField]
	private AchievementConfig[] m_achievements;
	[SerializeField]
	private AchievementConfig[] m_missions;
	[SerializeField]
	private AchievementConfig[] m_onboardingMissions;

	private int m_currentOnboardingMission = 0;

	private bool m_hasCompletedOnboarding = false;

	private List<AchievementProgress> m_achievementProgress;


	// Current mission logging
	private AchievementConfig m_activeMission;
	private AchievementProgress m_activeMissionProgress;

	// Current mission progress before starting new level
	// If greater, set it back up
	private AchievementProgress m_oldMissionProgress;

	private List<string> m_completedMissions;

	[SerializeField]
	private string m_leaderBoardID;
	[SerializeField]
	private string m_googlePlayleaderBoardID;
	[SerializeField]
	private BeanAnalyticsManager m_analyticsManager;
	[SerializeField]
	private GameManager m_gameManager;


	[SerializeField]
	private int m_missionCoinReward;

	public List<AchievementProgress> AllAchievementProgress
	{
		get { return m_achievementProgress; }
	}

	public AchievementConfig ActiveMission
	{
		get { return m_activeMission; }
	}
	public AchievementProgress ActiveMissionProgress
	{
		get { return m_activeMissionProgress; }
	}

	public List<string> CompletedMissions
	{
		get { return m_completedMissions; }
	}

	public int CurrentOnboardingMission
	{
		get { return m_currentOnboardingMission; }
	}
	public bool HasCompletedOnboarding
	{
		get { return m_hasCompletedOnboarding; }
	}

	/// <summary>
	/// Runs every call against all achievements and the active mission, and updates each match's
	/// progress.
	/// </summary>
	public void LogStatistic(AchievementType a_type, int a_value, string[] a_keywords = null)
	{
		// Show log statistic parameters for debug purposes
		string text = a_type + " " + a_value + " ";
		if(a_keywords != null)
		{
			foreach(string word in a_keywords)
			{
				text += " " + word;
			}
		}
		Debug.Log("Log Statistic: "+ text);

		// Copies are used so adding the active mission does not change the configured array or the
		// saved progress list.
		List<AchievementConfig> achievements = new List<AchievementConfig>(m_achievements);
		List<AchievementProgress> progresses = new List<AchievementProgress>(m_achievementProgress);


		// Check the active mission also
		if(m_activeMission != null)
		{
			print("Including current mission " + m_activeMission.name);

			achievements.Add(m_activeMission);
			progresses.Add(m_activeMissionProgress);
		}


		foreach(AchievementConfig achievement in achievements)
		{

			// NEW HIGHSCORE type, can ONLY be >= comparitor
			if(achievement.type == AchievementType.NEW_HIGHSCORE)
			{
				// Forces the rule onto the shared config object each call, overriding what was set
				// up for it.
				achievement.matchCriteria = MatchCriteria.GREATER_OR_EQUAL;
			}

			// CONSECUTIVE DAYS - only single run compatible, and can only be >= ?
			if(achievement.type == AchievementType.CONSECUTIVE_DAYS)
			{
				achievement.isSingleRun = true;
				achievement.matchCriteria = MatchCriteria.GREATER_OR_EQUAL;
			}

			bool doesMatch = false;

			// First check if the type matches
			if(a_type == achievement.type)
			{

				Debug.Log("Achievement type matches " + achievement.name);

				// Next check if the keyword matches, or is empty
				if(achievement.keyword == string.Empty)
				{
					doesMatch = true;
				}
				else
				{
					print("Match Keywords: " + a_keywords);
					// Check the keywords array
					if(a_keywords != null)
					{
						foreach(string word in a_keywords)
						{
							print("keyword: " + word);
							print("achievement.keyword: " + achievement.keyword);
							if(word == achievement.keyword)
							{
								doesMatch = true;
							}
						}
					}
				}
			}

			// Last thing to check is we are in required level, if any.
			if(achievement.isSpecificLocation)
			{
				if(achievement.levelNum != m_gameManager.Level)
				{
					doesMatch = false;
				}
			}


			if(doesMatch)
			{
				Debug.Log("Achievement matches " + achievement.name);

				// Now update the achievement progress.
				bool exitsingProgress = false;
				AchievementProgress progress = null;
				// If several entries share the name, the last one wins.
				foreach(AchievementProgress p in progresses)
				{
					if(p.achievementName == achievement.name)
					{
						exitsingProgress = true;
						progress = p;
					}
				}

				bool alreadyComplete = false;
				if(exitsingProgress)
				{
					if(progress.isComplete)
					{
						alreadyComplete = true;
					}
				}
				else
				{
					// Create progress and set
					progress = new AchievementProgress();
					progress.achievementName = achievement.name;
					// New progress goes into the saved list, not the local copy.
					m_achievementProgress.Add(progress);
				}

				// If not complete yet, progress
				if(!alreadyComplete)
				{
					// Single run achievements are hi score no matter what.
					if(achievement.isSingleRun && achievement.type == AchievementType.DISTANCE)
					{
						if(a_value > progress.progressValue)
						{
							progress.progressValue = a_value;
						}
					}
					else
					{
						progress.progressValue += a_value;
					}

					print("Progress on mission " + achievement.name + " = " + progress.progressValue + " / " + achievement.value);

					// Check complete state

					// EQUAL
					if(achievement.matchCriteria == MatchCriteria.EQUAL)
					{
						// Completes only on an exact hit, e.g. target 10 reached by 9 then +2
						// gives 11 and never completes.
						if(progress.progressValue == achievement.value)
						{
							progress.isComplete = true;
						}
					}
					// GREATER
					else if(achievement.matchCriteria == MatchCriteria.GREATER_OR_EQUAL)
					{
						if(progress.progressValue >= achievement.value)
						{
							progress.isComplete = true;
						}
					}

					// If complete, notify auenalytics and present to social platforms
					if(progress.isComplete)
					{
						print("ACHIEVEMENT COMPLETE " + achievement.name);

						// Complete current mission?
						if(achievement == m_activeMission)
						{
							m_analyticsManager.CompleteMission(m_activeMission.name);
						}

						if(achievement.isPlatformAchievement)
						{
							SendAchievement(achievement);
						}

						// Saves on every completion.
						m_gameManager.SaveGame(false);
					}
				}
				else
				{
					print("This achievement is already complete, ignore.");
				}
			}
		}
	}

	/// <summary>
	/// Costumes not named by any achievement count as unlocked. A named one unlocks once any linked
	/// achievement is complete.
	/// </summary>
	public bool GetIsCostumeUnlocked(string a_costumeName)
	{
		// Check this is unlockable by achievements...
		bool isCertainAchievementType = false;

		// No matching, assume it's unlocked for other reasons ?
		foreach(AchievementConfig a in m_achievements)
		{
			if(a.costumeToUnlockId == a_costumeName)
			{
				isCertainAchievementType = true;

				// if appropriate achievement ID
				// If progress on this Ach
				foreach(AchievementProgress p in m_achievementProgress)
				{
					if(a.name == p.achievementName)
					{
						// Has Complete yet (no claim neede)
						if(p.isComplete)
						{
							return true;
						}
					}
				}
			}
		}

		// If we matched the name, return isnt complete, don't check anything else
		if(isCertainAchievementType)
		{
			return false;
		}

		return true;
	}

	public AchievementProgress GetProgressForAchievement( AchievementConfig a_achievement )
	{
		// Loop all & return matching
		foreach ( AchievementProgress p in m_achievementProgress )
		{
			if ( p.achievementName == a_achievement.name )
			{
				return p;
			}
		}

		return null;
	}

	private void Awake()
	{
		m_achievementProgress = new List<AchievementProgress>();
		m_completedMissions = new List<string>();
	}
	private void Start()
	{
		
	}

	public void StartGame(bool a_isContinue)
	{
		if(m_activeMission != null && m_activeMission.isSingleRun)
		{
			print("StartGame, active Mission: " + m_activeMission);

			m_oldMissionProgress = m_activeMissionProgress;

			if(m_activeMission.isSingleRun && m_activeMission.type == AchievementType.DISTANCE)
			{
				// Dont update till the game is over.
			}
			else
			{
				// For single-run missions other than distance, a fresh start clears progress so
				// only one run counts. A continue keeps it.
				if(!a_isContinue)
				{
					m_activeMissionProgress = new AchievementProgress();
					m_activeMissionProgress.achievementName = m_activeMission.name;
				}
			}
		}
	}

	public void EndGame()
	{
		// Check current best for single run - ie going down a hole and falling to a new low,
		// should not update mission progress as the new low.
		if(m_activeMission != null && m_activeMission.isSingleRun && m_activeMission.type == AchievementType.DISTANCE)
		{
			if(m_oldMissionProgress != null && m_activeMissionProgress != null && m_oldMissionProgress.progressValue > m_activeMissionProgress.progressValue)
			{
				m_activeMissionProgress.progressValue = m_oldMissionProgress.progressValue;
			}
		}
	}

	public void Init(List<AchievementProgress> a_achievementProgress,
	                 List<string> a_completedMissions,
	                 bool a_hasCompletedOnboarding,
	                 int a_currentOnboardingMission,
	                 string a_activeMissionName,
	                 AchievementProgress a_activeMissionProgress)
	{
		m_achievementProgress = a_achievementProgress;
		m_completedMissions = a_completedMissions;

		m_hasCompletedOnboarding = a_hasCompletedOnboarding;
		m_currentOnboardingMission = a_currentOnboardingMission;

		m_activeMissionProgress = a_activeMissionProgress;

		print("ACHIEVEMENT MANAGER INIT: " + a_activeMissionName);

		// Load the active mission
		List<AchievementConfig> missions = new List<AchievementConfig>(m_missions);
		missions.AddRange(m_onboardingMissions);
		// An empty name leaves the active mission as it was.
		if(a_activeMissionName != string.Empty)
		{
			foreach(AchievementConfig m in missions)
			{

				if(m.name == a_activeMissionName)
				{
					m_activeMission = m;
					break;
				}
			}
		}

		print("ACHIEVEMENT MANAGER ACTIVE MISSIONL " + m_activeMission);
		if(m_activeMission != null)
		{
			print("(NAME) + " + m_activeMission.name);
		}

		int completed = 0;
		foreach(AchievementProgress p in m_achievementProgress)
		{
			if(p.isComplete)
			{
				completed++;
			}
		}
		print ("ACHIEVEMENTS LOADED." + completed + " completed, and currently making progress on " + (m_achievementProgress.Count - completed) + " others with " + m_completedMissions.Count + " missions completed");
	}

	public void SkipMission()
	{
		m_analyticsManager.SkipMission(m_activeMission.name);
		NextMission();
	}

	// Select a mission that you havent already completed
	// And that is acivated for the current level
	public void SetMission()
	{
		print("SetMission");
		// Random missions begin once onboarding is flagged done or the index has passed the last
		// onboarding mission.
		if(m_hasCompletedOnboarding || m_currentOnboardingMission >= m_onboardingMissions.Length)
		{
			m_hasCompletedOnboarding = true;

			List<AchievementConfig> availableMissions = new List<AchievementConfig>();

			// Loop all missions to determine which is available.
			foreach(AchievementConfig m in m_missions)
			{

				// Achievement is usable if it's not locaiton specific OR the current player has unlocked
				// the corresponding level.
				if(!m.isSpecificLocation || m_gameManager.UnlockedLevels[m.levelNum])
				{
					if(!m_completedMissions.Contains(m.name))
					{
						availableMissions.Add(m);
					}
				}
			}

			// Clears the completed list and picks again, so missions repeat after all are done.
			// With none completed, a fresh list offers nothing either, so no mission is set.
			if(availableMissions.Count == 0)
			{
				if(m_completedMissions.Count == 0)
				{
					m_activeMission = null;
					m_gameManager.SaveGame(false);
					return;
				}

				// Every mission is complete, so start over with a fresh list.
				m_completedMissions = new List<string>();
				SetMission();
				return;
			}

			// The int upper bound is exclusive, so any available mission can be chosen.
			m_activeMission = availableMissions[Random.Range(0, availableMissions.Count)];

			print("SetMission " + m_activeMission.name);

			// Create progress
			m_activeMissionProgress = new AchievementProgress();
			m_activeMissionProgress.achievementName = m_activeMission.name;
		}
		else
		{
			// When you've completed all onboarding ones
			if(m_currentOnboardingMission == -1)
			{
				m_activeMission = null;
			}
			else
			{
				m_activeMission = m_onboardingMissions[m_currentOnboardingMission];

				// Create progress
				m_activeMissionProgress = new AchievementProgress();
				m_activeMissionProgress.achievementName = m_activeMission.name;
			}
		}

		if(m_activeMission != null)
		{
			m_analyticsManager.StartMission(m_activeMission.name);
		}

		// Save the game once we get a new mission.
		m_gameManager.SaveGame(false);
	}

	public void StartFirstMission()
	{
		print("StartFirstMission");
		m_currentOnboardingMission = 0;
		SetMission();
	}

	public void LogKeyword(AchievementType a_type, string a_value)
	{
		// If achievment type and keyword matches, send the achievement.
		foreach(AchievementConfig a in m_achievements)
		{
			if(a_type == a.type && a_value == a.keyword)
			{
				SendAchievement(a);
			}
		}
	}

	// Report progress / unlock.
	private void SendAchievement(AchievementConfig a_achievement)
	{
		string platformID = a_achievement.iOSID;
		if(Application.platform == RuntimePlatform.Android)
		{
			platformID = a_achievement.androidID;
		}

		// Send event to analytics
		m_analyticsManager.UnlockAchievement(platformID, a_achievement.name);


		// The analytics event is sent even without a platform ID. Only the platform report is
		// skipped.
		if(platformID == string.Empty)
		{
			return;
		}

		// Send event to apple / google
		if(Social.localUser.authenticated)
		{
			IAchievement platformAchievement = Social.CreateAchievement();
			platformAchievement.id = platformID;
			// 100% unlocks the achievement in one report.
			platformAchievement.percentCompleted = 100d;

			platformAchievement.ReportProgress(
			                      (bool result) => {
				if (result) {
					Debug.Log("Successfully reported progress");
				}else{
					Debug.Log("Failed to report progress");
				}
			});
		}
	}




	private void SendScore(int a_score)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			Social.ReportScore( a_score, m_googlePlayleaderBoardID, (bool a_result) => OnScoreResult( a_result ) );
		}
		else
		{
			Social.ReportScore( a_score, m_leaderBoardID, (bool a_result) => OnScoreResult( a_result ) );
		}
	}

	private void OnScoreResult(bool a_result)
	{
		if ( a_result )
		{
			Debug.Log( "score submission successful" );
		}
		else
		{
			Debug.Log( "score submission failed" );
		}
	}

	public void ClaimMissionRewardDouble()
	{

	}
	public void ClaimMissionRewardTriple()
	{

	}

	public AchievementConfig GetAchievementForCostume(Costume a_costume)
	{
		foreach(AchievementConfig a in m_achievements)
		{
			if(a.costumeToUnlockId == a_costume.name)
			{
				return a;
			}
		}

		return null;
	}

	// Complete active mission, start another.
	public void ClaimMissionReward(int a_multiplier)
	{
		// Coins are the reward times the multiplier, e.g. 50 × 3 = 150. Only multipliers 1 to 3
		// log a currency event, but any multiplier pays.
		m_analyticsManager.ClaimMissionReward(m_activeMission.name, a_multiplier);

		if(a_multiplier == 1)
		{
			m_analyticsManager.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.MissionComplete, BeanAnalyticsManager.VirtualCurrency.Coins, m_missionCoinReward * a_multiplier);
		}
		else if(a_multiplier == 2)
		{
			m_analyticsManager.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.MissionDouble, BeanAnalyticsManager.VirtualCurrency.Coins, m_missionCoinReward * a_multiplier);
		}
		else if(a_multiplier == 3)
		{
			m_analyticsManager.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.MissionTripled, BeanAnalyticsManager.VirtualCurrency.Coins, m_missionCoinReward * a_multiplier);
		}

		m_gameManager.GiveCoins(m_missionCoinReward * a_multiplier);

		m_completedMissions.Add(m_activeMission.name);
		print("Completed Current Mission: " + m_activeMission.name);


		// Logged before NextMission, so the claimed mission is still active and counts too if its
		// type is MISSIONS.
		LogStatistic(AchievementType.MISSIONS, 1);

		NextMission();


	}

	private void NextMission()
	{
		// The onboarding index moves on only while onboarding. SetMission then picks from
		// whichever list applies.
		if(!m_hasCompletedOnboarding)
		{
			m_currentOnboardingMission++;
			if(m_currentOnboardingMission >= m_onboardingMissions.Length)
			{
				m_hasCompletedOnboarding = true;
			}
		}

		SetMission();
	}
}

[System.Serializable]
public class AchievementConfig
{
	public string name;
	public AchievementType type;
	public MatchCriteria matchCriteria;
	/// <summary>
	/// Target that progressValue is compared against using matchCriteria.
	/// </summary>
	public int value;

	// If it can only be obtained from a specific level
	public bool isSpecificLocation;
	public int levelNum;

	// True if the mission uses single run value to track progress
	// Distance is an example - last run elevattion only matters in landing the mission.
	// Alternatives don't allow it to compare best run, or continued runs
	public bool isSingleRun;

	// Name of Costume to unlock
	public string costumeToUnlockId;
	public bool isPlatformAchievement;

	// Keywords, which can be one of many options for the same achievement type.
	public string keyword;

	public string description;

	// Various platform IDs
	public string iOSID;
	public string androidID;

}

[System.Serializable]
public class AchievementProgress
{
	/// <summary>
	/// Matched to AchievementConfig.name.
	/// </summary>
	public string achievementName;
	public int progressValue;
	public bool isComplete;
	public bool isClaimed;
}

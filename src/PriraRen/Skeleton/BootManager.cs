using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PriraRen.Skeleton
{
	/// <summary>
	/// Start of the app. Runs each boot step in turn, waits for the intro animation to call back,
	/// then leaves INTRO and loads the game scene. The steps stay loaded for the whole session.
	/// </summary>
	public class BootManager : MonoBehaviour
	{
		public enum State
		{
			INTRO,
			GAME
		}

		public static State state = State.INTRO;

		[SerializeField]
		private AbstractBootInstance[] m_bootInstances = null;

		[SerializeField]
		private string m_gameSceneName = "Game";

		private void Awake()
		{
			state = State.INTRO;
			DontDestroyOnLoad(gameObject);
		}

		private void Start()
		{
			StartCoroutine(Boot());
		}

		private IEnumerator Boot()
		{
			foreach (AbstractBootInstance bootInstance in m_bootInstances)
			{
				bootInstance.Init();

				while (!bootInstance.IsBootFinished)
				{
					yield return null;
				}

				Debug.Log("[BootManager] " + bootInstance.GetType().Name + " finished");
			}

			// Without an intro in the scene there is nothing to wait for.
			bool introFinished = IntroAnimation.Instance == null;
			if (!introFinished)
			{
				IntroAnimation.Instance.PlayAnimation(() => introFinished = true);
			}

			while (!introFinished)
			{
				yield return null;
			}

			state = State.GAME;
			SceneManager.LoadScene(m_gameSceneName);
		}
	}
}

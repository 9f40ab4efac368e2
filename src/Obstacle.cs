using UnityEngine;

/// <summary>
/// An obstacle on the wall. The climber marks it hit or passed, once each.
/// </summary>
public class Obstacle : MonoBehaviour
{
	// Words that achievements and missions can match, e.g. "bird".
	[SerializeField]
	private string[] m_keywords = new string[0];

	private bool m_hasHit = false;
	private bool m_hasPassed = false;

	public string[] Keywords
	{
		get { return m_keywords; }
	}

	public bool HasHit
	{
		get { return m_hasHit; }
	}

	public bool HasPassed
	{
		get { return m_hasPassed; }
	}

	public void Hit()
	{
		m_hasHit = true;
	}

	public void Pass()
	{
		m_hasPassed = true;
	}
}

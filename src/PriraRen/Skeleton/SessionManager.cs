/*
 * Boot step that counts app launches. Each Init reads the stored count from PlayerPrefs, adds one,
 * stores and saves it, then marks boot finished.
 */
using UnityEngine;
using PriraRen.SaveLoad;
using PriraRen.Skeleton;

namespace PriraRen.Skeleton
{
public class SessionManager : AbstractBootInstance
{
    public static SessionManager m_instance = null;

    private bool m_finished = false;
    public override bool IsBootFinished { get { return m_finished; } }
	
	int m_sessionCount = 0;
    public int SessionCount{ get { return m_sessionCount ; } }

    public static SessionManager Instance
    {
        get
        {
            if (m_instance == null)
            {              
                // Reading Instance before Init creates a bare object whose SessionCount stays 0
                // until Init runs on it.
                m_instance = new GameObject("SessionManager").AddComponent<SessionManager>();
            }
            return m_instance;
        }
    }

	public override void Init()
	{
        m_instance = this;

		//Track SessionCount
		m_sessionCount = PlayerPrefs.GetInt("SessionCount", 0);
		// A first launch reads the default 0 and stores 1.
		m_sessionCount++;
		PlayerPrefs.SetInt("SessionCount", m_sessionCount);
		PlayerPrefs.Save();

		m_finished = true;
	}
}
}

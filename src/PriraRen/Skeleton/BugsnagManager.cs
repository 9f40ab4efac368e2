/*
 * Boot step that configures the Bugsnag component on this object and activates the object. It
 * reports finished two frames later, once the release stage and app version are set.
 */
using PriraRen.Skeleton;
using System.Collections;
using UnityEngine;

namespace PriraRen.Skeleton
{
public class BugsnagManager : AbstractBootInstance
{
    private bool m_finished = false;

    public override bool IsBootFinished { get { return m_finished; } }

	public override void Init()
    {
        Bugsnag bugsnag = GetComponent<Bugsnag>();
        if (bugsnag != null)
        {
            bugsnag.BugsnagApiKey = "YOUR_BUGSNAG_API_KEY";
        }
        gameObject.SetActive(true);
        StartCoroutine(WaitForInitCall());
	}

    private IEnumerator WaitForInitCall()
    {
        yield return false;
        yield return false;


        Bugsnag.ReleaseStage = "development";
        // The reported version is the player build's version setting.
        Bugsnag.AppVersion = Application.version;

        m_finished = true;
    }
}
}

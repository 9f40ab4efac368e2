using System;
using System.Collections;
using UnityEngine;

namespace PriraRen.Skeleton
{

	/// <summary>
	/// Plays the intro animation and calls a single callback when it stops playing.
	/// </summary>
	public class IntroAnimation : MonoBehaviour
	{

		private static IntroAnimation m_instance;

		public static IntroAnimation Instance { get { return m_instance; } }

		[SerializeField]
		private Animation m_animationComponent;

		//Callback for when the animation has finished. Add here or use PlayAnimation argument
		private Action m_animationFinishedCallback;

		private void Start()
		{
			m_instance = this;

			//Grab an animation if we have one
			if (m_animationComponent == null)
			{
				m_animationComponent = GetComponent<Animation>();
			}

			//Only play the animation if we're still in intro mode, the boot manager might not have finished previous frame,
			//thus this intro scene is still being used.
			if (BootManager.state == BootManager.State.INTRO)
			{
				// Played without a callback, so the end of the animation only logs an error unless
				// PlayAnimation is called again.
				PlayAnimation(null);
			}

		}

		public void PlayAnimation(Action animationFinishedCallback)
		{
			if (m_animationComponent == null)
			{
				Debug.LogError("No m_animationComponent set!");

				//Call callback if one was provided to allow continued progress.
				if (animationFinishedCallback != null)
				{
					// Called at once so that the caller's flow continues without an animation.
					animationFinishedCallback();
				}
				return;
			}

			// Holds one callback and one wait; a second call replaces the first.
			m_animationFinishedCallback = animationFinishedCallback;

			//Play the intro animation if set
			m_animationComponent.Play();

			StopAllCoroutines();
			StartCoroutine(WaitForAnimationToEnd());
		}

		private IEnumerator WaitForAnimationToEnd()
		{
			//Wait for animation to finish
			while (m_animationComponent.isPlaying)
			{
				// Polled once per frame.
				yield return false;
			}

			//allow intro boot manager to continue
			if (m_animationFinishedCallback != null)
			{
				m_animationFinishedCallback();
			}
			else
			{
				Debug.LogError("Intro Animation Finished, but no m_animationFinishedCallback provided!");
			}

		}

        private void OnDestroy()
        {
            // Instance returns null after this object is destroyed.
            m_instance = null;

            Debug.Log("Killed Reference to Intro Anim");
        }
    }
}

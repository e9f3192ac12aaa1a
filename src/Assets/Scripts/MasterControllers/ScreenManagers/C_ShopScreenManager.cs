/*
 * Runs the same two-pass controller setup and loading-bar stepping as the level screen, but keeps
 * no controller. Once ready, it only waits one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

public class C_ShopScreenManager : C_ScreenManager
{
	public override IEnumerator InitializeScreen ()
	{
		int counter = 0;
		int gameControllerCount = gameControllers.Length;

		S_LoadingTransition loadingTransition = C_GameManager.Instance.loadingTransition;
		float loadingIncrementPerIter = -1f;
		if (loadingTransition != null)
		{
			// Example: a fill of 0.5 with 2 controllers gives (1 - 0.5) / 4 = 0.125 per step, so
			// the four steps take the bar to 1.
			loadingIncrementPerIter = (1f - loadingTransition.loadingFill.fillAmount) / (gameControllerCount * 2);
		}

		//Initialize pool first
		for (counter = 0; counter < gameControllerCount; counter++)
		{
			C_GameController controller = gameControllers [counter];
			if (controller != null)
			{
				controller.screenManager = this;
				// The bar advances before each controller's work starts, so the fill reflects
				// controllers begun rather than finished.
				if ( loadingTransition != null )
				{
					yield return StartCoroutine (C_GameManager.Instance.FakeLoad(
						loadingTransition.loadingFill.fillAmount,
							loadingTransition.loadingFill.fillAmount + loadingIncrementPerIter, 1f));
				}
				yield return StartCoroutine( controller.InitializeController() );
			}
		}

		//Initialize the rest
		for (counter = 0; counter < gameControllerCount; counter++)
		{
			C_GameController controller = gameControllers [counter];
			if (controller != null)
			{
				if ( loadingTransition != null )
				{
					yield return StartCoroutine (C_GameManager.Instance.FakeLoad(
						loadingTransition.loadingFill.fillAmount,
							loadingTransition.loadingFill.fillAmount + loadingIncrementPerIter, 1f));
				}
				yield return StartCoroutine( controller.PostInitSetting() );
			}
		}

		// No controllers means no steps above, so the bar is driven straight to 1 before the
		// transition is stopped.
		if (gameControllerCount == 0 && loadingTransition != null)
		{
			//No data to load, automatically will be ready
			yield return StartCoroutine (C_GameManager.Instance.FakeLoad(
				loadingTransition.loadingFill.fillAmount, 1f, 1f));
		}
	}

	public override void OnScreenReady()
	{
		StartCoroutine (IEStartScreen());
	}

	IEnumerator IEStartScreen()
	{
		yield return null;
	}
}

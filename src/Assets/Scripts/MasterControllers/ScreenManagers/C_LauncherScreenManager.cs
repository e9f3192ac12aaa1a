/*
 * Pressing B fades into "Game Scene" while filling the loading bar from 0 to half.
 */
using UnityEngine;
using Firebase.Analytics;

public class C_LauncherScreenManager : C_ScreenManager
{
	void Update()
	{
		if (Input.GetKeyDown (KeyCode.B))
		{
			StartCoroutine ( C_GameManager.Instance.IESwitchScene("Game Scene",
				new LoadingTransitionInfo (LoadingTransitionType.FADE_IMAGE, 1f),
					C_GameManager.Instance.FakeLoad (0f, 0.5f, 1f)) );
		}
	}

	public override void OnScreenReady()
	{
		Debug.Log ("Screen Ready...");
	}
}

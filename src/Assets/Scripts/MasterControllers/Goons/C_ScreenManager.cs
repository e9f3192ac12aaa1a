/*
 * Runs a screen's game controllers in two ordered passes, every InitializeController before any
 * PostInitSetting, and lets them find each other by exact type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

/// <summary>
/// Screen Manager Controller. To be used on main screens managers.
/// </summary> 
public abstract class C_ScreenManager : MonoBehaviour {
	
	public C_GameController[] gameControllers;

	public T GetGameController<T> () where T : C_GameController
	{
		foreach (C_GameController i in gameControllers)
		{
			// Exact type match: a subclass of T is not returned, the first match wins, and null
			// comes back if none match.
			if ( i != null && i.GetType() == typeof(T))
			{
				return (T) i;
			}
		}
		
		return null;
	}

	public virtual IEnumerator InitializeScreen()
	{
		foreach (C_GameController c in gameControllers)
		{
			if (c != null)
			{
				c.screenManager = this;
				yield return StartCoroutine ( c.InitializeController() );
			}
		}

		foreach (C_GameController c in gameControllers)
		{
			if (c != null)
			{
				yield return StartCoroutine (c.PostInitSetting());
			}
		}
	}

	public abstract void OnScreenReady();
}

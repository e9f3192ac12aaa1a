using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Firebase.Analytics;

/// <summary>
/// Base Game Controller
/// </summary> 
public abstract class C_GameController : MonoBehaviour {

	[Header("Game Controller Settings")]
	public bool isDebug;

	protected bool _initialized = false;
	[HideInInspector]
	/// <summary>
	/// The screen manager used to call this controller.
	/// </summary>
	public C_ScreenManager screenManager;

	/// <summary>
	/// Both setup steps are coroutines, so subclasses can spread their work over several frames.
	/// </summary>
	public abstract IEnumerator InitializeController ();
	public abstract IEnumerator PostInitSetting();
	public bool toUploadScore = true;
}

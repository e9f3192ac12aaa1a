/*
 * Keeps a single manager alive across scene loads and drives scene switches. An optional loading
 * transition is shown, caller routines run one after another, and then the scene loads. On each
 * sceneLoaded event it finds the object tagged ScreenManager and waits for its InitializeScreen.
 * It then waits for the transition to stop, and only after that calls OnScreenReady. FakeLoad
 * animates the transition's fill bar so screen managers can show progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

public class C_GameManager : MonoBehaviour
{
	private static C_GameManager _instance;
	public static C_GameManager Instance {
		get {
			if (_instance == null) {
				return null;
			}
			return _instance;
		}
	}
	
	[Header("Level Settings")]
	[SerializeField] private int gameStartsAtLevel = 1;
	[SerializeField] private LevelScoreInfo levelScoreAtStart = new LevelScoreInfo();
	
	public GameObject loadingTransitionObj;
	public C_ScreenManager currentScreenManager;
	public S_LoadingTransition loadingTransition;
	
	public int GetGameStartingLevel()
	{
		return gameStartsAtLevel;
	}

	void Awake()
	{
		// A later copy destroys itself and returns before subscribing, so only the first instance
		// handles sceneLoaded.
		if (_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		else _instance = this;

		DontDestroyOnLoad(gameObject);
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	public void SwitchScene( string _sceneName, LoadingTransitionInfo? _loadingTransitionInfo = null, params IEnumerator[] _preLoadRoutine )
	{
		StartCoroutine (IESwitchScene(_sceneName, _loadingTransitionInfo, _preLoadRoutine));
	}

	public IEnumerator IESwitchScene( string _sceneName, LoadingTransitionInfo? _loadingTransitionInfo = null, params IEnumerator[] _preLoadRoutine )
	{
		if (_loadingTransitionInfo != null)
		{
			loadingTransition = Instantiate (loadingTransitionObj).GetComponent<S_LoadingTransition>();
			loadingTransition.Initialize (_loadingTransitionInfo.GetValueOrDefault());
			yield return loadingTransition.StartLoading();
		}
		
		// A params call with no routines passes an empty array, not null; each routine finishes
		// before the next starts.
		if (_preLoadRoutine != null)
		{
			foreach (IEnumerator i in _preLoadRoutine)
			{
				yield return StartCoroutine (i);
			}
		}
		
		SceneManager.LoadScene (_sceneName);
	}
	
	/// <summary>
	/// The fill moves at _loadSpeed units per second, yielding a frame before each step: going from
	/// 0 to 0.5 at speed 1 takes about half a second. As an iterator, this reads loadingTransition
	/// only when first run.
	/// </summary>
	public IEnumerator FakeLoad( float _initialValue, float _targetValue, float _loadSpeed = 1f )
	{
		S_LoadingTransition loading = loadingTransition;
		loading.loadingFill.fillAmount = _initialValue;
		while ( loading.loadingFill.fillAmount < _targetValue )
		{
			yield return null;
			loading.loadingFill.fillAmount = Mathf.MoveTowards (loading.loadingFill.fillAmount, _targetValue, Time.deltaTime * _loadSpeed);
		}
		loading.loadingFill.fillAmount = _targetValue;
	}

	IEnumerator ScreenLoadedRoutine(Scene scene, LoadSceneMode mode)
	{
		GameObject screenManager = GameObject.FindGameObjectWithTag("ScreenManager");
		if (screenManager != null)
		{
			currentScreenManager = screenManager.GetComponent<C_ScreenManager>();
			yield return StartCoroutine ( currentScreenManager.InitializeScreen() );
		}
		else Debug.LogWarning("Screen Manager does not exist");

		if (loadingTransition != null)
		{
			yield return loadingTransition.StopLoading();
		}

		if (screenManager != null)
		{
			currentScreenManager.OnScreenReady();
		}
	}

	void OnSceneLoaded (Scene _scene, LoadSceneMode mode)
	{
		StartCoroutine (ScreenLoadedRoutine(_scene, mode));
	}
}

/*
 * Gives each panel type T one persistent instance. The first Awake stores the T component in a
 * static field, hides the panel and keeps it across scene loads; later copies destroy their own
 * GameObject. Callers use the static ShowPanel and ClosePanel, which reach the instance through
 * Instance and show an error message when none is registered. ShowPanel runs CleanUpPanel and
 * Initialize, activates ToggleObject, stores the callbacks and then calls OnShowPanel, in that
 * order.
 */
using UnityEngine;
using UnityEngine.Events;
using PelleVio;

public abstract class AbstractShareUIPanel<T> : MonoBehaviour where T : MonoBehaviour {
    protected UnityEngine.Events.UnityAction SuccessAction;
    protected UnityEngine.Events.UnityAction FailedAction;
    private bool IsShowing;
    [SerializeField] private GameObject ToggleObject;
    private static T StaticInstance;
    /// <summary>
    /// Returns the panel component on the same GameObject as the stored T, or null when no instance
    /// has registered yet.
    /// </summary>
    public static AbstractShareUIPanel<T> Instance {
        get {
            if (StaticInstance == null) {
                return null;
            }
            return StaticInstance.GetComponent<AbstractShareUIPanel<T>>();
        }
    }
    private void Awake() {

        if (StaticInstance == null) {
            StaticInstance = gameObject.GetComponent<T>();
            ClosePanel();
            DontDestroyOnLoad(StaticInstance);
        }
        else {
            Destroy(gameObject);
        }
    }

    protected abstract void Initialize();
    protected abstract void CleanUpPanel();

    protected virtual void OnShowPanel() {
    }

    /// <summary>
    /// This method is use for open share panel
    /// </summary>
    /// <param name="SetSuccessAction"> Set a action to call in successed action</param>
    /// <param name="SetFailedAction"> Set a action to call in failed action</param>
    public static void ShowPanel(UnityAction SetSuccessAction, UnityAction SetFailedAction = null) {
        if (Instance == null) {
            Messager.ShowMessage("Error", "Requested object not available.", () => { Messager.CloseMessage(); });
            return;
        }
        // Nothing happens while IsShowing is true; ClosePanel sets it back to false.
        if (!Instance.IsShowing) {
            Instance.CleanUpPanel();
            Instance.Initialize();
            if (Instance.ToggleObject != null) {
                Instance.ToggleObject.SetActive(true);
            }
            Instance.SuccessAction = SetSuccessAction;
            Instance.FailedAction = SetFailedAction;
            Instance.OnShowPanel();
        }
    }
    /// <summary>
    /// close the current showing panel
    /// </summary>
    public static void ClosePanel() {
        if (Instance == null) {
            Messager.ShowMessage("Error", "Requested object not available.", () => { Messager.CloseMessage(); });
            return;
        }
        Instance.IsShowing = false;
        if (Instance.ToggleObject != null) {
            Instance.ToggleObject.SetActive(false);
        }
    }
    /// <summary>
    /// Clears the static reference only when the registered instance itself is destroyed, so a
    /// destroyed duplicate does not unregister it.
    /// </summary>
    private void OnDestroy() {
        if (StaticInstance == this)
            StaticInstance = null;
    }
}

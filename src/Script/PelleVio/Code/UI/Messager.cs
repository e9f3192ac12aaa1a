using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PelleVio
{
    public class Messager : MonoBehaviour
    {
        [SerializeField] private GameObject messagePanel;
        [SerializeField] private Text titleText;
        [SerializeField] private Text messageText;
        [SerializeField] private Button yesButton;
        [SerializeField] private Button noButton;

        private static Messager instance;
        private UnityAction yesAction;
        private UnityAction noAction;

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
            yesButton.onClick.AddListener(() => Answer(yesAction));
            noButton.onClick.AddListener(() => Answer(noAction));
            messagePanel.SetActive(false);
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        private void Answer(UnityAction action)
        {
            messagePanel.SetActive(false);
            if (action != null)
                action();
        }

        public static void ShowMessage(string title, string message, UnityAction onYes = null, UnityAction onNo = null)
        {
            Debug.Log("[Messager] " + title + ": " + message);
            if (instance == null)
                return;
            instance.titleText.text = title;
            instance.messageText.text = message;
            instance.yesAction = onYes;
            instance.noAction = onNo;
            instance.noButton.gameObject.SetActive(onNo != null);
            instance.messagePanel.SetActive(true);
        }

        public static void CloseMessage()
        {
            if (instance != null)
                instance.messagePanel.SetActive(false);
        }

        public static bool IsShown()
        {
            return instance != null && instance.messagePanel.activeSelf;
        }

        public static void ShowTelderiaSuccessSubMessage(UnityAction onOk, UnityAction onClose = null)
        {
            ShowMessage("Subscription Successful", "Welcome to " + PelleVio.Instance.GetSelectedContestHeader() + "! Your subscription is active and all content is unlocked.", onOk, onClose);
        }

        public static void ShowNotTelderiaUserMessage(UnityAction onOk, UnityAction onClose = null)
        {
            ShowMessage("Telderia " + PelleVio.Instance.GetGameName(), "You are not a Telderia user. " + PelleVio.Instance.GetSelectedContestHeader() + " is exclusively for Telderia customers; you can keep playing for free.", onOk, onClose);
        }
    }
}

using UnityEngine;

namespace PelleVio
{
    public class LoadingPanel : MonoBehaviour
    {
        [SerializeField] private GameObject loadingOverlay;

        private static LoadingPanel instance;
        private static bool loading;

        public static bool Loading
        {
            get { return loading; }
            set
            {
                loading = value;
                if (instance != null)
                    instance.loadingOverlay.SetActive(value);
            }
        }

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
            loadingOverlay.SetActive(loading);
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }
    }
}

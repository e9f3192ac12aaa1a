/*
 * Persists one localization manager across scene loads and decides the player's country and
 * language. The choice is either fixed to Malaysia and English, or read from obscured player prefs
 * and completed through the country and language panels. Once both are known, it loads a JSON
 * resource into a dictionary keyed by text key and then loads build scene 1. The static
 * GetLocalizedValue reads the column for the selected language and falls back to a caller-supplied
 * default, which it also records. In the editor, quitting writes the dictionary out as JSON.
 * Registered listeners are told to refresh through RefreshLanguage.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace PelleVio
{

    public class LocalizationManager : MonoBehaviour
    {
        public static LocalizationManager instance;
        /// <summary>
        /// When false, Initialize fixes the selection without reading prefs or showing any panel.
        /// </summary>
        [SerializeField] private bool isMultipleCountry;
        [SerializeField] private GameObject CountryPanel;
        [SerializeField] private GameObject LanguagePanel;
        [SerializeField] private GameObject LoadingPanel;
        [Header("Language Pack")]
        [SerializeField] private GameObject IndonesiaLanguage;
        [SerializeField] private GameObject SinhalaLanguage;
        [SerializeField] private GameObject TamilLanguage;
        #region Language
        /// <summary>
        /// Saved selections are stored under these key strings, so changing them orphans existing
        /// saved choices.
        /// </summary>
        public static string PrefSelectedContry = "SelectedContry";
        public static string PrefSelectedLanguage = "SelectedLange";

        public enum Country
        {
            MYS, IDN, LKA 
        }

        [HideInInspector]
        public Language SelectedLanguage;
        [HideInInspector]
        public Country SelectedCountry;

        public enum Language
        {
            ENG, IND, SIN, TAM
        }
        #endregion

        void Awake()
        {
            // Only the first instance subscribes to scene loads and runs Initialize; any later
            // copy destroys its own game object.
            if (instance == null)
            {
                SceneManager.sceneLoaded += LoadSceneComplete;
                instance = this;
                Initialize();
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }

            DontDestroyOnLoad(gameObject);
        }

        void LoadSceneComplete(Scene scene, LoadSceneMode loadSceneMode)
        {
            if (LoadingPanel != null)
            {
                LoadingPanel.SetActive(false);
            }

            // Unsubscribes itself, so the loading panel is hidden on a single scene load rather
            // than on every one.
            SceneManager.sceneLoaded -= LoadSceneComplete;
        }

        public void Initialize()
        {
            // Single-country mode sets the fields but neither loads text nor changes scene here.
            if (!isMultipleCountry)
            {
                SelectedCountry = Country.MYS;
                SelectedLanguage = Language.ENG;
                return;
            }
            string country = ObscuredPrefs.GetString(PrefSelectedContry, "");
            string lang = ObscuredPrefs.GetString(PrefSelectedLanguage, "");

            // A stored country and language go straight to loading; a country alone reopens the
            // language panel; neither shows the country panel.
            if (!string.IsNullOrEmpty(country))
            {
                // Enum.Parse throws if the stored string is not a member name of the enum.
                SelectedCountry = (Country)Enum.Parse(typeof(Country), country);

                if (!string.IsNullOrEmpty(lang))
                {
                    SelectedLanguage = (Language)Enum.Parse(typeof(Language), lang);

                    loadLocalizationText();
                }
                else
                {
                    CountryPanel.SetActive(false);
                    LanguagePanel.SetActive(true);
                }
            }
            else
            {
                CountryPanel.SetActive(true);
            }
        }

        public void SaveCountry()
        {
            ObscuredPrefs.SetString(PrefSelectedContry, SelectedCountry.ToString());
            ObscuredPrefs.Save();
        }

        public void SaveLanguage()
        {
            ObscuredPrefs.SetString(PrefSelectedLanguage, SelectedLanguage.ToString());
            ObscuredPrefs.Save();
        }

        public void SetCountry(int setCountryIndex)
        {
            // Panel buttons pass the enum position: 0 is MYS, 1 is IDN, 2 is LKA; any other
            // integer falls to the default case and is only saved.
            Country country = (Country)setCountryIndex;
            ObscuredPrefs.SetString(PrefSelectedContry, country.ToString());
            ObscuredPrefs.Save();

            SelectedCountry = country;

            switch (country)
            {
                default:
                    break;
                case Country.MYS:
                    // Malaysia skips the language panel by storing English directly in prefs.
                    Language lang = Language.ENG;
                    ObscuredPrefs.SetString(PrefSelectedLanguage, lang.ToString());
                    ObscuredPrefs.Save();

                    LoadingPanel.SetActive(true);
                    // Invoke finds the method by its name string, so renaming loadLocalizationText
                    // silently stops both delayed loads.
                    Invoke("loadLocalizationText", 0.5f);

                    break;
                case Country.IDN:
                    // Indonesia offers only the options left active, hiding the Sinhala and Tamil
                    // buttons.
                    SinhalaLanguage.SetActive(false);
                    TamilLanguage.SetActive(false);
                    CountryPanel.SetActive(false);
                    LanguagePanel.SetActive(true);
                    break;
                case Country.LKA:
                    // Sri Lanka hides only the Indonesian option.
                    IndonesiaLanguage.SetActive(false);
                    CountryPanel.SetActive(false);
                    LanguagePanel.SetActive(true);
                    break;
            }
        }

        void loadLocalizationText()
        {
            StartCoroutine(LoadLocalizeCoroutine(() =>
            {
                // Runs only after the coroutine sees isReady, so scene 1 never opens before the
                // dictionary is filled.
                SceneManager.LoadScene(1);
            }));
        }

        public void SetLanguage(int selectLanguageIndex)
        {
            Language lan = (Language)selectLanguageIndex;
            ObscuredPrefs.SetString(PrefSelectedLanguage, lan.ToString());
            ObscuredPrefs.Save();

            SelectedLanguage = lan;

            LoadingPanel.SetActive(true);
            Invoke("loadLocalizationText", 0.5f);
        }

        public IEnumerator LoadLocalizeCoroutine(UnityAction callback)
        {
            LoadingPanel.SetActive(true);
            LoadLocalizedText();
            // LoadLocalizedText is synchronous and sets isReady before returning, so this loop
            // normally never waits; an exception there ends the coroutine before the callback.
            while (!isReady)
            {
                yield return new WaitForSeconds(2);
            }
            callback();
        }

        Stream GenerateStreamFromString(string s)
        {
            MemoryStream stream = new MemoryStream();
            // The writer is not disposed because that would close the underlying stream; rewinding
            // to 0 lets the reader start at the first character.
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        private Dictionary<string, LocalizationItem> localizedText;
        private bool isReady = false;

        public void LoadLocalizedText()
        {
            localizedText = new Dictionary<string, LocalizationItem>();
            localizedText.Clear();
            // Expects a TextAsset named LocalizationFile in a Resources folder, containing JSON
            // with an items list.
            TextAsset text = (TextAsset)Resources.Load("LocalizationFile", typeof(TextAsset));

            if (text == null)
            {
                throw new SystemException("error.cfg is missing, download it from API");
            }

            using (StreamReader fs = new StreamReader(GenerateStreamFromString(text.text)))
            {
                string dataAsJson = fs.ReadToEnd();

                LocalizationData localizeItem = JsonUtility.FromJson<LocalizationData>(dataAsJson);

                for (int i = 0; i < localizeItem.items.Count; i++)
                {
                    // Dictionary.Add throws on a duplicate key, so every key in the file must be
                    // unique.
                    localizedText.Add(localizeItem.items[i].key, localizeItem.items[i]);
                }
            }

            isReady = true;
        }

        void OnApplicationQuit()
        {
            // Runs only in the editor and only after text was loaded.
            if (localizedText == null || !Application.isEditor)
            {
                return;
            }

            LocalizationData testItem = new LocalizationData();

            // Includes any entries added at runtime by SetDefaultText, so the dump can collect
            // keys missing from the resource file.
            List<LocalizationItem> data = new List<LocalizationItem>(localizedText.Values);
            testItem.items = data;

            string jsonString = JsonUtility.ToJson(testItem);

            StreamWriter sw = new StreamWriter("Assets/StreamingAssets/test.txt");
            sw.WriteLine(jsonString);
            sw.Close();
        }

        public static string GetLocalizedValue(string key, string defaultText)
        {
            string result = string.Empty;
            if (instance.localizedText.ContainsKey(key))
            {
                // IND reads the indonesia field and SIN reads sriLanka; ENG and TAM both fall to
                // english.
                switch (instance.SelectedLanguage)
                {
                    case Language.IND:
                        result = instance.localizedText[key].indonesia;
                        break;
                    case Language.SIN:
                        result = instance.localizedText[key].sriLanka;
                        break;
                    default:
                        result = instance.localizedText[key].english;
                        break;
                }
            }
            // For example, a missing key "play" with default "Play" adds an entry whose english is
            // "Play" and returns "Play". A later IND lookup finds the key, but the indonesia field
            // is empty, so it returns the default again.
            if (string.IsNullOrEmpty(result))
            {
                instance.SetDefaultText(key, defaultText);
                result = defaultText;
            }
            return result;
        }

        public void SetDefaultText(string key, string text)
        {
            // An existing entry is never overwritten, even when its field for the selected
            // language is empty.
            if (localizedText.ContainsKey(key))
            {
                return;
            }
            LocalizationItem item = new LocalizationItem();
            item.key = key;
            item.english = text;
            localizedText.Add(item.key, item);
        }

        public bool GetIsReady()
        {
            return isReady;
        }

        private List<LocalizationChangeListener> interfaceAry = new List<LocalizationChangeListener>();

        public void AddLanguageChangeInterface(LocalizationChangeListener listener)
        {
            // The same listener is stored at most once.
            if (!interfaceAry.Contains(listener))
            {
                interfaceAry.Add(listener);
            }
        }

        public void RemoveLanguageChangeInterface(LocalizationChangeListener listener)
        {
            interfaceAry.Remove(listener);
        }

        public void RefreshLanguage()
        {
            // Enumerating a List throws if it changes, so a listener must not add or remove
            // listeners from inside ChangeLanguage.
            foreach (LocalizationChangeListener listener in interfaceAry)
            {
                if (listener != null)
                {
                    listener.ChangeLanguage();
                }
            }
        }
    }
}

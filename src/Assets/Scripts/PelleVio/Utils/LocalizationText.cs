/*
 * A UI Text that shows the localized value for its key, falls back to the text set on the
 * component, and refreshes itself when the language changes. It registers with LocalizationManager
 * in Start and unregisters in OnDestroy. For the IDN and LKA countries it replaces the word
 * Celcom, in any letter case, with a per-country word.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace PelleVio
{ 
    public class LocalizationText : Text, LocalizationChangeListener
    {
        [SerializeField]
        string key;

        Text textComponent;

        void Start()
        {
            textComponent = GetComponent<Text>();
            string currentText = textComponent.text;

            var result = LocalizationManager.GetLocalizedValue(key, currentText);
            if (result.ToLower().Contains("celcom"))
            {
                result = ChangeTelco(result);
            }
            textComponent.text = result;

            LocalizationManager.instance.AddLanguageChangeInterface(this);
        }

        void OnDestroy()
        {
            LocalizationManager.instance.RemoveLanguageChangeInterface(this);
        }

        string ChangeTelco(string content)
        {
            switch (LocalizationManager.instance.SelectedCountry)
            {
                case LocalizationManager.Country.IDN:
                    return Regex.Replace(content, "Celcom", "XL", RegexOptions.IgnoreCase);

                case LocalizationManager.Country.LKA:
                    return Regex.Replace(content, "Celcom", "Dialog", RegexOptions.IgnoreCase);


                default:
                    return content;
            }
        }

        public void ChangeLanguage()
        {
            // The current text serves as the fallback, so a missing key keeps whatever was last
            // shown.
            string currentText = textComponent.text;

            var result = LocalizationManager.GetLocalizedValue(key, currentText);
            if (result.ToLower().Contains("celcom"))
            {
                result = ChangeTelco(result);
            }
            textComponent.text = result;
        }
    }
}

/*
 * Assorted helpers for the Unity client: Android sharing and carrier lookup through Java interop,
 * text normalisation, a string-to-stream helper used for reading text assets, version comparison
 * with the server, image download into a UI Image, and opening the selected telco's terms link.
 * CheckCurrentTelco is a coroutine that shares state with the PelleVio singleton and
 * ObscuredPrefs. It records the detected contest telco there, or falls back to the one saved
 * earlier.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;


namespace PelleVio
{ 
    public class LANRAREX_Utility
    {
        private readonly string PrefKey_Telco = "PrefKeyTelco";

        public void ShareMessage(AndroidJavaObject currentActivity, string subject, string body)
        {
            // Builds an ACTION_SEND intent for plain text with subject and body extras, then wraps
            // it in a chooser titled "Share Via" so the user picks the target app.
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
            AndroidJavaObject javaChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
            currentActivity.Call("startActivity", javaChooser);
        }
        internal void iOSShareMessage(string body)
        {
        }

        public static string AlphaNumericRegexToLowerInvariant(string unregexed_string)
        {
            // Strips every character outside ASCII letters and digits, then lowercases, so "Hello,
            // World 1!" becomes "helloworld1".
            return new Regex("[^a-zA-Z0-9]")
                .Replace(unregexed_string, "").ToLowerInvariant();
        }

        public IEnumerator WaitForRealSecondsRoutine(float seconds)
        {
            // Uses real time, so the wait is unaffected by Time.timeScale and still ends when the
            // timescale is zero. The condition is checked once per frame.
            float timeout = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < timeout)
            {
                yield return null;
            }
        }

        public IEnumerator CheckCurrentTelco(UnityAction<bool> isContestTelco = null)
        {
            yield return null;

            bool carrier_name_acquired = false;
            string acquired_carrier_name = "";

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaClass telcomanager = new AndroidJavaClass("com.melrevex.telcomanager.MelrevexUtils");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject _melrevexUtils = telcomanager.CallStatic<AndroidJavaObject>("instance");
            _melrevexUtils.Call("setContext", currentActivity);
            // The carrier query runs on the Android UI thread. The flag it sets is what the loop
            // below polls, every 0.2 real seconds, before the name is used.
            currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                acquired_carrier_name = _melrevexUtils.Call<string>("AccessCarrierName"); //Gives a message with carrier
                carrier_name_acquired = true;
            }));

            while (!carrier_name_acquired) // waits for runnable to be executed
            {
                yield return WaitForRealSecondsRoutine(0.2f);
            }

            acquired_carrier_name = acquired_carrier_name.ToUpper();
            // Upper-casing and removing all whitespace lets contest telco names match loosely, so
            // "my carrier" becomes "MYCARRIER".
            acquired_carrier_name = Regex.Replace(acquired_carrier_name, @"\s", "");
            PelleVio.DebugLog("%%%%%%% AcquireName " + acquired_carrier_name);

            
            bool result = false;
            // The loop does not stop at the first match, so when several contest telcos are
            // contained in the name, the last one in the list is the one saved and selected.
            for (int i = 0; i < Singleton<PelleVio>.Instance.ContestTelco.Count; i++)
            {
                if (acquired_carrier_name.Contains(Singleton<PelleVio>.Instance.ContestTelco[i].ToString()))
                {
                    ObscuredPrefs.SetString(PrefKey_Telco, Singleton<PelleVio>.Instance.ContestTelco[i].ToString());
                    Singleton<PelleVio>.Instance.SetExistingTelco(Singleton<PelleVio>.Instance.ContestTelco[i]);
                    Singleton<PelleVio>.Instance.SelectedContestTelco = Singleton<PelleVio>.Instance.ContestTelco[i];
                    result = true;
                }
            }

            if (result)
            {
                if (isContestTelco != null) isContestTelco(true);
                yield break;
            }

            // With no live match, the telco saved by an earlier successful check is restored, but
            // only if no existing telco is set yet. The callback still gets false because the
            // current carrier was not matched.
            if (Singleton<PelleVio>.Instance.GetExistingTelco() == EXISTING_TELCO.None)
            {
                for (int i = 0; i < Singleton<PelleVio>.Instance.ContestTelco.Count; i++)
                {
                    if (ObscuredPrefs.GetString(PrefKey_Telco) != "")
                    {
                        if (Singleton<PelleVio>.Instance.ContestTelco[i].ToString() == ObscuredPrefs.GetString(PrefKey_Telco))
                        {
                            Singleton<PelleVio>.Instance.SetExistingTelco(Singleton<PelleVio>.Instance.ContestTelco[i]);
                            Singleton<PelleVio>.Instance.SelectedContestTelco = Singleton<PelleVio>.Instance.ContestTelco[i];
                            if (isContestTelco != null) isContestTelco(false);
                            yield break;
                        }
                    }
                }
            }

            if (isContestTelco != null) isContestTelco(false);
        }

        public static System.IO.Stream GenerateStreamFromString(string s)
        {
            // The writer is flushed but not disposed, because disposing it would also close the
            // stream. Rewinding to 0 lets the reader start at the first byte. StreamWriter writes
            // UTF-8 by default.
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        public UPDATE_TYPE CheckAppVersion(string serverVersion)
        {
            // Compares major, then minor, then patch, with missing parts taken as 0; a non-numeric
            // part makes int.Parse throw.
            string[] ver = Application.version.Split('.');

            int current_ver_big = int.Parse(ver[0]);
            int current_ver_mid = ver.Length > 1 ? int.Parse(ver[1]) : 0;
            int current_ver_small = ver.Length > 2 ? int.Parse(ver[2]) : 0;

            string[] serverversion = serverVersion.Split('.');

            int server_ver_big = int.Parse(serverversion[0]);
            int server_ver_mid = serverversion.Length > 1 ? int.Parse(serverversion[1]) : 0;
            int server_ver_small = serverversion.Length > 2 ? int.Parse(serverversion[2]) : 0;

            // Being behind on major or minor forces an update, while being behind only on patch
            // makes it optional. For app 1.2.3, server 1.3 gives FORCE_UPDATE and server 1.2.4
            // gives OPTIONAL; an equal or newer app version gives UPDATED.
            if (current_ver_big < server_ver_big)
            {
                return UPDATE_TYPE.FORCE_UPDATE;
            }
            else if (current_ver_big > server_ver_big)
            {
                return UPDATE_TYPE.UPDATED;
            }
            else
            {
                if (current_ver_mid < server_ver_mid)
                {
                    return UPDATE_TYPE.FORCE_UPDATE;
                }
                else if (current_ver_mid > server_ver_mid)
                {
                    return UPDATE_TYPE.UPDATED;
                }
                else
                {
                    if (current_ver_small < server_ver_small)
                    {
                        return UPDATE_TYPE.OPTIONAL;
                    }
                    else
                        return UPDATE_TYPE.UPDATED;
                }
            }

        }

        public static IEnumerator Download_img(string img_url, Image image, UnityAction callback)
        {
            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(img_url))
            {
                yield return www.SendWebRequest();
                if (!www.isNetworkError && !www.isHttpError)
                {
                    Texture2D downloadedTexture = DownloadHandlerTexture.GetContent(www);
                    Rect rect = new Rect(0, 0, downloadedTexture.width, downloadedTexture.height);
                    // The sprite covers the whole texture, pivots at its centre and uses 100
                    // pixels per unit.
                    Sprite downloadedSprite = Sprite.Create(downloadedTexture, rect, new Vector2(0.5f, 0.5f), 100);
                    image.sprite = downloadedSprite;
                    image.enabled = true;   //REMEMBER TO ENABLE THE RENDERER
                }
                www.Dispose();
            }

            // The callback runs after failures as well as successes, so it does not tell callers
            // whether the image was set.
            if (callback != null) callback();

        }

        public static void OpenTNC()
        {
            // Reads the link from the data of the currently selected contest telco.
            Application.OpenURL(Singleton<PelleVio>.Instance.GetSelectedContestTelcoData().termAndConditionsLink);
        }
    }
}

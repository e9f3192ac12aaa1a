/*
 * Holds the server-supplied game settings for the singleton and falls back to a copy saved in
 * ObscuredPrefs when there is no connection. InitGameInfo picks the source. Online it fetches from
 * the API; offline it loads the saved copy and then the saved account details, and reports a local
 * error code when either is missing. GetMessage and GetReviveGemsRequest read from gameData and
 * return defaults while it is not loaded.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Networking;
using Newtonsoft.Json;
using UnityEngine.Events;

namespace PelleVio
{
    public class GameInfoManager : Singleton<GameInfoManager>
    {
        [HideInInspector]
        public GameInfoData gameData;

        public static string GetMessage(string key,string defaultValue = "")
        {
            // Returns the default both before game data arrives and when the key is absent, so a
            // missing key does not throw.
            if (Instance.gameData == null || Instance.gameData.message == null) return defaultValue;

            if (Instance.gameData.message.ContainsKey(key))
            {
                return Instance.gameData.message[key];
            }
            return defaultValue;
        }

        public void saveGameInfo()
        {
            string json = string.Empty;
            try
            {
                json = JsonConvert.SerializeObject(gameData);
            }
            catch (JsonException e)
            {
                PelleVio.DebugLog("Save Game Info Error = " + e.Message);
            }

            // The key is written even after a serialization error, and then holds an empty string.
            ObscuredPrefs.SetString("GameInforInformation", json);
        }

        private void LoadGameInfo(UnityAction<bool> loadAccountCallback)
        {
            try
            {
                gameData = JsonConvert.DeserializeObject<GameInfoData>(ObscuredPrefs.GetString("GameInforInformation", string.Empty));
                // A parse that succeeds but yields null still reports failure to the callback.
                loadAccountCallback(gameData != null);
            }
            catch (JsonException e)
            {
                PelleVio.DebugLog(e.StackTrace);
                loadAccountCallback(false);
            }

        }

        public void InitGameInfo(UnityAction successCallback, UnityAction<API_Error> errorCallback)
        {
            if (Singleton<PelleVio>.Instance.GetConnectionType() != CONNECTION_TYPE.NO_CONNECTION)
            {
                MelrevexAPI.CreateAPI().GetGameInfo(
                    gameInfoJson =>
                    {
                        gameData = gameInfoJson.data;
                        successCallback();
                    }, 
                    errorCallback);
            }
            else
            {
                // Offline, the saved game info must load first and the account details second.
                // Success is reported only when both are present; otherwise a local code is
                // returned, 986 for missing game info and 987 for missing account details.
                LoadGameInfo(result =>
                {
                    if (result)
                    {
                        Singleton<AccountManager>.Instance.loadAccountDetails(accountResult =>
                        {
                            if (accountResult)
                            {
                                successCallback();
                            }
                            else
                            {
                                API_Error api_Error = new API_Error();
                                api_Error.error_api = "987";
                                api_Error.error_message = "No Account Details Saved.";
                                errorCallback(api_Error);
                            }
                        });
                    }
                    else
                    {
                        API_Error api_Error = new API_Error();
                        api_Error.error_api = "986";
                        api_Error.error_message = "No Game Info Saved.";
                        errorCallback(api_Error);
                    }
                });
            }
        }

        public string GetReviveGemsRequest(int Level)
        {
            if (gameData != null)
            {
                // stage_level is compared as text with the level number, so level 5 matches "5"
                // but not "05". No match, or a null retry_gem, gives the default "1".
                return gameData.level_setting.Where(x => x.stage_level.Equals(Level.ToString())).Select(x => x.retry_gem).FirstOrDefault() ?? "1";
            }

            return "1";
        }
    }
}

/*
 * Wraps the Facebook SDK. Init and OnApplicationPause make sure the SDK is initialised and report
 * app activation. Each static Track method logs one named app event with a dictionary of string
 * parameters, calling LogAppEvent without checking whether the SDK is initialised.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

namespace PelleVio
{ 
    public class FacebookManager
    {
        public static void Init()
        {
            // When the SDK is already initialised, only the activation is logged; otherwise
            // FB.Init runs asynchronously and activation is logged from its completion callback.
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(delegate() { FB.ActivateApp(); });
            }
        }

        /// <summary>
        /// Only a resume (isPause false) does any work; going to the background is ignored.
        /// </summary>
        public static void OnApplicationPause(bool isPause)
        {
            // Check the pauseStatus to see if we are in the foreground
            // or background
            if (!isPause)
            {
                //app resume
                if (FB.IsInitialized)
                {
                    FB.ActivateApp();
                }
                else
                {
                    FB.Init(delegate() { FB.ActivateApp(); });
                }
            }
        }

        public static void LoginRewardTrack(string fb_LoginReward)
        {
            var parameters = new Dictionary<string, object>();
            parameters["fb_LoginReward"] = fb_LoginReward;
            // The login reward is logged under the gem claim event name, not a login one.
            FB.LogAppEvent(
                "fb_gemClaim",
                parameters: parameters
             );
        }
        /// <summary>
        /// from tells the purchase channels apart, since they all share one purchase event.
        /// </summary>
        public static void GemPurchaseTrack(string result, string product,  string from)
        {
            var parameters = new Dictionary<string, object>();
            parameters["fb_Result"] = result;
            parameters["fb_Product"] = product;
            parameters["fb_PurchaseFrom"] = from;

            FB.LogAppEvent(
              "fb_GemPurchase",
              parameters: parameters
            );
        }
        public static void UploadScoreTrack(string score)
        {
            var parameters = new Dictionary<string, object>();
            parameters["fb_Score"] = score;

            FB.LogAppEvent(
              "fb_UploadScore",
              parameters: parameters
            );
        }
        /// <summary>
        /// data_type is the event name itself and no parameters are attached, so callers can log
        /// parameterless events by name.
        /// </summary>
        public static void UploadDataTrack(string data_type)
        {
            var parameters = new Dictionary<string, object>();

            FB.LogAppEvent(
              data_type,
              parameters: parameters
            );
        }
        public static void LinkAccountTrack(string source)
        {
            var parameters = new Dictionary<string, object>();
            parameters["fb_Source"] = source;

            FB.LogAppEvent(
              "fb_LinkAccount",
              parameters: parameters
            );
        }
        public static void LuckyDrawTrack(string result, string itemName)
        {
            var parameters = new Dictionary<string, object>();
            parameters["fb_Result"] = result;
            parameters["fb_ItemName"] = itemName;
            FB.LogAppEvent(
                "fb_LuckyDraw",
                parameters: parameters
             );
        }
        public static void PurchaseItemTrack(string result, string itemName)
        {
            var parameters = new Dictionary<string, object>();
            parameters["fb_Result"] = result;
            parameters["fb_ItemName"] = itemName;

            FB.LogAppEvent(
              "fb_BuyInventory",
              parameters: parameters
            );
        }
    }
}

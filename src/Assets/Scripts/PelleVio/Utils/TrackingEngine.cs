/*
 * Sends each game event to up to three analytics services: Firebase Analytics, AppsFlyer and the
 * Facebook app events in FacebookManager. Every method builds its own event names and string
 * values from a success flag and the item, product, score or source passed in. The try-free button
 * click goes only to AppsFlyer; every other method reports to all three services.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

namespace PelleVio
{ 
    public class TrackingEngine
    {

        public static void TrackLoginReward()
        {
            FirebaseAnalytics.LogEvent("Gem_Claim_LoginReward");

            Dictionary<string, string> eventValues = new Dictionary<string, string>();

            eventValues.Add("af_type", "Login Reward");
            // AppsFlyer's event is named af_gemClaim while Firebase's names the login reward, so
            // the same action appears under different names in each service.
            AppsFlyer.trackRichEvent("af_gemClaim", eventValues);
            FacebookManager.LoginRewardTrack("Login Reward");
        }

        public static void TrackInAppPurchase(bool isSuccess, string product)
        {
            string result = isSuccess ? "Success" : "Failed";

            // Firebase gets two events whose text differs only in spacing: success for product P1
            // logs "Success : P1" and "Success:P1".
            FirebaseAnalytics.LogEvent("Gem", "StorePurchase", result + " : " + product);
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, "Store_Purchase", result + ":" + product);

            Dictionary<string, string> eventValues = new Dictionary<string, string>();

            eventValues.Add("af_result", result);
            eventValues.Add("af_product", product);
            eventValues.Add("af_type", "InAppPurchase");
            AppsFlyer.trackRichEvent("af_purchaseGem", eventValues);
            FacebookManager.GemPurchaseTrack(result, product, "InAppPurchase");
        }
        public static void TrackWapCharge(bool isSuccess, int product)
        {
            string result = isSuccess ? "Success" : "Failed";
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, "Wap_Purchase", result + ":" + product);
            Dictionary<string, string> eventValues = new Dictionary<string, string>();

            eventValues.Add("af_result", result);
            // The numeric product is sent as its decimal string to AppsFlyer and Facebook, so 50
            // becomes "50".
            eventValues.Add("af_product", product.ToString());
            eventValues.Add("af_type", "Wap");
            AppsFlyer.trackRichEvent("af_purchaseGem", eventValues);
            FacebookManager.GemPurchaseTrack(result, product.ToString(), "Wap");
        }
        public static void TrackRevive(string level)
        {
            FirebaseAnalytics.LogEvent("Game_Revive", FirebaseAnalytics.ParameterLevel, level);
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            // AppsFlyer gets an empty value map and Facebook gets the bare event name through
            // UploadDataTrack; only Firebase carries the level.
            AppsFlyer.trackRichEvent("af_revive", eventValues);
            FacebookManager.UploadDataTrack("fb_Revive");
        }

        /// <summary>
        /// Registration and recharge share the Firebase sign-up event and differ only in the source
        /// value, Telco versus Telco_AOC.
        /// </summary>
        public static void TrackRegisterTelco()
        {
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSignUp, FirebaseAnalytics.ParameterSource, "Telco");
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            AppsFlyer.trackRichEvent("af_subscribe", eventValues);
            FacebookManager.UploadDataTrack("fb_Subscribe");
        }
        public static void TrackRechargeTelco()
        {
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSignUp, FirebaseAnalytics.ParameterSource, "Telco_AOC");
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            AppsFlyer.trackRichEvent("af_AOC", eventValues);
            FacebookManager.UploadDataTrack("fb_AOC");
        }
        public static void TrackUploadScore(string score, bool isSuccess)
        {
            string result = isSuccess ? "Success" : "Failed";

            // Only Firebase gets the success flag, as in "Failed:1200"; AppsFlyer and Facebook
            // receive the score alone, whatever the outcome.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPostScore, FirebaseAnalytics.ParameterSource, result + ":" + score);
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("af_score", score);
            AppsFlyer.trackRichEvent("af_uploadScore", eventValues);
            FacebookManager.UploadScoreTrack(score);
        }
        public static void TrackLinkAccount(string source)
        {
            FirebaseAnalytics.LogEvent("Linke_Account", FirebaseAnalytics.ParameterSource, source);
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("af_source", source);
            AppsFlyer.trackRichEvent("af_linkAccount", eventValues);
            FacebookManager.LinkAccountTrack(source);
        }
        public static void TrackPlayGame()
        {
            // Play start uses Firebase's standard level-start event with no parameters.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart);
            AppsFlyer.trackRichEvent("af_playGame", new Dictionary<string, string>());
            FacebookManager.UploadDataTrack("fb_PlayGame");
        }
        public static void TrackOpenLuckyDraw(bool isSuccess, string itemName = "")
        {
            // The result string already includes the item: success with "Key" gives "Success
            // :Key". That combined text goes to Firebase, to af_status and to Facebook's result,
            // while af_item and Facebook's item name get the bare name.
            string result = isSuccess ? "Success :" : "Failed :";
            result += itemName;
            FirebaseAnalytics.LogEvent("Lucky_Draw", new Parameter("Result", result));
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("af_status", result);
            eventValues.Add("af_item", itemName);
            AppsFlyer.trackRichEvent("af_openLuckyChest", eventValues);
            FacebookManager.LuckyDrawTrack(result, itemName);
        }
        public static void TrackSharing()
        {
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventShare);
            AppsFlyer.trackRichEvent("af_share", new Dictionary<string, string>());
            FacebookManager.UploadDataTrack("fb_Share");
        }

        public static void TrackClickOnTryFreeButton()
        {
            // Only AppsFlyer is told about this click, with no values.
            AppsFlyer.trackRichEvent("af_tryFreeButtonClick", new Dictionary<string, string>());
        }
        public static void TrackBuyItem(string itemName, bool isSuccess)
        {
            string result = isSuccess ? "Success" : "Failed";
            FirebaseAnalytics.LogEvent("PowerUp", "StorePurchase", result + ": " + itemName);
            // This second event puts the outcome and the item into the event name itself, as in
            // "PowerUp_StorePurchase_Failed:Bomb".
            FirebaseAnalytics.LogEvent("PowerUp_StorePurchase_" + result + ":" + itemName);

            // A third Firebase event files the item under the standard purchase event with the
            // Power_Up label.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, "Power_Up", result + ":" + itemName);
            
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("af_status", result);
            eventValues.Add("af_item", itemName);

            AppsFlyer.trackRichEvent("af_buyInventory", eventValues);
            FacebookManager.PurchaseItemTrack(result, itemName);
        }

    }
}

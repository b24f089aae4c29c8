// Stands in for the engine's Android bridge and the phone's activity and services behind it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Answer(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Convert<ReturnType>(Answer(methodName, args));
        }

        public ReturnType GetStatic<ReturnType>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return Convert<ReturnType>(Activity.Current);
            Debug.Log("AndroidJava: unknown static field " + className + "." + fieldName);
            return default(ReturnType);
        }

        internal virtual object Answer(string methodName, object[] args)
        {
            Debug.Log("AndroidJava: unknown method " + className + "." + methodName);
            return null;
        }

        private static ReturnType Convert<ReturnType>(object value)
        {
            if (value == null) return default(ReturnType);
            if (value is ReturnType same) return same;
            return (ReturnType)System.Convert.ChangeType(value, typeof(ReturnType));
        }

        public override string ToString()
        {
            return className;
        }

        private sealed class Activity : AndroidJavaObject
        {
            internal static readonly Activity Current = new Activity();

            private string[] skus = new string[0];
            private bool featureViewShown;
            private readonly bool fullScreenSmallReady = false;
            private bool fullScreenSmallShowing;
            private bool adsFree;

            private Activity() : base("UnityPlayerActivity") { }

            /// <summary>The phone keeps its notification setting across starts, beside PlayerPrefs.</summary>
            private static string NotificationFile
            {
                get { return Path.Combine(Application.persistentDataPath, "NotificationStatus.txt"); }
            }

            private static bool NotificationOn
            {
                get { return !File.Exists(NotificationFile) || bool.Parse(File.ReadAllText(NotificationFile)); }
            }

            internal override object Answer(string methodName, object[] args)
            {
                switch (methodName)
                {
                    case "internalGetServerTime":
                        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    case "internalGetTimeLeft":
                        return -1L;
                    case "internalHideFakeLoading":
                        return null;
                    case "CheckNetworkAccess":
                        return true;
                    case "internalHideBar":
                        return null;
                    case "internalCreateBilling":
                        skus = ((string)args[0]).Split('#');
                        Debug.Log("Billing: " + skus.Length + " products registered");
                        return null;
                    case "internalBilling":
                        Debug.Log("Billing: purchase requested for " + args[0] + " (never paid)");
                        return null;
                    case "internalIsAdsFree":
                        return adsFree;
                    case "setAdsFree":
                        adsFree = (bool)args[0];
                        return null;
                    case "internalShowFeatureView":
                        if (!featureViewShown) Debug.Log("Feature view shown");
                        featureViewShown = true;
                        return null;
                    case "internalHideFeatureView":
                        if (featureViewShown) Debug.Log("Feature view hidden");
                        featureViewShown = false;
                        return null;
                    case "internalIsFulScreenSmallReady":
                        return fullScreenSmallReady;
                    case "internalIsFullScreenSmallShowing":
                        return fullScreenSmallShowing;
                    case "internalShowFullScreenSmall":
                    case "internalShowFullScreenExitSmall":
                        fullScreenSmallShowing = fullScreenSmallReady;
                        return null;
                    case "internalHideFullScreenSmall":
                        fullScreenSmallShowing = false;
                        return null;
                    case "IsUnityAdsReady":
                        return false;
                    case "ShowRewardVideoUnityAds":
                        Debug.Log("Ads: no reward video ready");
                        return null;
                    case "internalMoreGames":
                        Debug.Log("Opens more games");
                        return null;
                    case "internalRating":
                        Debug.Log("Opens the store rating page");
                        return null;
                    case "flurryLogEvent":
                        Debug.Log("Flurry: " + args[0]);
                        return null;
                    case "flurryLogEventMap":
                        Debug.Log("Flurry: " + args[0] + " {" + args[1] + ": " + args[2] + "}");
                        return null;
                    case "showToastLong":
                    case "showToastShort":
                        Debug.Log("Toast: " + args[0]);
                        return null;
                    case "shareImage":
                        Debug.Log("Share: " + args[0] + " \"" + args[1] + "\" " + args[2]);
                        return null;
                    case "getModel":
                        return "Stand-in phone";
                    case "getPhoneMemory":
                        return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024);
                    case "getAPILevel":
                        return 21;
                    case "setNotificationStatus":
                        File.WriteAllText(NotificationFile, args[0].ToString());
                        return null;
                    case "isNotificationOn":
                        return NotificationOn;
                    case "setNotificationAlarm":
                        Debug.Log("Notification alarm " + (NotificationOn ? "set" : "skipped: notifications off"));
                        return null;
                    default:
                        return base.Answer(methodName, args);
                }
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

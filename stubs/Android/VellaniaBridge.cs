// Stand-in for the Java side of the partner-app bridge (com.baby.aimoshu.VellaniaBridge): only the methods the game calls.
// The partner app is not installed until a test or a run sets VellaniaBridge.profile; until then authorize and
// share answer "cancelled" (status 3).
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace com.baby.aimoshu
{
    [JavaClass("com.baby.aimoshu.VellaniaBridge")]
    public partial class VellaniaBridge
    {
        /// <summary>
        /// The partner app's authorize answer ("res": access_token, token_type, expires_in, and with
        /// isSSO 1 the profile keys: OpenId, TrueName, Phone, Avatar, Sex, Age...); null = not installed.
        /// </summary>
        public static Hashtable profile;
        public static int isSSO;

        /// <summary>
        /// The JSON the partner app launched the game with (a deep link), handed over once by
        /// receiveAiShangXue.
        /// </summary>
        public static string launch;

        /// <summary>
        /// Every call the game made, by Java method name.
        /// </summary>
        public static readonly List<string> calls = new List<string>();

        private static string callbackObject;
        private static string callbackMethod;

        public static void ResetStandIn()
        {
            profile = null;
            isSSO = 0;
            launch = null;
            calls.Clear();
        }

        private static void Answer(Hashtable message)
        {
            AndroidJavaObject.UnitySendMessage(callbackObject, callbackMethod, JsonConvert.SerializeObject(message));
        }

        public void setCallback(string gameObjectName, string method)
        {
            calls.Add("setCallback");
            callbackObject = gameObjectName;
            callbackMethod = method;
        }

        public void authorize(string url, string openId)
        {
            calls.Add("authorize");
            Answer(new Hashtable
            {
                { "vellania_action", 1 },
                { "isSSO", isSSO },
                { "status", profile != null ? 1 : 3 },
                { "res", profile != null ? profile : new Hashtable() }
            });
        }

        public void share(string content, string imagePath, string imageUrl, string url)
        {
            calls.Add("share");
            Answer(new Hashtable
            {
                { "vellania_action", 2 },
                { "isSSO", 0 },
                { "status", profile != null ? 1 : 3 },
                { "res", new Hashtable() }
            });
        }

        public void backToAiShangXue()
        {
            calls.Add("backToAiShangXue");
        }

        public void backTo2017NewYearActivity()
        {
            calls.Add("backTo2017NewYearActivity");
        }

        public bool isInstalledAPP()
        {
            return profile != null;
        }

        public static void receiveAiShangXue()
        {
            calls.Add("receiveAiShangXue");
            if (!string.IsNullOrEmpty(launch) && callbackObject != null)
            {
                string json = launch;
                launch = null;
                AndroidJavaObject.UnitySendMessage(callbackObject, callbackMethod, json);
            }
        }
    }
}

// Stand-in for the Java side of the push bridge (com.baby.aimoshu.JPushBridge): only the methods the game calls.
// The device has no push registration until a test or a run sets JPushBridge.registrationId.
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace com.baby.aimoshu
{
    [JavaClass("com.baby.aimoshu.JPushBridge")]
    public partial class JPushBridge
    {
        /// <summary>
        /// The device's push registration id; null = not registered (no OnJpushDidLogin).
        /// </summary>
        public static string registrationId;

        /// <summary>
        /// A notification the player tapped before the game ran (JSON: title, content, extras
        /// {t, i}); getCacheNotification hands it over once.
        /// </summary>
        public static string tappedNotification;

        public static string alias;

        private static JPushBridge instance;
        private static string gameObjectName;

        public static void ResetStandIn()
        {
            registrationId = null;
            tappedNotification = null;
            alias = null;
            instance = null;
        }

        public static JPushBridge getInstance()
        {
            if (instance == null)
            {
                instance = new JPushBridge();
            }
            return instance;
        }

        public void initJPush(string name)
        {
            gameObjectName = name;
            if (registrationId != null)
            {
                AndroidJavaObject.UnitySendMessage(gameObjectName, "OnJpushDidLogin", registrationId);
            }
        }

        public static void getCacheNotification()
        {
            if (tappedNotification != null && gameObjectName != null)
            {
                string json = tappedNotification;
                tappedNotification = null;
                AndroidJavaObject.UnitySendMessage(gameObjectName, "OpenNotification", json);
            }
        }

        public void setAlias(string value)
        {
            // Without a registration the service times out (6002).
            if (registrationId != null)
            {
                alias = value;
            }
            AndroidJavaObject.UnitySendMessage(gameObjectName, "OnAliasCallback", JsonConvert.SerializeObject(new Hashtable
            {
                { "code", registrationId != null ? 0 : 6002 },
                { "alias", value },
                { "tags", new ArrayList() }
            }));
        }
    }
}

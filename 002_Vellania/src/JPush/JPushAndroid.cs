/*
 * Wraps a Java push bridge for Android. The constructor fetches one bridge instance from the
 * bridge class's static getInstance and keeps it in the field. Every method then forwards its
 * arguments, in the same order, to the Java method of the matching name, and returns the Java
 * result for the string and bool getters.
 */
using UnityEngine;

namespace JPush
{
	public class JPushAndroid : IJPush
	{
		private AndroidJavaObject _androidObject;
		
		public JPushAndroid()
		{
			InitAndroid();
		}

		private void InitAndroid()
		{
			if (_androidObject == null)
			{
				// The using block disposes only the class handle; the instance returned by
				// getInstance is kept in the field and is still used after the block ends.
				using (AndroidJavaClass jpushClass = new AndroidJavaClass("com.baby.aimoshu.JPushBridge"))
				{
					_androidObject = jpushClass.CallStatic<AndroidJavaObject>("getInstance");
				}
			}
		}

		public void InitJPush(string gameObjectName)
		{
			_androidObject.Call("initJPush", gameObjectName);
		}
		
		public void GetCacheNotification()
		{
			// Unlike the other methods, this makes a static Java call through the instance's
			// class, so it does not depend on the instance's own state.
			_androidObject.CallStatic("getCacheNotification");
		}

		public void ResumeJPush()
		{
			_androidObject.Call("resumeJPush");
		}
		
		public void StopJPush()
		{
			_androidObject.Call("stopJPush");
		}

		public void SetDebug(bool isDebug)
		{
			_androidObject.Call("setDebug", isDebug);
		}

		public string GetRegistrationId()
		{
			return _androidObject.Call<string>("getRegistrationId");
		}

		public string FilterValidTags(string tags)
		{
			return _androidObject.Call<string>("filterValidTags", tags);
		}

		public void SetTags(string tags)
		{
			_androidObject.Call("setTags", tags);
		}

		public void SetAlias(string alias)
		{
			_androidObject.Call("setAlias", alias);
		}

		public void SetAliasAndTags(string alias, string tags)
		{
			_androidObject.Call("setAliasAndTags", alias, tags);
		}

		public void AddLocalNotification(int builderId, string content, string title, int notiId, int broadcastTime, string extrasStr)
		{
			// Call finds the Java method by name and argument types, so the Java signature must
			// take int, String, String, int, int, String in exactly this order.
			_androidObject.Call("addLocalNotification", builderId, content, title, notiId, broadcastTime, extrasStr);
		}

		public void RemoveLocalNotification(int notiId)
		{
			_androidObject.Call("removeLocalNotification", notiId);
		}

		public void ClearAllNotifications()
		{
			_androidObject.Call("clearAllNotifications");
		}

		public void SetPushTime(string days, int startHour, int endHour)
		{
			// Days and hours go through unchecked; any range rule is left to the Java side.
			_androidObject.Call("setPushTime", days, startHour, endHour);
		}

		public void SetSilenceTime(int startHour, int startMinute, int endHour, int endMinute)
		{
			_androidObject.Call("setSilenceTime", startHour, startMinute, endHour, endMinute);
		}

		public void ClearLocalNotifications()
		{
			_androidObject.Call("clearLocalNotifications");
		}

		public void ClearNotificationById(int notiId)
		{
			_androidObject.Call("clearNotificationById", notiId);
		}

		public void RequestPermission()
		{
			_androidObject.Call("requestPermission");
		}

		public void SetLatestNotificationNumber(int num)
		{
			_androidObject.Call("setLatestNotificationNumber", num);
		}

		public bool IsPushStopped()
		{
			return _androidObject.Call<bool>("isPushStopped");
		}
		
	}
}

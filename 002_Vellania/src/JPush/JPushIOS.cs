/*
 * Binds the push interface to native functions linked into the iOS app and maps each interface
 * method to one of them. ResumeJPush and StopJPush do nothing on this platform. Local
 * notifications drop builderId, and debug mode is switched by two separate native calls.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace JPush
{
	public class JPushIOS : IJPush
	{
		#region JPush Interface

		/// <summary>
		/// "__Internal" resolves these symbols from code statically linked into the player binary,
		/// not from a separately loaded library.
		/// </summary>
		[DllImport ("__Internal")]
		private static extern void _setAliasAndTags(string alias, string tags);
		
		[DllImport ("__Internal")]
		private static extern void _setTags(string tags);
		
		[DllImport ("__Internal")]
		private static extern void _setAlias(string alias);
		
		[DllImport ("__Internal")]
		private static extern string _filterValidTags(string tags);
		
		[DllImport ("__Internal")]
		private static extern string _registrationID();
		
		[DllImport ("__Internal")]
		private static extern void _registerNetworkDidReceiveMessage();
		
		[DllImport ("__Internal")]
		private static extern void _setDebugMode();

		[DllImport ("__Internal")]
		private static extern void _setLogOFF();
		
		#endregion

		#region 本地推送 Interface
		
		[DllImport ("__Internal")]
		private static extern void _setLocalNotification(string body, string title, int notiId, int delay, string extras);
		
		[DllImport ("__Internal")]
		private static extern void _removeLocalNotificationWithId(int notiId);
		
		[DllImport ("__Internal")]
		private static extern void _clearAllNotifications();

		[DllImport ("__Internal")]
		private static extern void _getCacheNotification();

		[DllImport ("__Internal")]
		private static extern void _setJPushGameObject(string gameObjectName);

		#endregion

		public JPushIOS () {}

		public void InitJPush(string gameObjectName)
		{
			// The game object name is registered before network message registration starts, so it
			// is in place before anything later in this method runs.
			_setJPushGameObject(gameObjectName);
			_registerNetworkDidReceiveMessage ();
		}

		public void GetCacheNotification()
		{
			_getCacheNotification();
		}

		public void ResumeJPush(){}
		public void StopJPush(){}

		public void SetDebug(bool isDebug)
		{
			// No single native setter takes a bool, so true calls the debug-mode function and
			// false calls the log-off function.
			if (isDebug) {
				_setDebugMode();
			}else{
				_setLogOFF();
			}
		}

		public string GetRegistrationId()
		{
			return _registrationID ();
		}
		
		public string FilterValidTags(string tags)
		{
			return _filterValidTags (tags);
		}
		
		public void SetTags(string tags)
		{
			_setTags (tags);
		}

		public void SetAlias(string alias)
		{
			_setAlias (alias);
		}

		public void SetAliasAndTags(string alias, string tags)
		{
			_setAliasAndTags (alias, tags);
		}

		public void AddLocalNotification(int builderId, string content, string title, int notiId, int broadcastTime, string extrasStr)
		{
			// builderId is not used on iOS; content goes in as the body and broadcastTime goes in
			// as the delay argument.
			_setLocalNotification(content, title, notiId, broadcastTime, extrasStr);
		}
		
		public void RemoveLocalNotification(int notiId)
		{
			_removeLocalNotificationWithId (notiId);
		}
		
		public void ClearAllNotifications()
		{
			_clearAllNotifications ();
		}

	}
}

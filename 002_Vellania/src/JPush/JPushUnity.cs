using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJson;
using Model;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace JPush
{
	public class JPushUnity : MonoBehaviour, IJPush, IJpushCallback
	{
		public static JPushUnity instance = null;
		private IJPush _push = null;

		public System.Action<int, string, List<string>> onTagsCallback;
		public System.Action<int, string, List<string>> onAliasCallback;
		public System.Action<int, string, List<string>> onTagsAndAliasCallback;

		private IJPush push
		{
			get
			{
#if UNITY_EDITOR
				if (_push == null) {
					_push = new JPushEditor ();
					_push.InitJPush(gameObject.name);
				}
				return _push;
#else
#if UNITY_IOS
				if (_push == null) {
					_push = new JPushIOS ();
					_push.InitJPush(gameObject.name);
				}
				return _push;
#elif UNITY_ANDROID
				if (_push == null) {
					_push = new JPushAndroid ();
					_push.InitJPush(gameObject.name);
				}
				return _push;
#else
				return null;
#endif
#endif
			}
		}

		// Use this for initialization
		void Awake()
		{
			if (instance != null) {
				Destroy(gameObject);
				return;
			}
			instance = this;

			SceneManager.sceneLoaded += this.SceneLoaded;
		}

		void SceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
		{
			push.GetCacheNotification();
		}

		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		public void SetJPushAlias()
		{
			onAliasCallback = OnJPushAliasCallback;
			SetAlias (GameArchive.GetUser ().id);
		}

		public void OnJPushAliasCallback(int code, string alias, List<string> tags)
		{
			Debug.Log ("设置别名OnAliasCallback:" + alias);
			switch(code)
			{
			case 0:
				GameArchive.SetAlias(true);
				Debug.Log ("Set alias success");
				break;
			case 6002:
				Debug.Log ("Failed to set alias due to timeout. Try again after 60s.");
				StartCoroutine(SetJPushAliasLater());
				break;
			default:
				Debug.Log ("Failed with errorCode = " + code);
				break;
			}
		}

		IEnumerator SetJPushAliasLater()
		{
			yield return new WaitForSeconds(60);
			if (GameArchive.IsLogin() && !GameArchive.IsSetAlias()) {
				SetJPushAlias();
			}
		}

		#region jpush interface

		public void InitJPush(string gameObjectName)
		{
			push.InitJPush(gameObjectName);
		}

		public void GetCacheNotification()
		{
			push.GetCacheNotification ();
		}

		public void ResumeJPush()
		{
			push.ResumeJPush();
		}
		
		public void StopJPush()
		{
			push.StopJPush();
		}

		public void SetDebug(bool isDebug)
		{
			push.SetDebug(isDebug);
		}

		public string GetRegistrationId()
		{
			return push.GetRegistrationId();
		}

		public string FilterValidTags(string tags)
		{
			return push.FilterValidTags(tags);
		}

		public void SetTags(string tags)
		{
			push.SetTags(tags);
		}

		public void SetAlias(string alias)
		{
			push.SetAlias(alias);
		}

		public void SetAliasAndTags(string alias, string tags)
		{
			push.SetAliasAndTags(alias, tags);
		}

		public void AddLocalNotification(int builderId, string content, string title, int notiId, int broadcastTime, string extrasStr)
		{
			push.AddLocalNotification(builderId, content, title, notiId, broadcastTime, extrasStr);
		}

		public void RemoveLocalNotification(int notiId)
		{
			push.RemoveLocalNotification(notiId);
		}

		public void ClearAllNotifications()
		{
			push.ClearAllNotifications();
		}

		#endregion

		#region jpush android

		public void SetPushTime(string days, int startHour, int endHour)
		{
			JPushAndroid jpush = (JPushAndroid)push;
			jpush.SetPushTime(days, startHour, endHour);
		}

		public void SetSilenceTime(int startHour, int startMinute, int endHour, int endMinute)
		{
			JPushAndroid jpush = (JPushAndroid)push;
			jpush.SetSilenceTime(startHour, startMinute, endHour, endMinute);
		}

		public void RequestPermission()
		{
			JPushAndroid jpush = (JPushAndroid)push;
			jpush.RequestPermission();
		}

		public void SetLatestNotificationNumber(int num)
		{
			JPushAndroid jpush = (JPushAndroid)push;
			jpush.SetLatestNotificationNumber(num);
		}

		public void ClearLocalNotifications()
		{
			JPushAndroid jpush = (JPushAndroid)push;
			jpush.ClearLocalNotifications();
		}

		public void ClearNotificationById(int notiId)
		{
			JPushAndroid jpush = (JPushAndroid)push;
			jpush.ClearNotificationById(notiId);
		}

		public bool IsPushStopped(){
			JPushAndroid jpush = (JPushAndroid)push;
			return jpush.IsPushStopped ();
		}
		#endregion
		
		#region IJpushCallback
		public void ReceiveMessage(string json)
		{
			Debug.Log ("ReceiveMessage:" + json);
		}
		
		public void ReceiveNotification(string json)
		{
			Debug.Log ("ReceiveNotification:" + json);
		}

		public void OpenNotification(string json)
		{
			Debug.Log ("OpenNotification:" + json);
			PushNotification notification = JsonUtils.ParsePushNotification((Hashtable)MiniJSON.jsonDecode(json));
			if (notification.extras != null) {
				switch (notification.extras.type) {
				case NotificationType.Normal:
					break;
				case NotificationType.章节闯关:
				case NotificationType.软件更新:
				case NotificationType.自定义提醒:
				case NotificationType.每日一练:
					LevelManager.GotoPage(Model.LevelPage.HomeActivity);
					break;
				case NotificationType.学习:
					LevelManager.GotoPage(Model.LevelPage.RankingsActivity);
					break;
				case NotificationType.PK约战:
				case NotificationType.PK邀战:
					LevelManager.GotoPKDetail(Convert.ToInt32(notification.extras.id));
					break;
				case NotificationType.成就:
					LevelManager.GotoPage(Model.LevelPage.AchievementActivity);
					break;
				case NotificationType.活动:
					LevelManager.GotoPage(Model.LevelPage.NewMessageListActivity);
					break;
				case NotificationType.作业:
					GameData.waitHomeworkList.Clear();
					LevelManager.GotoPage(Model.LevelPage.WaitHomeworkActivity);
					break;
				}
			}
		}
		
		public void OnTagsCallback(string json)
		{
			int code;
			string alias;
			List<string> tags;
			ParseTagAliasCallback(json, out code, out alias, out tags);
			
			Debug.Log ("OnTagsCallback:" + json);

			if (onTagsCallback != null)
			{
				onTagsCallback(code, alias, tags);
			}
		}
		
		public void OnAliasCallback(string json)
		{
			int code;
			string alias;
			List<string> tags;
			ParseTagAliasCallback(json, out code, out alias, out tags);
			
			Debug.Log ("OnAliasCallback:" + json);
			
			if (onAliasCallback != null)
			{
				onAliasCallback(code, alias, tags);
			}
		}
		
		public void OnTagsAndAliasCallback(string json)
		{
			int code;
			string alias;
			List<string> tags;
			ParseTagAliasCallback(json, out code, out alias, out tags);
			
			Debug.Log ("OnTagsAndAliasCallback:" + json);
			
			if (onTagsAndAliasCallback != null)
			{
				onTagsAndAliasCallback(code, alias, tags);
			}
		}

		public void OnJpushDidLogin(string registrationID)
		{
			Debug.Log ("OnJpushDidLogin:" + registrationID);
			GameData.isJpushLogin = true;
			GameData.jpushRegistrationID = registrationID;

			if (GameArchive.IsLogin() && !GameArchive.IsSetAlias()) {
				SetJPushAlias();
			}
		}

		void ParseTagAliasCallback(string json, out int code, out string alias, out List<string> tagList)
		{
			Hashtable hash = (Hashtable)MiniJSON.jsonDecode(json);
			code = Convert.ToInt32(hash["code"]);
			alias = Convert.ToString(hash["alias"]);
			ArrayList tags = (ArrayList)hash["tags"];	
			tagList = new List<string>(tags.Count);
			for(int i = 0; i < tags.Count; i++) {
				tagList.Add(Convert.ToString(tags[i]));
			}
		}
		#endregion
	}
}

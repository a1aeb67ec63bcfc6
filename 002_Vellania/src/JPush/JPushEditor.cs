/*
 * Implements IJPush with methods that do nothing, which JPushUnity picks in the editor so no
 * native push code runs there. The exceptions are SetAlias, which logs the alias, and the two
 * string getters, which return an empty string.
 */
using UnityEngine;

namespace JPush
{
	public class JPushEditor : IJPush
	{
		public JPushEditor () {}

		public void InitJPush(string gameObjectName){}
		public void GetCacheNotification(){}
		public void ResumeJPush(){}
		public void StopJPush(){}
		public void SetDebug(bool isDebug){}
		public string GetRegistrationId()
		{
			return string.Empty;
		}
		public string FilterValidTags(string tags)
		{
			return string.Empty;
		}
		public void SetTags(string tags){}
		public void SetAlias(string alias)
		{
			Debug.Log ("SetAlias: " + alias);
		}
		public void SetAliasAndTags(string alias, string tags){}

		public void AddLocalNotification(int builderId, string content, string title, int notiId, int broadcastTime, string extrasStr){}
		public void RemoveLocalNotification(int notiId){}
		public void ClearAllNotifications(){}
	}
}

namespace JPush
{
    /// <summary>
    /// The push service, one implementation per platform.
    /// </summary>
    public interface IJPush
    {
        void InitJPush(string gameObjectName);
        void GetCacheNotification();
        void ResumeJPush();
        void StopJPush();
        void SetDebug(bool isDebug);
        string GetRegistrationId();
        string FilterValidTags(string tags);
        void SetTags(string tags);
        void SetAlias(string alias);
        void SetAliasAndTags(string alias, string tags);
        void AddLocalNotification(int builderId, string content, string title, int notiId, int broadcastTime, string extrasStr);
        void RemoveLocalNotification(int notiId);
        void ClearAllNotifications();
    }

    /// <summary>
    /// The messages the push service sends back to the game object named in InitJPush.
    /// </summary>
    public interface IJpushCallback
    {
        void ReceiveMessage(string json);
        void ReceiveNotification(string json);
        void OpenNotification(string json);
        void OnTagsCallback(string json);
        void OnAliasCallback(string json);
        void OnTagsAndAliasCallback(string json);
        void OnJpushDidLogin(string registrationID);
    }
}

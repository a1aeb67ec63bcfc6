namespace Vellania
{
    /// <summary>
    /// The partner platform's native side, one implementation per platform.
    /// </summary>
    public interface IVellania
    {
        void SetCallback(string gameObjectName, string callback);
        void Authorize(string url, string openId);
        void Share(string content, string imagePath, string imageUrl, string url);
        void ReceiveAiShangXue();
        void BackToAiShangXue();
        void BackTo2017NewYear();
        bool IsInstalledAPP();
    }
}

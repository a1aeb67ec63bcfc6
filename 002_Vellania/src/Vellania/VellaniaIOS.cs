/*
 * Forwards each bridge call unchanged to a native function linked into the iOS build through
 * DllImport("__Internal"). Authorize and Share return nothing here; their results come back later
 * as messages to the GameObject and method given to SetCallback.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Vellania
{
	public class VellaniaIOS:IVellania
	{
		[DllImport ("__Internal")]
		private static extern void __iosVellaniaSetCallback(string gameObject,string callback);
		/// <summary>
		/// Tells the native side where to send replies; call it before Authorize or Share so their
		/// results have a target.
		/// </summary>
		public void SetCallback(string gameObjectName,string callback)
		{
			__iosVellaniaSetCallback(gameObjectName,callback);
		}

		[DllImport ("__Internal")]
		private static extern void __iosVellaniaAuthorize(string url,string openId);
		public void Authorize(string url,string openId)
		{
			__iosVellaniaAuthorize(url,openId);
		}

		[DllImport ("__Internal")]
		private static extern void __iosVellaniaShare(string content,string imagePath,string imageUrl,string url);
		public void Share(string content,string imagePath,string imageUrl,string url)
		{
			__iosVellaniaShare(content, imagePath, imageUrl, url);
		}

        [DllImport("__Internal")]
        private static extern void __iosVellaniaReceiveAiShangXue();
        public void ReceiveAiShangXue()
        {
            __iosVellaniaReceiveAiShangXue();
        }

        [DllImport("__Internal")]
        private static extern void __iosVellaniaBackToAiShangXue();
        public void BackToAiShangXue()
        {
            __iosVellaniaBackToAiShangXue();
        }

        [DllImport("__Internal")]
        private static extern void __iosVellaniaBackTo2017NewYear();
        public void BackTo2017NewYear()
        {
            __iosVellaniaBackTo2017NewYear();
        }

        [DllImport("__Internal")]
        private static extern bool __iosVellaniaIsInstalledAPP();
        /// <summary>
        /// Returns the native answer directly; VellaniaApi uses it to choose between app sharing
        /// and web sharing.
        /// </summary>
        public bool IsInstalledAPP()
        {
            return __iosVellaniaIsInstalledAPP();
        }
    }
}

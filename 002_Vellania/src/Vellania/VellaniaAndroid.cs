/*
 * Forwards authorization, sharing and app-switch requests to a Java bridge object by method name.
 * The object is built in the constructor and used for every call on this instance. IsInstalledAPP
 * returns the Java boolean.
 */
using UnityEngine;

namespace Vellania
{
	/// <summary>
	/// Creates a new VellaniaBridge Java instance for each VellaniaAndroid rather than fetching a shared
	/// one.
	/// </summary>
	public class VellaniaAndroid : IVellania
	{
		private AndroidJavaObject _androidObject;
		
		public VellaniaAndroid()
		{
			InitAndroid();
		}
		
		private void InitAndroid()
		{
			if (_androidObject == null)
			{
				_androidObject = new AndroidJavaObject("com.baby.aimoshu.VellaniaBridge");
			}
		}

		public void SetCallback(string gameObjectName, string callback)
		{
			// The game object name and callback name are passed as plain strings to the Java side.
			_androidObject.Call("setCallback", gameObjectName, callback);
		}

		public void Authorize(string url, string openId)
		{
			_androidObject.Call("authorize", url, openId);
		}

		public void Share(string content, string imagePath, string imageUrl, string url)
		{
			_androidObject.Call("share", content, imagePath, imageUrl, url);
		}
		
		public void ReceiveAiShangXue()
		{
			// This one is a static Java call, so it uses the bridge class, not this instance's
			// state.
			_androidObject.CallStatic("receiveAiShangXue");
		}
		
		public void BackToAiShangXue()
		{
			_androidObject.Call("backToAiShangXue");
		}
		
		public void BackTo2017NewYear()
		{
			_androidObject.Call("backTo2017NewYearActivity");
		}
		
		public bool IsInstalledAPP()
		{
			return _androidObject.Call<bool>("isInstalledAPP");
		}
	}
}

/*
 * Bridge that does nothing: no callback ever arrives, and IsInstalledAPP returns false, so
 * VellaniaApi always takes its web path.
 */
using UnityEngine;

namespace Vellania
{
	public class VellaniaEditor:IVellania
	{
		public void SetCallback(string gameObjectName,string callback)
		{

		}

		public void Authorize(string url,string openId)
		{
			
		}

		public void Share(string content,string imagePath,string imageUrl,string url)
		{

		}

        public void ReceiveAiShangXue()
        {
             
        }

        public void BackToAiShangXue() {

        }

        public void BackTo2017NewYear()
        {

        }

        public bool IsInstalledAPP()
        {
            return false;
        }
    }
}

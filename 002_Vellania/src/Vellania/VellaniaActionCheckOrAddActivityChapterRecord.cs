/*
 * Sends a GET to the activity chapter-record endpoint with the stored access token and the chapter
 * number given to SetParameter. If the response state checks out, the action signals success
 * through the parameterless onReceive callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Model;
using UnityEngine.Networking;

namespace Vellania
{
	public class VellaniaActionCheckOrAddActivityChapterRecord : VellaniaBaseAction
	{
		private int chapterNumber;

		public VellaniaActionCheckOrAddActivityChapterRecord()  : base() { }
		public void SetParameter(int chapterNumber)
		{
			this.chapterNumber = chapterNumber;
		}
		
		protected override HttpTask ToTask ()
		{
			HttpTask task = new HttpTask();
			task.commandType = "/home/CheckOrAddActivityChapterRecord";
			task.baseUrl = string.Format("{0}{1}", "https://huodong.example", task.commandType);
			task.httpMethod = HttpMethod.Get;
			task.headers = GetAuthAccountHeaders();
			
			List<HttpParameter> parameters = new List<HttpParameter>();
			parameters.Add(new HttpParameter("accesstoken", GameArchive.GetAiShangXueAuthorizeUser().accessToken));
			// If SetParameter was not called before Run, chapterNumber is still its default of 0
			// and 0 is sent.
			parameters.Add(new HttpParameter("chapterNumber", chapterNumber));
			task.parameters = parameters;
			return task;
		}
		
		protected override void OnActionReceive (Hashtable hash)
		{
			// On failure CheckState has already fired the error callbacks, so nothing more is done
			// here.
			if (CheckState(hash)) {
				OnReceive();
			}
		}
	}
}

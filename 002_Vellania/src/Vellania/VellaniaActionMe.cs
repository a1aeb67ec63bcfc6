/*
 * Fetches the current user with a GET to /api/me, using the authorization set through
 * SetParameter. On a successful state it passes both the parsed user and the raw response table to
 * onReceive.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Model;
using UnityEngine.Networking;

namespace Vellania
{
	public class VellaniaActionMe : VellaniaBaseAction<VellaniaUser, Hashtable>
	{
		public VellaniaActionMe () : base() { }

		public void SetParameter (string authorization)
		{
			this.authorization = authorization;
		}

		protected override HttpTask ToTask ()
		{
			HttpTask task = new HttpTask ();
			task.commandType = "/api/me";
			task.baseUrl = string.Format ("{0}{1}", "https://webapi.example", task.commandType);
			task.httpMethod = HttpMethod.Get;
			// When authorization is null or empty the dictionary is empty, so the request goes out
			// with no Authorization header.
			task.headers = GetAuthAccountHeaders ();
			return task;
		}

		protected override void OnActionReceive (Hashtable hash)
		{
			if (CheckState (hash)) {
				VellaniaUser vellaniaUser = JsonUtils.ParseVellaniaUser(hash);
				OnReceive(vellaniaUser, hash);
			}
		}

	}
}

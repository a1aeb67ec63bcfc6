/*
 * Base for Vellania HTTP actions. Run sends the request built by ToTask through NetworkOperate and
 * routes the response table to OnActionReceive. Subclasses call CheckState there to tell success
 * from failure, and failure raises the two error callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Model;
using System;
using HutongGames.PlayMaker;
using UnityEngine.Networking;
using LitJson;

namespace Vellania
{
	public abstract class VellaniaBaseActionNoReceive
	{
		/// <summary>
		/// Set by subclasses' SetParameter; GetAuthAccountHeaders adds it as the Authorization
		/// header only when it is non-empty.
		/// </summary>
		protected string authorization;
		protected Model.ActionResult result;
		public UnityEngine.Events.UnityAction<Hashtable> onErrorToHashtable;
		public UnityEngine.Events.UnityAction<string, string> onError;
		
		protected abstract  HttpTask ToTask ();
		protected abstract  void OnActionReceive (Hashtable hash);

		protected VellaniaBaseActionNoReceive ()
		{
		}
		
		protected Dictionary<string, string> GetAuthAccountHeaders ()
		{
			Dictionary<string, string> headers = new Dictionary<string, string> ();
			if (!String.IsNullOrEmpty(authorization)) {
				headers.Add ("Authorization", authorization);
			}
			return headers;
		}

		/// <summary>
		/// Virtual so an action can send its own request instead; VellaniaActionShare does this.
		/// </summary>
		public virtual void Run ()
		{
			NetworkOperate.instance.HttpVellania(ToTask (), OnActionReceive);
		}

		/// <summary>
		/// Only state 0 returns true. Any other state, including 1, fires onErrorToHashtable with
		/// the raw table, then onError with a fixed title and the server message, and returns
		/// false. The parsed result stays in the result field for subclasses to read.
		/// </summary>
		protected bool CheckState (Hashtable hash)
		{
			result = JsonUtils.ParseActionResult (hash);
			switch (result.state) {
			case 0:
				return true;
				break;
			case 1:
			default:
				break;
			}
			if (onErrorToHashtable != null) {
				onErrorToHashtable (hash);
			}
			if (onError != null) {
				onError ("温馨提示", result.message);
			}
			return false;
		}

		public virtual void RemoveAllAction()
		{
			onErrorToHashtable = null;
			onError = null;
		}
	}

}

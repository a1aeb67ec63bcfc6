/*
 * Overrides Run to skip the shared HTTP task path. It builds a multipart/form-data body in memory
 * with three text fields and one JPEG file part. It posts the body synchronously with
 * HttpWebRequest and hands the response text to the Vellania response parser, which delivers the
 * result to OnReceive. ToTask returns null because this Run never calls it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Model;
using System.IO;
using System;
using System.Net;
using System.Text;
using UnityEngine.Networking;
using MiniJson;

namespace Vellania
{
	public class VellaniaActionShare : VellaniaBaseAction<Hashtable>
	{
		byte[] fileData;
		string shareContent;
		string url;
		string imgUrl;

		public VellaniaActionShare () : base()  { }
		
		public void SetParameter (string authorization, byte[] fileData, string imgUrl, string shareContent, string url)
		{
			this.authorization = authorization;
			this.fileData = fileData;
			this.shareContent = shareContent;
			this.url = url;
			this.imgUrl = imgUrl;
		}

		public override void Run ()
		{
			// The hex tick count is the multipart boundary: each part opens with "--" plus it, and
			// the body closes with "--" plus it plus "--".
			string boundary = DateTime.Now.Ticks.ToString("x");
			System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)WebRequest.Create("https://webapi.example/api/share");
			httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
			httpWebRequest.Method = "POST";
			httpWebRequest.UserAgent = "Fiddler";
			httpWebRequest.Headers.Add("Authorization", authorization);
			System.Net.WebResponse webResponse;
			
			//构造请求的参数
			Stream postStream = new MemoryStream();
			// With an empty fileData nothing is written, and the POST is sent with no body at all,
			// including no text fields; a null fileData throws here.
			if (fileData.Length > 0)
			{
				string basic_boundary = "--" + boundary;
				
				string formdataTemplate = basic_boundary +
					"\r\nContent-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}\r\n";
				
				NameValueCollection formFields = new NameValueCollection();
				formFields.Add("Content", shareContent);
				formFields.Add("url", url);
				formFields.Add("imgUrl", imgUrl);
				
				foreach (string key in formFields.Keys)
				{
					// Each field becomes a boundary line, a Content-Disposition header naming the
					// key, a blank line, then the value and CRLF.
					string formitem = string.Format(formdataTemplate, key, formFields[key]);
					byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
					postStream.Write(formitembytes, 0, formitembytes.Length);
				}
				
				string file_nvc_template = basic_boundary + "\r\nContent-Disposition: form-data; name=\"{0}\";filename=\"{1}\"\r\nContent-Type:image/jpeg\r\n\r\n";
				
				
				//图标的数据请求头
				string header = string.Format(file_nvc_template, "fieldNameHere", "shareImage.jpg");
				byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
				postStream.Write(headerbytes, 0, headerbytes.Length);
				
				
				
				//写图标数据
				postStream.Write(fileData, 0, fileData.Length);
				
				//数据请求尾
				byte[] endbytes = System.Text.Encoding.UTF8.GetBytes("\r\n" + basic_boundary + "--" + "\r\n");
				postStream.Write(endbytes, 0, endbytes.Length);
				
				// ContentLength must be set before GetRequestStream is called, so the body is
				// fully built in memory first.
				httpWebRequest.ContentLength = postStream.Length;
				
				//通过请求获取请求的流
				Stream requestStream = httpWebRequest.GetRequestStream();
				// Rewinds the memory stream; without this, Read would start at the end and copy
				// nothing.
				postStream.Position = 0;
				byte[] tempBuffer = new byte[postStream.Length];
				postStream.Read(tempBuffer, 0, tempBuffer.Length);
				postStream.Close();
				requestStream.Write(tempBuffer, 0, tempBuffer.Length);
				requestStream.Close();
			}
			//请求完成获取响应的字符串
			string strResult = string.Empty;
			// GetResponse blocks the calling thread until the server answers, and it throws a
			// WebException for error statuses instead of returning.
			webResponse = httpWebRequest.GetResponse();
			using (Stream resStream = webResponse.GetResponseStream())
			{
				Encoding code = Encoding.GetEncoding("utf-8");//响应流的编码
				StreamReader sr = new StreamReader(resStream, code);
				strResult = sr.ReadToEnd();
				sr.Close();
			}
			
			// An empty reply is turned into a result table with state -1 and a message, so
			// listeners still get a table instead of nothing.
			if (string.IsNullOrEmpty(strResult))
			{
				ActionResult result = new ActionResult();
				result.state = -1;
				result.message = "服务端错误";
				OnReceive(result.ToHashtable());
}
			else
			{
				// The parser hands its table straight to OnReceive, so OnActionReceive and its
				// CheckState are not used on this path.
				NetworkOperate.ParseVellaniaHttpReceive(strResult, OnReceive);
			}
		}
		
		protected override void OnActionReceive (Hashtable hash)
		{
			if (CheckState(hash)) {
				OnReceive(hash);
			}
		}

		protected override HttpTask ToTask ()
		{
			return null;
		}
	}
}

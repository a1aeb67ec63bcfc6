/*
 * Loads htmlString into a web view once the first frame ends; each button click alternates between
 * hiding the view and showing it with the HTML loaded again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestWebViewUGUI : MonoBehaviour 
{
	public UIWebView webView;
	public string htmlString;
	public Button btn_load;

	private bool isShow = true;
	IEnumerator Start () 
	{
		btn_load.onClick.AddListener (OnClickLoad);
		yield return new WaitForEndOfFrame ();
		webView.LoadHtmlString (htmlString);
	}

	void Update () 
	{
	}

	private void OnClickLoad()
	{
		if (isShow) 
		{
			webView.SetActive (false);
		} 
		else 
		{
			webView.SetActive (true);
			webView.LoadHtmlString (htmlString);
		}
		isShow = !isShow;
	}
}

/*
 * Grid cell that shows one string in its title text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGridViewItemTest : BaseTableViewCell
{
	public Text txt_title;
	void Update () 
	{
	}

	public void SetText(string txt)
	{
		txt_title.text = txt;
	}
}

/*
 * Last panel of account creation: shows the photo, nickname, age and sex, plus the user's crystal
 * count as a reward line that is hidden at zero. Start leads on to either a seasonal loading scene
 * or the start menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelCreateSuccess : UIPanel
{

    public RawImage rawImg_photo;
    public Text txt_info;
    public Text txt_crystal;

    public Button btn_start;

    protected override void Start()
    {
        base.Start();

        btn_start.onClick.AddListener(OnClickStart);
    }

    public void SetInfo(Texture photo, string name, int sex, int age)
    {
        rawImg_photo.texture = photo;

        // sex 0 picks the first label, and any other value picks the second.
        txt_info.text = string.Format("昵称：{0}\n年龄：{1}岁\n性别：{2}", name, age, sex == 0 ? "女" : "男");

        int crystal = GameArchive.GetGameUser().crystal;
        txt_crystal.text = string.Format("奖励：    x{0}", crystal);
        txt_crystal.gameObject.SetActive(crystal > 0);
    }

    void OnClickStart()
    {

		if (GameData.vellaniaAction == Vellania.VellaniaAction.NewYearCard)
        {
			// The seasonal loading scene is chosen only when GameData's action is NewYearCard.
			LevelManager.GotoLoading2017NewYear ();
        }
        else
        {
			LevelManager.GotoStartMenu();
        }
    }
}

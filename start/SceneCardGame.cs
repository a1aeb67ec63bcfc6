/*
 * Builds the Loading root and the card-play screen. Root supplies each manager, and the card-play
 * manager's parts then get their button labels and a line template with begin and end images. The
 * guidance is pointed at the scene's card, and the title, animal and share panels start hidden.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Loading scene and the card-play scene, as the scenes held them.
/// </summary>
public static partial class SceneTable
{
    static void Loading()
    {
        Root<UICardLoadManager>("Loading");
    }

    static void CardGame()
    {
        UICardGameManager game = Root<UICardGameManager>("CardGame");
        game.btn_back.text = "返回";
        game.btn_submit.text = "提交";
        game.btn_restore.text = "重做";
        game.btn_help.text = "提示";
        game.btn_info.text = "题卡介绍";
        game.btn_appeal.text = "申诉";

        // The card: its picture under the input layers; the drag layer shows its own copy of the
        // picture, the line layer draws its lines from a template.
        UICardDetail detail = game.cardDetail;
        detail.typeDrag.gameObject.AddComponent<RawImage>();
        UILine line = detail.typeLine.linePrefab;
        // The template's body image, then its Begin and End images as children, so they move and
        // hide with the line.
        line.gameObject.AddComponent<Image>();
        line.img_begin = new GameObject("Begin").AddComponent<Image>();
        line.img_begin.transform.SetParent(line.transform, false);
        line.img_end = new GameObject("End").AddComponent<Image>();
        line.img_end.transform.SetParent(line.transform, false);
        // Hidden so the template itself does not show on the card.
        line.gameObject.SetActive(false);
        // The guidance follows the scene's card (not a card of its own).
        Object.DestroyImmediate(game.guidanceManager.card.gameObject);
        game.guidanceManager.card = detail;
        game.guidanceManager.guidance.SetActive(false);

        UIPanelWin win = game.panel_win;
        win.btn_next.text = "下一关";
        win.btn_close.text = "返回";
        win.btn_replay.text = "再玩一次";
        win.btn_share.text = "分享";
        win.btn_ok.text = "查看结果";
        win.btn_backAiShangXue.text = "返回闯年关";
        // Parented under panel_backTitle, so hiding that panel below hides this button with it.
        win.btn_backAiShangXue.transform.SetParent(win.panel_backTitle.transform, false);
        win.btn_saveAnimal.text = "解救动物";
        win.panel_backTitle.SetActive(false);
        win.panel_animal.SetActive(false);
        // The monster animation and the RawImage assigned to it both sit on the monster manager's
        // own object.
        win.monsterManager.monsterGif = win.monsterManager.gameObject.AddComponent<UIMonsterGif>();
        win.monsterManager.monsterGif.imgR_image = win.monsterManager.gameObject.AddComponent<RawImage>();
        win.content.AddComponent<Text>().text = "恭喜过关";

        UIPanelLose lose = game.panel_lose;
        lose.btn_close.text = "返回";
        lose.btn_showError.text = "查看错误";
        lose.btn_backAiShangXue.text = "返回闯年关";
        // As on the win panel, the button goes under panel_backTitle and is hidden with it.
        lose.btn_backAiShangXue.transform.SetParent(lose.panel_backTitle.transform, false);
        lose.panel_backTitle.SetActive(false);
        lose.gameObject.AddComponent<Text>().text = "答错了";
    
        game.panel_appeal.btn_submit.text = "提交申诉";
        game.panel_appeal.btn_close.text = "关闭";
        game.panel_cardHelp.btn_OK.text = "确定";
        game.panel_cardHelp.btn_Canel.text = "取消";
        game.panel_cardInfo.btn_close.text = "关闭";
        game.panel_gameFinished.btn_share.text = "分享";
        game.panel_gameFinished.btn_go.text = "开启新的一年";
    
        UIPanelShare share = game.panel_share;
        share.btn_close.text = "关闭";
        share.btn_VELLANIA.text = "家园平台";
        share.btn_QQ.text = "QQ好友";
        share.btn_QZone.text = "QQ空间";
        share.btn_wechat.text = "微信好友";
        share.btn_wechatMoments.text = "微信朋友圈";
        share.gameObject.SetActive(false);
    }
}

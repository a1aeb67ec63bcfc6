/*
 * Unity component that sends homework requests: the teacher's chapters by difficulty, the
 * student's homework by status and page, a chapter's details, and the check made before entering a
 * card. Each action is created on first use with PublicUIManager's handlers, then gets the
 * caller's callback and parameters on every call before Run. The card check also reports lacking
 * crystals or health through this component's public onLackCrystal and onLackHealth fields.
 */
using System;
using UnityEngine;
using Model;

public class HomeWorkAPI : MonoBehaviour
{
    /// <summary>
    /// Public so a screen can set them at any time; the card-check action reaches them only through
    /// the private forwarders below.
    /// </summary>
    public Action<string, string> onLackCrystal;//缺少水晶
    public Action<string, string> onLackHealth;//体力少

    private ActionGetMyHomeWorkLandList action_homeworkLandList;
    private ActionGetMyHomeWorkList action_homeworkList;
    private ActionGetHomeWorkChapterDetails action_chapterDetails;
    private ActionCheckCardStatus action_checkCardStatus;

    private void OnDestroy()
    {
        if (action_homeworkLandList != null)
        {
            action_homeworkLandList.RemoveAllAction();
        }
        if (action_homeworkList != null)
        {
            action_homeworkList.RemoveAllAction();
        }
        if (action_chapterDetails != null)
        {
            action_chapterDetails.RemoveAllAction();
        }
        if (action_checkCardStatus != null)
        {
            action_checkCardStatus.RemoveAllAction();
        }
    }

    /// <summary> 老师：各难度的章节 </summary>
    public void RequestGetMyHomeWorkLandList(Action<HomeWorkLand[]> callback)
    {
        if (action_homeworkLandList == null)
        {
            action_homeworkLandList = new ActionGetMyHomeWorkLandList();
            action_homeworkLandList.onError = PublicUIManager.instance.OnActionError;
            action_homeworkLandList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_homeworkLandList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_homeworkLandList.onReceive = callback;
        // No parameters are set, because this request takes none.
        action_homeworkLandList.Run();
    }

    /// <summary> 学生：某状态的作业，分页 </summary>
    public void RequestGetMyHomeWorkList(HomeWorkStatus status, int pageIndex, int pageSize, Action<HomeWork[]> callback, Action<string, string> errorCallback)
    {
        if (action_homeworkList == null)
        {
            action_homeworkList = new ActionGetMyHomeWorkList();
            action_homeworkList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_homeworkList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        // The caller's error handler replaces the one from any earlier call, since the action is
        // shared.
        action_homeworkList.onError = errorCallback;
        action_homeworkList.onReceive = callback;
        action_homeworkList.SetParameter(status, pageIndex, pageSize);
        action_homeworkList.Run();
    }

    /// <summary> 老师：章节及其重点关卡 </summary>
    public void RequestGetHomeWorkChapterDetails(int chapterId, Action<Chapter, ChapterKeyDetails[]> callback)
    {
        if (action_chapterDetails == null)
        {
            action_chapterDetails = new ActionGetHomeWorkChapterDetails();
            action_chapterDetails.onError = PublicUIManager.instance.OnActionError;
            action_chapterDetails.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_chapterDetails.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_chapterDetails.onReceive = callback;
        action_chapterDetails.SetParameter(chapterId);
        action_chapterDetails.Run();
    }

    /// <summary> 进入关卡前检查体力和水晶 </summary>
    public void RequestCheckCardStatus(CardBaseInfo card, Action<int, int, int, int> callback, Action<string, string> errorCallback)
    {
        if (action_checkCardStatus == null)
        {
            action_checkCardStatus = new ActionCheckCardStatus();
            action_checkCardStatus.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_checkCardStatus.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            // Bound once to private forwarders rather than to the public fields themselves, so a
            // later change to onLackCrystal or onLackHealth still takes effect after the action
            // exists.
            action_checkCardStatus.onLackCrystal = OnLackCrystal;
            action_checkCardStatus.onLackHelath = OnLackHealth;
        }

        action_checkCardStatus.onError = errorCallback;
        action_checkCardStatus.onReceive = callback;
        // Only the card's id is sent; a null card throws here, after the callbacks are already
        // assigned.
        action_checkCardStatus.SetParameter(card.id);
        action_checkCardStatus.Run();
    }

    private void OnLackCrystal(string title, string msg)
    {
        // When no screen has set the handler, the notice is dropped without error.
        if (onLackCrystal != null)
        {
            onLackCrystal(title, msg);
        }
    }

    private void OnLackHealth(string title, string msg)
    {
        if (onLackHealth != null)
        {
            onLackHealth(title, msg);
        }
    }
}

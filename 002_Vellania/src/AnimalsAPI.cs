/*
 * Wraps seven server request actions for a scene object. Each Request method creates its action on
 * first use and wires that action's handlers to PublicUIManager.instance once. On every call it
 * then stores the caller's callback in onReceive, sets any parameters and calls Run. The action
 * objects are kept in fields and reused, so repeated requests of one kind share a single instance
 * whose onReceive is the most recent callback. OnDestroy calls RemoveAllAction on each action that
 * was created.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Vellania;

public class AnimalsAPI : MonoBehaviour
{
    /// <summary>
    /// Each field stays null until its Request method first runs, and then holds one reused
    /// instance for the life of this component. OnDestroy relies on that null to skip kinds that
    /// were never requested.
    /// </summary>
    private ActionAwardList action_awardList;
    private ActionAnimalNum action_animalNum;
    private ActionAnimalList action_animalList;
    private ActionSaveAnimal action_saveAnimal;
    private ActionSavedAnimalList action_rescuedAnimalList;
    
    private ActionUploadImage action_uploadImage;
    private VellaniaActionCheckOrAddActivityChapterRecord avtion_uploadEventRecord;

    /// <summary>
    /// RemoveAllAction is the teardown for every action created here, and it runs only when this
    /// object is destroyed, not after each request.
    /// </summary>
    private void OnDestroy()
    {
        if (action_awardList != null)
        {
            action_awardList.RemoveAllAction();
        }
        if (action_animalNum != null)
        {
            action_animalNum.RemoveAllAction();
        }
        if (action_saveAnimal != null)
        {
            action_saveAnimal.RemoveAllAction();
        }
        if (action_animalList != null)
        {
            action_animalList.RemoveAllAction();
        }
        if (action_rescuedAnimalList != null)
        {
            action_rescuedAnimalList.RemoveAllAction();
        }
        if (action_uploadImage != null)
        {
            action_uploadImage.RemoveAllAction();
        }
        if (avtion_uploadEventRecord != null)
        {
            avtion_uploadEventRecord.RemoveAllAction();
        }
    }

    public void RequestAwardList(Action<string[]> callback)
    {
        // Handlers are attached only inside this creation branch, so they are set once. Each is
        // bound to the PublicUIManager.instance that existed at creation, and a later replacement
        // of that instance is not seen by an existing action.
        if (action_awardList == null)
        {
            action_awardList = new ActionAwardList();
            action_awardList.onError = PublicUIManager.instance.OnActionError;
            action_awardList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_awardList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        // Assigned on every call because the instance is shared, so a second RequestAwardList
        // before the first reply replaces the callback stored on the action.
        action_awardList.onReceive = callback;
        action_awardList.Run();
    }

    public void RequestAnimalNum(string content, Action<int,int> callback)
    {
        if (action_animalNum == null)
        {
            action_animalNum = new ActionAnimalNum();
            action_animalNum.onError = PublicUIManager.instance.OnActionError;
            action_animalNum.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_animalNum.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_animalNum.onReceive = callback;
        // SetParameter comes before Run so the run uses this call's content rather than the
        // previous request's.
        action_animalNum.SetParameter(content);
        action_animalNum.Run();
    }

    public void RequestAnimalList(Action<Model.AnimalInfo[]> callback)
    {
        if (action_animalList == null)
        {
            action_animalList = new ActionAnimalList();
            action_animalList.onError = PublicUIManager.instance.OnActionError;
            action_animalList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_animalList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_animalList.onReceive = callback;
        action_animalList.Run();
    }

    public void RequestSaveAnimal(int aid, string content, Action<string> callback)
    {
        if (action_saveAnimal == null)
        {
            action_saveAnimal = new ActionSaveAnimal();
            action_saveAnimal.onError = PublicUIManager.instance.OnActionError;
            action_saveAnimal.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_saveAnimal.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_saveAnimal.onReceive = callback;
        // Both the id and the content are reset on each call, for the same reason.
        action_saveAnimal.SetParameter(aid, content);
        action_saveAnimal.Run();
    }

    public void RequestSavedAnimalList(Action<Model.AnimalInfo[]> callback)
    {
        if (action_rescuedAnimalList == null)
        {
            action_rescuedAnimalList = new ActionSavedAnimalList();
            action_rescuedAnimalList.onError = PublicUIManager.instance.OnActionError;
            action_rescuedAnimalList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_rescuedAnimalList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_rescuedAnimalList.onReceive = callback;
        action_rescuedAnimalList.Run();
    }

    /// <summary>
    /// 上传图片目前type为 8：栏目分享邀请好友 10：我的成长记录：写成长日记 上传图片
    /// </summary>
    public void RequestUploadImage(byte[] imageData, int targetId, int type, Action<int> callback)
    {
        if (action_uploadImage == null)
        {
            action_uploadImage = new ActionUploadImage();
            action_uploadImage.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_uploadImage.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_uploadImage.onError = PublicUIManager.instance.OnActionError;
        }

        action_uploadImage.onReceive = callback;
        action_uploadImage.SetParameter(imageData, targetId, type);
        action_uploadImage.Run();
    }

    /// <summary> 进入章节的学习上报  章节 </summary>
    public void RequestUploadEventRecord(int chapterNumber, UnityAction callback)
    {
        // Only onError is wired for this action; unlike the other requests, onNotLogin and
        // onForceUpgrade are left unset here.
        if (avtion_uploadEventRecord == null)
        {
            avtion_uploadEventRecord = new VellaniaActionCheckOrAddActivityChapterRecord();
            avtion_uploadEventRecord.onError = PublicUIManager.instance.OnActionError;
        }

        // The callback is a parameterless UnityAction, so it receives no data from the action.
        avtion_uploadEventRecord.onReceive = callback;
        avtion_uploadEventRecord.SetParameter(chapterNumber);
        avtion_uploadEventRecord.Run();
    }

    
}

/*
 * Unity component that sends friend requests: recommendations, search by name and adding a friend.
 * Each request type has one action object, built on its first use with the not-login and
 * force-upgrade handlers from PublicUIManager and reused for later calls. On each call the result
 * callback is set anew before the parameters are set and Run is called. When the component is
 * destroyed, every action it created has RemoveAllAction called.
 */
using System;
using UnityEngine;

public class FriendAPI : MonoBehaviour
{
    private ActionRecommendFriend action_recommendFriend;
    private ActionSearchFriend action_searchFriend;
    private ActionAddFriend action_addFriend;

    private void OnDestroy()
    {
        // Null checks are needed because an action exists only after its request has been made
        // once.
        if (action_recommendFriend != null)
        {
            action_recommendFriend.RemoveAllAction();
        }
        if (action_searchFriend != null)
        {
            action_searchFriend.RemoveAllAction();
        }
        if (action_addFriend != null)
        {
            action_addFriend.RemoveAllAction();
        }
    }

    /// <summary>
    /// 推荐好友; errors go to the caller's handler (it finishes its pull-to-refresh)
    /// </summary>
    public void RequestRecommendFriend(int page, int size, Action<Model.User[], Model.GameUser[]> callback, Action<string, string> errorCallback)
    {
        if (action_recommendFriend == null)
        {
            action_recommendFriend = new ActionRecommendFriend();
            action_recommendFriend.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_recommendFriend.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        // Unlike search and add, errors are not routed to PublicUIManager; the handler given here
        // replaces the previous caller's on every call.
        action_recommendFriend.onError = errorCallback;
        action_recommendFriend.onReceive = callback;
        action_recommendFriend.SetParameter(page, size);
        action_recommendFriend.Run();
    }

    public void RequestSeachFriend(string name, Action<Model.User[], Model.GameUser[]> callback)
    {
        if (action_searchFriend == null)
        {
            // Search and add bind PublicUIManager's error handler once, at creation, so only the
            // result callback changes between calls.
            action_searchFriend = new ActionSearchFriend();
            action_searchFriend.onError = PublicUIManager.instance.OnActionError;
            action_searchFriend.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_searchFriend.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_searchFriend.onReceive = callback;
        action_searchFriend.SetParameter(name);
        action_searchFriend.Run();
    }

    /// <summary>
    /// 添加好友 type 0：检索，1：程序推荐
    /// </summary>
    public void RequestAddFriend(string targetId, string note, int type, Action callback)
    {
        if (action_addFriend == null)
        {
            action_addFriend = new ActionAddFriend();
            action_addFriend.onError = PublicUIManager.instance.OnActionError;
            action_addFriend.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_addFriend.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_addFriend.onReceive = callback;
        action_addFriend.SetParameter(targetId, note, type);
        action_addFriend.Run();
    }
}

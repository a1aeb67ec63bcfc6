/*
 * Keeps the game's shared state in static fields: the chosen island, chapter and PK info, a
 * chapter list per island, the card list and loaded card, monsters, homework lists, and play and
 * rest timing values. The list properties create their backing list on first read, so callers
 * never get null from them and fill them in place. The completion checks scan the per-island
 * chapter lists. The pass-monster lookup combines the current island, the current chapter and the
 * card after the loaded one. Clear calls GameDB.RemoveAllData and empties most collections, but
 * leaves selections, monsters and timing values as they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Vellania;
using Model;

using UnityEngine;

public class GameData 
{
	// 爱魔数 系列 
	public static string auditVersion = "1.0.0";
	/// <summary>
	/// True only when the app's version string equals auditVersion exactly, so assigning
	/// auditVersion at runtime changes the result.
	/// </summary>
	public static bool isAuditVersion
	{
		get { return Application.version.Equals(auditVersion); }
	}

	/// <summary>
	/// Both actions start at None, and nothing in this class assigns them afterwards.
	/// </summary>
	public static VellaniaAction vellaniaAction = VellaniaAction.None;
	public static VellaniaAction preVellaniaAction = VellaniaAction.None;

	#region 未读数
	private static UnreadCount _unreadCount;
	public static UnreadCount unreadCount
	{
		// Created on first read; setting null through the setter just makes the next read build a
		// fresh UnreadCount.
		get { return _unreadCount ?? (_unreadCount = new UnreadCount()); }
		set { _unreadCount = value; }
	}
	#endregion

	#region 我的岛屿
	/// <summary>
	/// 当前选择的岛屿
	/// </summary>
	public static IslandType currentIsland;
	/// <summary>
	/// 当前选择的章节
	/// </summary>
	public static Chapter currentChapter;

	public static PKInfo currentPKInfo;

	/// <summary>
	/// 学习岛屿
	/// </summary>
	private static List<Chapter> _chapterLearnList;
	/// <summary>
	/// There is no setter, so callers can change the list's contents but can't replace the list,
	/// and Clear empties that same instance.
	/// </summary>
	public static List<Chapter> chapterLearnList
	{
		get { return _chapterLearnList ?? (_chapterLearnList = new List<Chapter>()); }
	}
	/// <summary>
	/// 冰岛屿
	/// </summary>
	private static List<Chapter> _chapterIceList;
	public static List<Chapter> chapterIceList
	{
		get { return _chapterIceList ?? (_chapterIceList = new List<Chapter>()); }		
	}
	/// <summary>
	/// 木岛屿
	/// </summary>
	private static List<Chapter> _chapterWoodList;
	public static List<Chapter> chapterWoodList
	{
		get { return _chapterWoodList ?? (_chapterWoodList = new List<Chapter>()); }
	}
	/// <summary>
	/// 火岛屿
	/// </summary>
	private static List<Chapter> _chapterFireList;
	public static List<Chapter> chapterFireList
	{
		get { return _chapterFireList ?? (_chapterFireList = new List<Chapter>()); }
	}
	#endregion

	#region 怪物卡牌相关
	/// <summary>
	/// 当前章节的卡牌
	/// </summary>
	public static List<CardBaseInfo> cardList;

	public static CardDetail loadedCard;

	/// <summary>
	/// 怪物
	/// </summary>
	private static List<Monster> _monsterList;
	public static List<Monster> monsterList
	{
		get { return _monsterList ?? (_monsterList = new List<Monster>()); }
	}
	#endregion

	#region 课后作业
	public static HomeWorkStatus currentHomeWorkStatus = HomeWorkStatus.wait;

	/// <summary>
	/// 当前选中要查看的作业（点击课后作业按钮赋值）
	/// </summary>
	public static HomeWork currentHomeWork;

	/// <summary>
	/// 待完成作业
	/// </summary>
	public static List<HomeWork> waitHomeworkList = new List<HomeWork>();
	/// <summary>
	/// 订正作业
	/// </summary>
	public static List<HomeWork> errorHomeworkList = new List<HomeWork>();
	/// <summary>
	/// 已完成作业
	/// </summary>
	public static List<HomeWork> finishHomeworkList = new List<HomeWork>();
	#endregion


	#region 假按钮，发给活动使用的，闯关结束后关闭
	public static ChapterEvent eventChapter;
	#endregion

	#region 公共变量
	public const string EmptyString = "ㄘempty";

	/// <summary>
	/// Uses 24-hour HH, so an afternoon hour prints as 15 rather than 3.
	/// </summary>
	public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
	
	/// <summary>
	/// Format placeholders: {0} is the elapsed seconds and {1} what the player has mastered.
	/// </summary>
	public const string ShareMsg = "闯关成功! 用时:{0}秒, 你已完美掌握:{1}";
	public const string SharePKMsg = "我在爱魔数内发起了pk，快来爱魔数挑战好友吧！";

	/// <summary>
	/// 忽略的版本号
	/// </summary>
	public static string ignoreVersion = string.Empty;	
	
	#endregion

	#region 清理数据方法
	public static void Clear()
	{
		// The chapter list properties below create empty lists if they were never read. cardList
		// is the only collection here that can be null, hence its guard.
		GameDB.RemoveAllData();

		chapterLearnList.Clear();
		chapterIceList.Clear();
		chapterWoodList.Clear();
		chapterFireList.Clear();

		waitHomeworkList.Clear();		
		errorHomeworkList.Clear();
		finishHomeworkList.Clear();

		ignoreVersion = String.Empty;

		if(cardList != null)
			cardList.Clear();
	}	
	#endregion

	/// <summary>
	/// 岛屿是否完成
	/// </summary>
	public static bool IslandFinished(Chapter[] list, bool isHistoryFinished)
	{
		// With an empty array the loop never runs and the result is true, unlike the List overload
		// below, which returns false.
		for( int i = 0; i < list.Length; i++)
		{
			// The flag picks the test: the stored isHistoryFinished field or the IsFinished()
			// call. The first chapter that fails it ends the scan with false.
			if(isHistoryFinished == true)
			{
				if(!list[i].isHistoryFinished)
					return false;
			}
			else
			{
				if(!list[i].IsFinished())
					return false;
			}
		}
		return true;
	}

	public static bool IslandFinished(List<Chapter> list, bool isHistoryFinished)
	{
		// A missing or empty list counts as unfinished, so an island whose chapters haven't been
		// loaded never reports complete.
		if(list == null || list.Count == 0)
			return false;
		for( int i = 0; i < list.Count; i++)
		{
			if(isHistoryFinished == true)
			{
				if(!list[i].isHistoryFinished)
					return false;
			}
			else
			{
				if(!list[i].IsFinished())
					return false;
			}
		}
		return true;
	}

	public static bool IslandFinished(IslandType type)
	{
		// Each island delegates with isHistoryFinished left false, so it uses IsFinished().
		// Unknown types give false.
		switch (type) {
			case IslandType.Fire: return IsFireFinished();
			case IslandType.Ice: return IsIceFinished();
			case IslandType.Wood:return IsWoodFinished();
			case IslandType.Learn:return IsLearnFinished();
			default:return false;
		}
	}

	public static bool IsLearnEnd()
	{
		// Once isLearn is true it is returned without rescanning. Example: three learn chapters
		// with finished-card counts 2, 0 and 1 give count 2, so isLearn stays false.
		if(unreadCount != null && unreadCount.isLearn == true)
			return true;
		int count = 0;
		for(int i=0; i<chapterLearnList.Count; i++)
		{
			if(chapterLearnList[i].userFinishCardCount > 0)
				count++;
		}
		// True only when every learn chapter has at least one finished card; an empty chapter list
		// (not loaded yet) gives false, which is not cached.
		unreadCount.isLearn = chapterLearnList.Count > 0 && count == chapterLearnList.Count;
		return unreadCount.isLearn;
	}

	public static bool IsLearnFinished(bool isHistoryFinished = false)
	{
		return IslandFinished(chapterLearnList, isHistoryFinished);
	}

	public static bool IsIceFinished(bool isHistoryFinished = false)
	{
		return IslandFinished(chapterIceList, isHistoryFinished);
	}

	public static bool IsWoodFinished(bool isHistoryFinished = false)
	{
		return IslandFinished(chapterWoodList, isHistoryFinished);
	}

	public static bool IsFireFinished(bool isHistoryFinished = false)
	{
		return IslandFinished(chapterFireList, isHistoryFinished);
	}

	/// <summary>
	/// 获取下一个卡片
	/// </summary>
	/// <returns>The next card.</returns>
	public static CardBaseInfo GetNextCard()
	{
		if(cardList == null)
		{
			return null;
		}
		// Matches cards numbered exactly one above the loaded card. For example, a loaded number
		// of 4 selects number 5. If several cards share that number, the first in list order wins;
		// if none does, the result is null.
		CardBaseInfo[] nextNumber = cardList.Where( x=> x.number - loadedCard.baseInfo.number == 1).ToArray();
		if(nextNumber.Length > 0)
		{
			return nextNumber[0];
		}
		return null;
	}

	/// <summary>
	/// 当前怪物
	/// </summary>
	public static Monster GetMonster(int id)
	{
		Monster monster = null;
		// Linear search; the first monster with a matching id is taken.
		for(int i=0; i<monsterList.Count; i++)
		{
			if(monsterList[i].id == id)
			{
				monster = monsterList[i];
				break;
			}
		}
		// An unknown id yields a new default Monster instead of null, so callers need no null
		// check.
		if(monster == null)
		{
			monster = new Monster();			
		}
		return monster;
	}

	/// <summary>
	/// 过关怪物
	/// </summary>
	public static Monster GetMonster()
	{
		// This default Monster is what the elemental islands return, with only its level set,
		// while a next card exists.
		Monster monster = new Monster();
		CardBaseInfo nextCard = GetNextCard();
		switch (currentIsland)
		{
			case IslandType.Ice:
			case IslandType.Wood:
			case IslandType.Fire:
				// On the elemental islands the chapter's own monster appears only after the last
				// card (no next card); before that a plain Adult monster with default fields is
				// returned.
				if(nextCard == null)
					monster = GetMonster(currentChapter.monsterId);
				else 
					monster.level = MonsterLevel.Adult;
				return monster;
			// Learn and any other island always get an Adult TerrestrialMonster and ignore the card
			// list.
			default:
				monster.type = MonsterType.TerrestrialMonster;
				monster.level = MonsterLevel.Adult;
				return monster;
		}
	}

	public static long GetDirectoryLength(string dirPath)    
	{    
		// A missing directory counts as 0 bytes.
		if(!System.IO.Directory.Exists(dirPath))
		{
			return 0;
		}
        long len = 0;
        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(dirPath);
        // Adds the sizes of files directly in this folder, then recurses into each subfolder, so
        // nested files at any depth are included.
        foreach (System.IO.FileInfo fi in di.GetFiles())    
		{    
			len += fi.Length;    
		}
        System.IO.DirectoryInfo[] dis = di.GetDirectories();
        if(dis.Length>0)  
		{
			for(int i=0; i<dis.Length; i++)
			{
				len += GetDirectoryLength(dis[i].FullName);    
			}
		}   
        return len;    
	}   

	public static bool isJpushLogin = false;
	public static string jpushRegistrationID = String.Empty;

	//版本需求第二期开始
	//检测是否处于休息时间
	public static bool isRestTime = false;
	public static float currentRestTime = 0;
	/// <summary>
	/// 1800 秒为标准休息时间
	/// </summary>
	public const int restTime = 30 * 60;
	public static float currentPlayTime = 0;
	/// <summary>
	/// Defaults in seconds: minimum 300, maximum 7200, standard 3600, so the standard value lies
	/// between the bounds.
	/// </summary>
	public static int defMinHealthGameTime = 5 * 60;
	public static int defMaxHealthGameTime = 120 * 60;
	public static int defHealthGameTime = 60 * 60;

	//版本需求第二期结束
	//商店需求开始
	public static GoodsType storeType;
}

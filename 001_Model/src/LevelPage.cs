namespace Model
{
    /// <summary>
    /// 场景要打开的页面 (LevelManager.page, Intent.page; not stored)
    /// </summary>
    public enum LevelPage
    {
        None = 0,               // 默认页面
        CardList,               // 岛屿：重新打开书本的卡片列表
        ChapterReport,          // 岛屿：书本报告
        Homework,               // 作业：从作业卡片返回
        NewYear,                // 动物：待解救/已解救动物和任务提示
        Ranking,                // 好友：排行榜
        NewYearEvent,           // 好友：邀请
        Phone,                  // 注册：手机验证
        SelectUser,             // 注册：选择账号
        Credential,             // 注册：实名认证
        BindAccount,            // 个人信息：账号绑定
        Edit,                   // 个人信息：编辑
        PKDetail,               // PK：详情
        PKResult,               // PK：结果
        MyLaunch,               // PK：我发起的
        MyReceive,              // PK：我收到的
        RecruitLearning,        // 外部链接：待解救动物
        RecruitFriend,          // 外部链接：找好友
        DetailsPage,            // 外部链接：商店
        SaveAnimal,             // 胜利后解救动物
        HomeActivity,           // 推送：首页
        RankingsActivity,       // 推送：排行
        AchievementActivity,    // 推送：成就
        NewMessageListActivity, // 推送：消息列表
        WaitHomeworkActivity    // 推送：待完成作业
    }
}

namespace CaldaNex
{
    /// <summary>
    /// The views of the game. A view's scene bears the name of its value, and only scenes named
    /// after a value are treated as views; None and Previous name no scene.
    /// </summary>
    public enum States
    {
        None,
        Previous,
        Loading,
        Popup,
        Authentication,
        UpdateClient,
        Login,
        AccountLoadData,
        Lounge,
        Arena,
        Battle,
        BattleLoadingData,
        Outcome,
        Dailies,
        GeneralTasks,
        Challenges,
        Equipment,
        Formation,
        Hangar,
        TroopManagement,
        Character,
        Salary,
        Source,
        Shop,
        News,
        Top25,
        Warp,
        Contracts,
        DebugBattle,
        TestBattle,
        TestGamesparks,
        Collection,
        Registration,
        Settings,
        UpdatePackages,
        QuestLines
    }
}

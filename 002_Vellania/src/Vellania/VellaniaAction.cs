namespace Vellania
{
    /// <summary>
    /// What the partner app asks for (its "vellania_action" number): a reply to an authorize or a
    /// share, or a launch of the game on one of its pages.
    /// </summary>
    public enum VellaniaAction
    {
        None = 0,
        Authorize = 1,
        Share = 2,
        NewYearCard = 3,
        AudoLogin = 4,
        WaitSaveAnimal = 5,
        FindFriend = 6,
        PK = 7,
        Store = 8
    }
}

namespace Vellania
{
    /// <summary>
    /// What the partner app asked the game to do (the int "vellania_action" its bridge sends back).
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

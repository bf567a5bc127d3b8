namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Look-group buttons of a Loupedeck console; any other value it sends is a group's position
    /// in the list, so these lie beyond every position.
    /// </summary>
    public enum LoupedeckParameter
    {
        WildAurora = 1000,
        Favorites = 1001
    }
}

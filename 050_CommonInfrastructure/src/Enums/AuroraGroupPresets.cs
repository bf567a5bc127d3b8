namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Values start at 5, so the default value 0 matches no named member.
    /// </summary>
    public enum AuroraGroupPresets
    {
        
        Architecture = 5,

        Artistic = 6,
        
        Dramatic = 7,

        Essentials = 8,

        Landscape = 9,

        SergeRamelli = 10,

        TreyRatcliff = 11,

        RandyVanDuinen = 12,

    }
}

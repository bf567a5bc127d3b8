namespace Common.Core.Enums
{
    /// <summary>
    /// How many presets of a file or pack could be added.
    /// </summary>
    public enum AddPresetsResultEnum
    {
        None,
        AllOfPresetsAdded,
        SomeOfPresetsAdded,
        NoneOfPresetsAdded
    }
}

namespace Common.Core.Enums
{
    /// <summary>
    /// The fixed preset groups that code asks for by number: all shipped presets and the user's own.
    /// </summary>
    public enum GroupsPresetEnum
    {
        StandartGroup = 1,
        UserGroup = 2
    }
}

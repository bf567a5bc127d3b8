namespace Common.Core.Enums
{
    public enum EffectsGroupType
    {
    }
}

namespace Common.Core.Enums
{
    public enum AddPresetsResultEnum
    {
    }
}

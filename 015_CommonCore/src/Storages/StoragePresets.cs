namespace Common.Core.Storages
{
    public class StoragePresets
    {
    }
}

namespace Common.Core.Helpers.OperationsHelper
{
    public interface IFileSystemCommands
    {
    }
}

/*
 * Declares sharing a set of file paths by email.
 */
namespace Common.Core.Interfaces
{
    public interface IMailSender
    {
        void ShareFilesEmail(string[] pathes);
    }
}

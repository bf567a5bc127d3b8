namespace Sydalin.DAM.MainContent.Models;

using Common.Infrastructure.Logics;
using static Common.Infrastructure.Events.ShareEvents;

/// <summary>
/// Represents the DAM menu model: the mail and SmugMug entries of the share menu, handed on to
/// the share actions (ActionUserModel).
/// </summary>
public class MenuModel
{
    /// <summary>
    /// Shares the image open in the editor by e-mail.
    /// </summary>
    public void ShareByEmail()
    {
        EventContainer.EventInstance.EventAggregator.GetEvent<ShareByEmail>().Publish(true);
    }

    /// <summary>
    /// Uploads the selected image to SmugMug.
    /// </summary>
    public void ShareToSmugMug()
    {
        EventContainer.EventInstance.EventAggregator.GetEvent<ShareToSmugMug>().Publish(true);
    }
}

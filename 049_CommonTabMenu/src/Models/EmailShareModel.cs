using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Models;
using Common.Core.Models.Export;
using Common.Files.Export;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.Settings;

namespace Common.TabMenu.Models
{
    /// <summary>
    /// Shares the open image by e-mail: a JPEG of it, made with the last export settings, is
    /// attached to a new message of the user's mail program.
    /// </summary>
    public class EmailShareModel
    {
        private readonly IMailSender _mailSender = new MailSender();

        /// <summary>
        /// False when the image could not be attached; the user has been told why.
        /// </summary>
        public async Task<bool> ShareImage(IImageDocument document)
        {
            try
            {
                var parameters = ExportParameters.GetDefaultParameters(CommonSettings.Instance.ExportParameters,
                    document.ImageStorage.ImageInfo.CurrentImageSize);
                parameters.FileFormat = FileFormats.JPEG;
                parameters.ExportFilePath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(document.Name) + ".jpg");
                parameters.FlipRotateInfo = document.FlipRotateImageManager?.FlipRotateInfo;

                await new ImageExporter().Export(parameters, CancellationToken.None, (ICommonLayersManager)document.LayersManager,
                    document.ExportManager, document);
                _mailSender.ShareFilesEmail(new[] { parameters.ExportFilePath });
                return true;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                MessageBox.Show(TranslatorExtension.Translate("The image could not be attached to an e-mail."), TranslatorExtension.Translate("Share by E-mail"));
                return false;
            }
        }
    }
}

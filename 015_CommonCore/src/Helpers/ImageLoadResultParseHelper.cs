/*
 * Turns image reader results into user-facing outcomes: an error code into a translated message,
 * and an image into a yes or no on whether it may be loaded.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using MiplWrapper;

namespace Common.Core.Helpers
{
    public static class ImageLoadResultParseHelper
    {
        /// <summary>
        /// Three codes have their own text, only the unsupported-format text inserts fileName, and
        /// every other code gets the generic message.
        /// </summary>
        public static string ParseError(MiplReaderErrorCode code, string fileName)
        {
            if (code == MiplReaderErrorCode.IR_NOT_SUPPORTED_IMAGE_SIZE)
            {
                return TranslatorExtension.Translate("Incorrect image size.\nThe minimum image size is 50x50 pixels.");
            }
            if (code == MiplReaderErrorCode.IR_NOT_SUPPORTED_FORMAT)
            {
                return string.Format(TranslatorExtension.Translate("The file {0} could not be opened.\nIt may be damaged or use a file format that application doesn't recognize."), fileName);
            }
            if (code == MiplReaderErrorCode.IR_FILE_NOT_EXIST)
            {
                return TranslatorExtension.Translate("Incorrect image. File not found.");
            }
            return TranslatorExtension.Translate("Incorrect image.");
        }

        /// <summary>
        /// Null images are refused and non-RAW images are always allowed; a RAW image needs both
        /// the IsSydalin flag and the LoadRAWImages permission.
        /// </summary>
        public static bool GetCheckedToRawImage(IMiplImage image)
        {
            if (image == null)
                return false;

            if (!image.GetIsRaw())
                return true;

            return ApplicationHelper.Instance.IsSydalin && ApplicationHelper.Instance.IsEnabled(PermissionEnum.LoadRAWImages);
        }
    }
}

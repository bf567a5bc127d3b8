/*
 * Decides before each export whether a target file path may be written, and to which path. It
 * creates missing folders and asks the user through an overwrite dialog when the file already
 * exists. The dialog's answer is kept in _lastDialogResult and reused by later calls on the same
 * instance, so an answer of the always kind settles every following conflict in a batch. The
 * private predicates turn that stored answer into an overwrite, keep-both or skip result.
 */
using System;
using System.IO;
using Common.Core.Containers;
using Common.Core.Helpers;
using Common.OverwriteDialog;
using Common.OverwriteDialog.Enums;

namespace Common.ExportDialog.Helpers
{
    public class ExportPathValidator
    {
        private readonly FileOverwriteDialog _dialogHelper;
        /// <summary>
        /// Starts as the constructor's default and is replaced only by the answer of a dialog that
        /// was shown.
        /// </summary>
        private FileOverwriteEnum _lastDialogResult;

        public ExportPathValidator(FileOverwriteEnum defaultDialogResult)
        {
            Uri icon = Common.Core.Containers.AppStorages.AppSettings.AppIconUri;

            _dialogHelper = new FileOverwriteDialog(icon);
            _lastDialogResult = defaultDialogResult;
        }

        /// <summary>
        /// Returns false to skip the file. A missing directory is created; an empty path or a bare
        /// file name has no directory and is skipped.
        /// </summary>
        public bool ValidateExportPath(string exportFilePath, out string validatedExportFilePath)
        {
            validatedExportFilePath = exportFilePath;

            string directory = string.IsNullOrEmpty(exportFilePath) ? null : Path.GetDirectoryName(exportFilePath);

            if (string.IsNullOrEmpty(directory))
            {
                return false;
            }

            // A newly created folder cannot hold the file yet, so the path is accepted without any
            // overwrite check.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
                return true;
            }

            if (!File.Exists(exportFilePath))
            {
                return true;
            }

            // An "always" choice was made before, so the dialog is not shown again.
            var isSkipDialog = _lastDialogResult >= FileOverwriteEnum.AlwaysOverwrite;

            if (isSkipDialog)
            {
                validatedExportFilePath = GetValidatedExportFilePath(exportFilePath);

                return validatedExportFilePath != null;
            }

            string fileName = Path.GetFileName(exportFilePath);

            // The answer is stored before GetValidatedExportFilePath reads it, so this dialog's
            // choice decides this file and is remembered for the next one.
            _lastDialogResult = _dialogHelper.ShowDialog(fileName);
            validatedExportFilePath = GetValidatedExportFilePath(exportFilePath);

            return validatedExportFilePath != null;
        }

        /// <summary>
        /// Keep-both yields the next free path from FileOperationsHelper and overwrite yields the
        /// same path. Any other stored answer yields null, including a value that neither predicate
        /// matches, and ValidateExportPath reports null as a skip.
        /// </summary>
        private string GetValidatedExportFilePath(string exportFilePath)
        {
            string validatedPath = null;

            if (IsKeepBoth())
            {
                validatedPath = GetNextFilePath(exportFilePath);
            }
            else if (IsOverwrite())
            {
                validatedPath = exportFilePath;
            }
            else // IsSkip()
            {
                validatedPath = null;
            }

            return validatedPath;
        }

        private bool IsSkip()
        {
            return _lastDialogResult == FileOverwriteEnum.SkipAll ||
                   _lastDialogResult == FileOverwriteEnum.Skip;
        }

        private bool IsOverwrite()
        {
            return _lastDialogResult == FileOverwriteEnum.AlwaysOverwrite ||
                   _lastDialogResult == FileOverwriteEnum.Overwrite;
        }

        private bool IsKeepBoth()
        {
            return _lastDialogResult == FileOverwriteEnum.KeepBothAlways ||
                   _lastDialogResult == FileOverwriteEnum.KeepBoth;
        }

        private string GetNextFilePath(string exportFilePath)
        {
            return FileOperationsHelper.NextAvailableFilePath(exportFilePath);
        }
    }
}

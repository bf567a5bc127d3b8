/*
 * Creates preconfigured Windows Forms file dialogs for loading and saving. Every open dialog
 * starts with an empty initial directory and file name, requires the chosen file to exist and adds
 * a default extension. The open dialogs differ only in their filter string and in whether several
 * files may be picked. Filters come either straight from the caller or from ImageFileTypes, which
 * derives them from the supported image extensions.
 */
using Common.Files.Constants;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Common.Files.Helpers
{
	public static class FileDialogHelper
	{
		public static OpenFileDialog CreateLoadDialog(string extensionFilter)
		{
			return new OpenFileDialog
			{
				AddExtension = true,
				Filter = extensionFilter,
				InitialDirectory = string.Empty,
				FileName = string.Empty,
				CheckFileExists = true,
				Multiselect = false
			};
		}

		/// <summary>
		/// The filter lists the supported image types; passing true for isTexture leaves the RAW
		/// group out.
		/// </summary>
		public static OpenFileDialog CreateOpenFileDialog(bool isTexture = false)
        {
            return new OpenFileDialog
            {
                AddExtension = true,
                Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog(isTexture),
                InitialDirectory = string.Empty,
                FileName = string.Empty,
                CheckFileExists = true,
                Multiselect = false
            };
        }

        /// <summary>
        /// The document extensions become one extra filter entry after the image types and are also
        /// folded into the combined first entry; with no extensions the result is the plain image
        /// filter.
        /// </summary>
        public static OpenFileDialog CreateOpenFileDialogWithAdditionalExtensions(params string[] documentExtensions)
        {
            return new OpenFileDialog
            {
                AddExtension = true,
                Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog(false, true, documentExtensions),
                InitialDirectory = string.Empty,
                FileName = string.Empty,
                CheckFileExists = true,
                Multiselect = false
            };
        }

        /// <summary>
        /// The first filter entry matches all four extensions together and is followed by one entry
        /// per extension, so the dialog opens with all of them visible.
        /// </summary>
        public static OpenFileDialog CreateLutFileDialog()
        {
	        return new OpenFileDialog
	        {
		        AddExtension = true,
                Filter = "All |*.cube;*.look;*.3dl;*.csp|cube |*.cube|look|*.look|3dl|*.3dl|csp|*.csp",
                InitialDirectory = string.Empty,
		        FileName = string.Empty,
		        CheckFileExists = true,
		        Multiselect = false
	        };
        }

		public static OpenFileDialog CreateGroupPresetOpenFileDialog(string packExtension)
		{
			// A string argument binds to the single-extension overload rather than the bool one,
			// so the filter shows only the pack extension.
			return CreateOpenFileDialog(packExtension);
		}

		public static OpenFileDialog CreateOpenFileDialog(string fileExtension)
		{
			return new OpenFileDialog
			{
				AddExtension = true,
				Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog(fileExtension),
				InitialDirectory = string.Empty,
				FileName = string.Empty,
				CheckFileExists = true,
				Multiselect = false
			};
		}

		public static OpenFileDialog CreateMultiOpenFileDialog()
        {
            return new OpenFileDialog
            {
                AddExtension = true,
                Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog(false),
                InitialDirectory = string.Empty,
                FileName = string.Empty,
                CheckFileExists = true,
                Multiselect = true
            };
        }

		public static OpenFileDialog CreateMultiOpenFileDialog(string extensionFilter)
        {
            return new OpenFileDialog
            {
                AddExtension = true,
                Filter = extensionFilter,
                InitialDirectory = string.Empty,
                FileName = string.Empty,
                CheckFileExists = true,
                Multiselect = true
            };
        }

        /// <summary>
        /// Puts "*" before the first extension and joins the rest with ";*": ("Images", [".png",
        /// ".jpg"]) gives "Images|*.png;*.jpg". Extensions must include their dot, and an empty
        /// list yields "Images|*".
        /// </summary>
        public static string GetMultiExtensionsFilter(string filterName, IEnumerable<string> extensions)
        {
            return $"{filterName}|*{string.Join(";*", extensions)}";
        }

        /// <summary>
        /// Unlike the open dialogs, this one sets only the filter, the directory and the file name;
        /// every other SaveFileDialog option keeps its default.
        /// </summary>
        public static SaveFileDialog CreateSaveFileDialog(string filter, string initialFileName = "", string initialDirectory = "")
        {
	        return new SaveFileDialog
	        {
		        Filter = filter,
		        InitialDirectory = initialDirectory,
		        FileName = initialFileName
	        };
        }
	}
}

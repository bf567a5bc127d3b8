/*
 * Returns a WinForms SaveFileDialog that has not been shown, which the caller must show and
 * dispose. AddExtension appends the filter's extension when the user types none.
 */
using System.Windows.Forms;

namespace Common.Infrastructure.Common
{
    public static class SaveFileDialogHelper
    {
        /// <summary>
        /// Создает диалоговое окно сохранения файла.
        /// </summary>
        /// <param name="extensionFilter">Расширение сохраняемого файла.</param>
        public static SaveFileDialog CreateSaveDialog(string extensionFilter)
        {
            return new SaveFileDialog()
            {
                AddExtension = true,
                Filter = extensionFilter,
                InitialDirectory = string.Empty,
                FileName = string.Empty
            };
        }
    }
}

/*
 * Remembers the selected folder and image across sessions in an XML file whose path the paths
 * provider gives. The file is read once in the constructor, and each setter rewrites the whole
 * file.
 */
using System.IO;
using System.Xml.Linq;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Settings
{
    /// <summary>
    /// Kept in the paths provider's StateSettings.xml, read when first made and written on every
    /// change.
    /// </summary>
    public class DAMStateSettings : IDAMStateSettings
    {
        private readonly string _filePath;
        private string _selectedFolderPath;
        private string _selectedImagePath;

        public DAMStateSettings(IDAMPathsProvider pathsProvider)
        {
            _filePath = pathsProvider.GetStateSettingsFilePath();
            // With no file, both paths stay null.
            if (File.Exists(_filePath))
            {
                XElement settings = XElement.Load(_filePath);
                // A missing element reads as null.
                _selectedFolderPath = (string)settings.Element(nameof(SelectedFolderPath));
                _selectedImagePath = (string)settings.Element(nameof(SelectedImagePath));
            }
        }

        public string SelectedFolderPath
        {
            get => _selectedFolderPath;
            set
            {
                _selectedFolderPath = value;
                Save();
            }
        }

        public string SelectedImagePath
        {
            get => _selectedImagePath;
            set
            {
                _selectedImagePath = value;
                Save();
            }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            // A null path is written as an empty element, which the constructor reads back as an
            // empty string.
            new XElement("StateSettings",
                new XElement(nameof(SelectedFolderPath), _selectedFolderPath),
                new XElement(nameof(SelectedImagePath), _selectedImagePath)).Save(_filePath);
        }
    }
}

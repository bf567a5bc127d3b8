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

        public DAMStateSettings(IDAMPathsProvider pathsProvider)
        {
            _filePath = pathsProvider.GetStateSettingsFilePath();
            if (File.Exists(_filePath))
            {
                _selectedFolderPath = (string)XElement.Load(_filePath).Element(nameof(SelectedFolderPath));
            }
        }

        public string SelectedFolderPath
        {
            get => _selectedFolderPath;
            set
            {
                _selectedFolderPath = value;
                Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                new XElement("StateSettings", new XElement(nameof(SelectedFolderPath), _selectedFolderPath)).Save(_filePath);
            }
        }
    }
}

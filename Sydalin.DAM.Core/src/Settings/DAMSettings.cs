/*
 * Holds the catalog side's lasting settings in fields and rewrites the whole XML file in the state
 * settings directory after each change. Load fills the fields from that file. Because every setter
 * saves all fields, Load must run before any setter; otherwise the file is overwritten with the
 * defaults. IsHistogramVisible has no setter and changes only through the visibility event, which
 * also saves.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Settings
{
    /// <summary>
    /// Kept in DAMSettings.xml beside the state settings and written on every change.
    /// </summary>
    public class DAMSettings : IDAMSettings
    {
        private const string SettingsFileName = "DAMSettings.xml";

        private readonly IDAMPathsProvider _pathsProvider;

        private string _lastCatalogPath;
        /// <summary>
        /// These defaults stay when there is no file or the value's element is missing.
        /// </summary>
        private bool _isFirstLaunch = true;
        private bool _isHistogramVisible = true;
        private PreferredItemHeightEnum _selectedGalleryItemHeight = PreferredItemHeightEnum.Medium;

        public DAMSettings(IDAMPathsProvider pathsProvider)
        {
            _pathsProvider = pathsProvider;
            // The histogram panel's state is remembered whoever shows or hides it.
            EventContainer.EventInstance.EventAggregator.GetEvent<HistogramVisibilityChangedEvent>()
                .Subscribe(OnHistogramVisibilityChanged);
        }

        public string LastCatalogPath
        {
            get => _lastCatalogPath;
            set
            {
                _lastCatalogPath = value;
                Save();
            }
        }

        public bool IsFirstLaunch
        {
            get => _isFirstLaunch;
            set
            {
                _isFirstLaunch = value;
                Save();
            }
        }

        public bool IsHistogramVisible => _isHistogramVisible;

        public PreferredItemHeightEnum SelectedGalleryItemHeight
        {
            get => _selectedGalleryItemHeight;
            set
            {
                _selectedGalleryItemHeight = value;
                Save();
            }
        }

        public void Load()
        {
            string path = GetSettingsFilePath();
            if (!File.Exists(path))
            {
                return;
            }

            XElement settings = XElement.Load(path);
            // A missing element sets this to null. Save writes a null value as an empty element,
            // and that reads back here as an empty string, not null.
            _lastCatalogPath = (string)settings.Element(nameof(LastCatalogPath));
            // The bool? cast gives null for a missing element, which keeps the default; text that
            // is not an XML boolean throws FormatException.
            _isFirstLaunch = (bool?)settings.Element(nameof(IsFirstLaunch)) ?? _isFirstLaunch;
            _isHistogramVisible = (bool?)settings.Element(nameof(IsHistogramVisible)) ?? _isHistogramVisible;
            // A missing element gives a null string, TryParse fails, and the default stays; Save
            // writes the enum's name, which parses back.
            if (Enum.TryParse((string)settings.Element(nameof(SelectedGalleryItemHeight)), out PreferredItemHeightEnum height))
            {
                _selectedGalleryItemHeight = height;
            }
        }

        private void OnHistogramVisibilityChanged(bool isVisible)
        {
            _isHistogramVisible = isVisible;
            Save();
        }

        private void Save()
        {
            string path = GetSettingsFilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Element names come from nameof, so renaming a property changes the file format, and
            // values saved under the old name are no longer read.
            new XElement(nameof(DAMSettings),
                new XElement(nameof(LastCatalogPath), _lastCatalogPath),
                new XElement(nameof(IsFirstLaunch), _isFirstLaunch),
                new XElement(nameof(IsHistogramVisible), _isHistogramVisible),
                new XElement(nameof(SelectedGalleryItemHeight), _selectedGalleryItemHeight)).Save(path);
        }

        private string GetSettingsFilePath()
        {
            return Path.Combine(_pathsProvider.GetStateSettingsDirectoryPath(), SettingsFileName);
        }
    }
}

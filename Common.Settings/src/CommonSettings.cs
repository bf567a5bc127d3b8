using System;
using System.IO;
using System.Windows.Media;
using System.Xml.Serialization;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Unity;

namespace Common.Settings
{
    /// <summary>
    /// Settings shared by the program's parts, kept in CommonSettings.xml in the application's
    /// settings folder and written on every change.
    /// </summary>
    public class CommonSettings
    {
        private const string SettingsFileName = "CommonSettings.xml";

        private static readonly Lazy<CommonSettings> _instance = new Lazy<CommonSettings>(Load);

        public static CommonSettings Instance => _instance.Value;

        public string SelectedBackgroundColor { get; set; } = BackgroundColorList.DefaultColor.ToString();

        public SolidColorBrush GetSelectedBackgroundColor()
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(SelectedBackgroundColor));
        }

        public void SelectBackgroundColor(SolidColorBrush color)
        {
            SelectedBackgroundColor = color.Color.ToString();
            Save();
            EventContainer.EventInstance.EventAggregator.GetEvent<BackgroundColorChangedEvent>().Publish(color);
        }

        private static string GetSettingsFilePath()
        {
            return Path.Combine(IOContainer.Instance.Resolve<IPathsProvider>().GetAppSettingsFolder(), SettingsFileName);
        }

        private static CommonSettings Load()
        {
            var path = GetSettingsFilePath();
            if (!File.Exists(path))
            {
                return new CommonSettings();
            }

            using (var stream = File.OpenRead(path))
            {
                return (CommonSettings)new XmlSerializer(typeof(CommonSettings)).Deserialize(stream);
            }
        }

        private void Save()
        {
            var path = GetSettingsFilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(CommonSettings)).Serialize(stream, this);
            }
        }
    }
}

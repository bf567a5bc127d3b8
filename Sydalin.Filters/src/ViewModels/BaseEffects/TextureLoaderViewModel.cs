/*
 * Shows a thumbnail of a filter's texture file and lets the user choose another. The file name
 * without extension becomes the caption and the full path the effect value. Each ValueChanged
 * reloads the thumbnail from that path.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Common.Files.Helpers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using Sydalin.Filters.Models.Effects;

namespace Sydalin.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// The texture of a texture filter: its picture, and the command that loads another file.
    /// </summary>
    public class TextureLoaderViewModel : ObservableItem
    {
        private readonly OptionalDataModel<string> _model;
        private BitmapSource _image;
        private DelegateCommand _loadTextureCommand;

        public TextureLoaderViewModel(OptionalDataModel<string> model)
        {
            _model = model;
            _model.ValueChanged += UpdateImage;
            // Shows a texture already set when the view model is made.
            UpdateImage();
        }

        public string Caption => string.IsNullOrEmpty(_model.OptionalDataInfo) ? "Load Texture".Translate() : _model.OptionalDataInfo;

        public BitmapSource Image
        {
            get => _image;
            private set
            {
                _image = value;
                RaisePropertyChanged();
                // The caption depends on the info stored with the value, so it is refreshed
                // together with the picture.
                RaisePropertyChanged(nameof(Caption));
            }
        }

        public DelegateCommand LoadTextureCommand => _loadTextureCommand ?? (_loadTextureCommand = new DelegateCommand(LoadTexture));

        private void LoadTexture()
        {
            using (var dialog = FileDialogHelper.CreateOpenFileDialog(true))
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                _model.SetOptionalDataInfo(Path.GetFileNameWithoutExtension(dialog.FileName));
                _model.UpdateValue(dialog.FileName);
            }
        }

        private void UpdateImage()
        {
            var path = _model.Value;
            // An empty value or a missing file shows no picture; the setter still refreshes the
            // caption.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Image = null;
                return;
            }

            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole file during EndInit, so the file isn't held open afterwards.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(path);
            // Decodes only 256 pixels wide, height scaled to keep the aspect ratio.
            image.DecodePixelWidth = 256;
            image.EndInit();
            // Frozen, so it can't change and can be shared across threads.
            image.Freeze();
            Image = image;
        }
    }
}

/*
 * Wraps a BrushPresetModel for binding in the toolbar. Each property but Image reads and writes
 * the model directly. A real change raises PropertyChanged, then either BrushSettingsChanged
 * (size, softness, opacity) or MaskSettingsChanged (feather, density). Setting a property to its
 * current value raises nothing. Clone builds a separate preset with its own model.
 */
using System;
using System.Windows.Media;
using Common.Brush.Models;
using Common.MVVM;

namespace Common.Brush.ViewModels
{
    /// <summary>
    /// A brush preset in the toolbar. Changing size, softness or opacity tells the brush; changing
    /// feather or density tells the mask.
    /// </summary>
    public class BrushPresetViewModel : ObservableItem, ICloneable
    {
        private ImageSource _image;

        public event Action BrushSettingsChanged;
        public event Action MaskSettingsChanged;

        /// <summary>
        /// All settings live here, and ToMiplType and MaskToMiplType read them. Writing to the
        /// model directly skips both PropertyChanged and the settings events.
        /// </summary>
        public BrushPresetModel Model { get; } = new BrushPresetModel();

        public ImageSource Image
        {
            get => _image;
            set
            {
                if (_image != value)
                {
                    _image = value;
                    RaisePropertyChanged(nameof(Image));
                }
            }
        }

        public int Size
        {
            get => Model.Size;
            set
            {
                // For example, with Size already 60, setting 60 again raises no PropertyChanged
                // and no BrushSettingsChanged.
                if (Model.Size != value)
                {
                    Model.Size = value;
                    RaisePropertyChanged(nameof(Size));
                    BrushSettingsChanged?.Invoke();
                }
            }
        }

        public int Softness
        {
            get => Model.Softness;
            set
            {
                if (Model.Softness != value)
                {
                    Model.Softness = value;
                    RaisePropertyChanged(nameof(Softness));
                    BrushSettingsChanged?.Invoke();
                }
            }
        }

        public int Opacity
        {
            get => Model.Opacity;
            set
            {
                if (Model.Opacity != value)
                {
                    Model.Opacity = value;
                    RaisePropertyChanged(nameof(Opacity));
                    BrushSettingsChanged?.Invoke();
                }
            }
        }

        public int Feather
        {
            get => Model.Feather;
            set
            {
                if (Model.Feather != value)
                {
                    Model.Feather = value;
                    RaisePropertyChanged(nameof(Feather));
                    // Feather and density only change the mask settings, so brush listeners are
                    // not told.
                    MaskSettingsChanged?.Invoke();
                }
            }
        }

        public int Density
        {
            get => Model.Density;
            set
            {
                if (Model.Density != value)
                {
                    Model.Density = value;
                    RaisePropertyChanged(nameof(Density));
                    MaskSettingsChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// The copy has the values but none of the handlers.
        /// </summary>
        public object Clone()
        {
            // Each value goes through its setter on a fresh model. A value equal to the fresh
            // model's default raises nothing, for example Density 100 against the default 100.
            // Image is the same ImageSource reference, not a copy.
            return new BrushPresetViewModel
            {
                Image = Image,
                Size = Size,
                Softness = Softness,
                Opacity = Opacity,
                Feather = Feather,
                Density = Density
            };
        }
    }
}

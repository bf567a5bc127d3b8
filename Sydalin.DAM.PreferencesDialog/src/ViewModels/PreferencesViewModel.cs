/*
 * Lists the background colours, starts on the one the settings hold as selected, and writes each
 * new pick straight back to the settings.
 */
using System.Linq;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Settings;

namespace Sydalin.DAM.PreferencesDialog.ViewModels
{
    /// <summary>
    /// The catalog's Preferences dialog: the background colour of the image area. A colour picked
    /// is saved and applied at once.
    /// </summary>
    public class PreferencesViewModel : ObservableItem
    {
        private BackgroundColor _selectedBackgroundColor;

        public PreferencesViewModel()
        {
            BackgroundColors = new BackgroundColorList(TranslatorExtension.Translate);
            string selected = CommonSettings.Instance.GetSelectedBackgroundColor().Color.ToString();
            // Colours are matched by the text of their values rather than by reference; if none
            // matches, nothing is selected at the start.
            _selectedBackgroundColor = BackgroundColors.FirstOrDefault(color => color.Color.Color.ToString() == selected);
        }

        public BackgroundColorList BackgroundColors { get; }

        public BackgroundColor SelectedBackgroundColor
        {
            get => _selectedBackgroundColor;
            set
            {
                // A null pick is ignored, so the saved colour stays; picking the current colour
                // again neither notifies nor saves.
                if (value != null && _selectedBackgroundColor != value)
                {
                    _selectedBackgroundColor = value;
                    RaisePropertyChanged();
                    CommonSettings.Instance.SelectBackgroundColor(value.Color);
                }
            }
        }
    }
}

/*
 * Backs a two-color toning filter panel by wrapping the filter model's values in slider, color and
 * checkbox view models. It also offers a preset list and color-picker commands. Picking a preset,
 * picking a color or toggling a color checkbox each adds a named undo-history step to the model. A
 * separate switcher object tracks "set orientation" mode for the filter's layer and drives the
 * toggle state exposed to the view. Init must run from the constructor before any command, preset
 * or layout-change path is used, because they all read the objects it creates.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Filters.Models;
using Common.Localizer.Helpers;
using Common.MVVM;
using Sydalin.Filters.Models.Filters;
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin.Filters.ViewModels.Filters;
using Sydalin4.Filters.Models.Filters;
using Prism.Commands;
using System;
using System.Collections.Generic;

// wpf
using WpfColor = System.Windows.Media.Color;

// winform
using DrawingColor = System.Drawing.Color;
using DialogResult = System.Windows.Forms.DialogResult;
using System.Windows.Forms;

namespace Sydalin4.Filters.ViewModels
{
    public class BiColorToningViewModel : ObservableItem
    {
        #region Variables

        /// <summary>
        /// Source of every value and of the history and layer calls; it is set once in the
        /// constructor and never replaced.
        /// </summary>
        private BiColorToningFilterModel _model;

        /// <summary>
        /// Created in Init from the model's current layer and DTO; it owns the orientation-mode
        /// flag that the toggle mirrors.
        /// </summary>
        private SetOrientationModeSwitcherModel _setOrientationModeSwitcher;
        private DelegateCommand _startSetOrientationCommand;
        /// <summary>
        /// Nullable so that a three-state toggle can bind to it; this class itself only ever
        /// assigns true or false.
        /// </summary>
        private bool? _isStartSetOrientationChecked;

        private DelegateCommand _selectTopColorCommand;
        private DelegateCommand _selectBottomColorCommand;
        private BiColorToningPreset _preset;
        private bool _isCustomSelected;

        #endregion

        #region Properties

        /// <summary>
        /// Built on first read, so the binding always gets the same command instance.
        /// </summary>
        public DelegateCommand SelectTopColorCommand
        {
            get
            {
                if(_selectTopColorCommand == null)
                {
                    _selectTopColorCommand = new DelegateCommand(SelectTopColorCommandExecute);
                }
                return _selectTopColorCommand;
            }
            private set
            {
                _selectTopColorCommand = value;
                RaisePropertyChanged(nameof(SelectTopColorCommand));
            }
        }

        public DelegateCommand SelectBottomColorCommand
        {
            get
            {
                if (_selectBottomColorCommand == null)
                {
                    _selectBottomColorCommand = new DelegateCommand(SelectBottomColorCommandExecute);
                }
                return _selectBottomColorCommand;
            }
            private set
            {
                _selectBottomColorCommand = value;
                RaisePropertyChanged(nameof(SelectBottomColorCommand));
            }
        }

        /// <summary>
        /// Setting this from the view applies the preset's colors and records a history step via
        /// SetColors; Init writes the backing field instead, so construction neither overwrites
        /// colors nor adds history.
        /// </summary>
        public BiColorToningPreset Preset
        {
            get { return _preset; }
            set
            {
                _preset = value;
                RaisePropertyChanged(nameof(Preset));
                SetColors(value);
            }
        }

        /// <summary>
        /// True while the "Custom" entry (or any preset without a color box) is active; SetColors
        /// keeps it in step with the chosen preset.
        /// </summary>
        public bool IsCustomSelected
        {
            get { return _isCustomSelected; }
            set
            {
                _isCustomSelected = value;
                RaisePropertyChanged(nameof(IsCustomSelected));
            }
        }

        public SliderViewModel Amount { get; set; }
        public BiColorToningColorViewModel ColorTop { get; set; }
        public BiColorToningColorViewModel ColorBottom { get; set; }

        public BiColorToningCheckboxViewModel TopColorEnabled { get; set; }
        public BiColorToningCheckboxViewModel BottomColorEnabled { get; set; }

        public List<BiColorToningPreset> Presets { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor stores the model before Init, because Init reads every sub-value from
        /// it.
        /// </summary>
        public BiColorToningViewModel(BiColorToningFilterModel model, Action<ILayout> layoutChanged)
        {
            _model = model;
            layoutChanged += OnCurrentActiveLayoutChanged;
            Init();
        }

        #endregion

        #region SetOrientation
        public bool? IsStartSetOrientationChecked
        {
            get
            {
                return _isStartSetOrientationChecked;
            }
            set
            {
                _isStartSetOrientationChecked = value;
                RaisePropertyChanged(nameof(IsStartSetOrientationChecked));
            }
        }

        /// <summary>
        /// Created lazily on first read, in the same way as the color commands.
        /// </summary>
        public DelegateCommand SetOrientationCommand
        {
            get
            {
                return _startSetOrientationCommand ?? (_startSetOrientationCommand = new DelegateCommand(StartSetOrientationExecute));
            }
        }

        /// <summary>
        /// Compares by reference: the toggle is checked only when the newly active layout is this
        /// filter's own DTO object and the switcher is still in orientation mode; any other layout
        /// unchecks it.
        /// </summary>
        public void OnCurrentActiveLayoutChanged(ILayout layout)
        {
            IFilterDTO filterDto = _model.GetDTO();
            IsStartSetOrientationChecked = (object)layout == filterDto && _setOrientationModeSwitcher.IsSetOrientationMode;
        }


        #endregion

        #region Methods

        /// <summary>
        /// Each color view model receives the model's hue, saturation and lightness values for its
        /// half. Both checkbox view models share one history handler, which tells them apart by the
        /// effect model it receives.
        /// </summary>
        private void Init()
        {
            Amount = new SliderViewModel(_model.Amount);

            ColorTop = new BiColorToningColorViewModel(_model.HueTop, _model.SaturationTop, _model.LightnessTop);
            ColorBottom = new BiColorToningColorViewModel(_model.HueBottom, _model.SaturationBottom, _model.LightnessBottom);

            TopColorEnabled = new BiColorToningCheckboxViewModel(_model.TopColorEnabled);
            TopColorEnabled.WriteToHistory += ColorsEnableHistoryEvent;

            BottomColorEnabled = new BiColorToningCheckboxViewModel(_model.BottomColorEnabled);
            BottomColorEnabled.WriteToHistory += ColorsEnableHistoryEvent;

            Presets = InitPresets();
            // Index 0 is the "Custom" entry, so the panel starts in custom mode without touching
            // the model's colors.
            _preset = Presets[0];
            IsCustomSelected = true;
            _setOrientationModeSwitcher = new SetOrientationModeSwitcherModel(_model.GetCurrentLayer(), _model.GetDTO());
            IsStartSetOrientationChecked = _setOrientationModeSwitcher.IsSetOrientationMode;
            _setOrientationModeSwitcher.SetOrientationModeSwitchedOff += OnSetOrientationModeSwitchedOff;
        }

        /// <summary>
        /// Entry 0 is the only one whose box flag is false. The rest come in groups of three
        /// sharing a group name, and only the first of each group has a translated display label;
        /// the other two pass an empty label.
        /// </summary>
        private List<BiColorToningPreset> InitPresets()
        {
            return new List<BiColorToningPreset>()
            {
                new BiColorToningPreset(WpfColor.FromRgb(255, 255, 255), WpfColor.FromRgb(0,0,0), "Custom", TranslatorExtension.Translate("Custom"), false),
                
                new BiColorToningPreset(WpfColor.FromRgb(59,0,0), WpfColor.FromRgb(241,215,70), "Brown", TranslatorExtension.Translate("Brown"), true),
                new BiColorToningPreset(WpfColor.FromRgb(84, 25, 0), WpfColor.FromRgb(238, 202, 91), "Brown", "", true),
                new BiColorToningPreset(WpfColor.FromRgb(191, 69, 0), WpfColor.FromRgb(255, 242, 13), "Brown", "", true),

                new BiColorToningPreset(WpfColor.FromRgb(0, 91, 163), WpfColor.FromRgb(242,196,13), "Cool/Warm", TranslatorExtension.Translate("Cool/Warm"), true),
                new BiColorToningPreset(WpfColor.FromRgb(0, 75, 160), WpfColor.FromRgb(242,150,13), "Cool/Warm", "", true),
                new BiColorToningPreset(WpfColor.FromRgb(0, 32, 70), WpfColor.FromRgb(219,127,13), "Cool/Warm", "", true),

                new BiColorToningPreset(WpfColor.FromRgb(9,61,0), WpfColor.FromRgb(255,211,10), "Green/Brown", TranslatorExtension.Translate("Green/Brown"), true),
                new BiColorToningPreset(WpfColor.FromRgb(33,50,0), WpfColor.FromRgb(242,219,80), "Green/Brown", "", true),
                new BiColorToningPreset(WpfColor.FromRgb(106,113,0), WpfColor.FromRgb(255,219,33), "Green/Brown", "", true),

                new BiColorToningPreset(WpfColor.FromRgb(2,50,0), WpfColor.FromRgb(185,211,91), "Moss", TranslatorExtension.Translate("Moss"), true),
                new BiColorToningPreset(WpfColor.FromRgb(145,136,0), WpfColor.FromRgb(240,200,53), "Moss", "", true),
                new BiColorToningPreset(WpfColor.FromRgb(9,60,65), WpfColor.FromRgb(202,217,141), "Moss", "", true),

                new BiColorToningPreset(WpfColor.FromRgb(90,3,83), WpfColor.FromRgb(188,120,105), "Violet/Pink", TranslatorExtension.Translate("Violet/Pink"), true),
                new BiColorToningPreset(WpfColor.FromRgb(104,2,42), WpfColor.FromRgb(187,120,105), "Violet/Pink", "", true),
                new BiColorToningPreset(WpfColor.FromRgb(204,51,76), WpfColor.FromRgb(202,105,38), "Violet/Pink", "", true),

            };
        }

        /// <summary>
        /// A cancelled dialog yields null and returns early, so no history step is written.
        /// Otherwise the history name becomes "&lt;layer name&gt;: Top Color" with the action
        /// "Changed".
        /// </summary>
        private void SelectTopColorCommandExecute()
        {
            try
            {
                WpfColor? selectedColor = GetColor(ColorTop.GetColor());
                if(!selectedColor.HasValue)
                {
                    return;
                }
                ColorTop.SetColor(selectedColor.Value);

                string lblTopColor = TranslatorExtension.Translate("Top Color");
                // The DTO is cast to ILayout only to read its display name for the history entry.
                string name = ((ILayout)_model.GetDTO()).Name + ": " + lblTopColor;
                _model.AddHistoryStep(name, TranslatorExtension.Translate("Changed"));
            }
            catch(OperationCanceledException ex)
            {
            }
        }

        /// <summary>
        /// Same flow as the top color, but it uses the bottom color view model and the "Bottom
        /// Color" label.
        /// </summary>
        private void SelectBottomColorCommandExecute()
        {
            try
            {
                WpfColor? selectedColor = GetColor(ColorBottom.GetColor());
                if (!selectedColor.HasValue)
                {
                    return;
                }
                ColorBottom.SetColor(selectedColor.Value);

                string lblBottomColor = TranslatorExtension.Translate("Bottom Color");
                string name = ((ILayout)_model.GetDTO()).Name + ": " + lblBottomColor;
                _model.AddHistoryStep(name, TranslatorExtension.Translate("Changed"));
            }
            catch (OperationCanceledException ex)
            {
            }
        }

        /// <summary>
        /// For a preset with a color box, both colors are pushed into the color view models and
        /// custom mode is turned off. For "Custom", only the flag is set and the current colors
        /// stay. In both cases a history step is recorded under "&lt;layer name&gt;: Preset", with
        /// the translated group name as the action.
        /// </summary>
        private void SetColors(BiColorToningPreset preset)
        {
            try
            {
                if (preset.DoShowColorBox)
                {
                    IsCustomSelected = false;
                    ColorTop.SetColor(preset.ColorTop);
                    ColorBottom.SetColor(preset.ColorBottom);
                }
                else
                {
                    IsCustomSelected = true;
                }

                string lblPreset = TranslatorExtension.Translate("Preset");
                string name = ((ILayout)_model.GetDTO()).Name + ": " + lblPreset;
                _model.AddHistoryStep(name, TranslatorExtension.Translate(preset.GroupName));

            }
            catch (OperationCanceledException ex)
            {
            }            
        }

        /// <summary>
        /// Seeds a modal Windows Forms color dialog with the current color, including its alpha. It
        /// returns null unless the user confirms with OK.
        /// </summary>
        private WpfColor? GetColor(WpfColor dialogInitColor)
        {
            ColorDialog dialog = new ColorDialog();
            dialog.AllowFullOpen = true;
            dialog.AnyColor = true;
            dialog.FullOpen = true;
            dialog.Color = DrawingColor.FromArgb(dialogInitColor.A, dialogInitColor.R, dialogInitColor.G, dialogInitColor.B);

            if(dialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            // The conversion keeps only R, G and B, so the returned color is always fully opaque
            // whatever alpha the dialog held.
            return DrawingColorToMediaColor(dialog.Color);
        }

        private WpfColor DrawingColorToMediaColor(DrawingColor color)
        {
            return WpfColor.FromRgb(color.R, color.G, color.B);
        }

        /// <summary>
        /// Raised by the switcher when orientation mode ends, so the view's toggle unchecks itself.
        /// </summary>
        private void OnSetOrientationModeSwitchedOff()
        {
            IsStartSetOrientationChecked = false;
        }

        /// <summary>
        /// The model is given the chance to add itself to the document before its current layer and
        /// DTO are read and handed to the switcher.
        /// </summary>
        private void StartSetOrientationExecute()
        {
            _model.AddToDocumentIfNeed();
            _setOrientationModeSwitcher.SetOrientation(_model.GetCurrentLayer(), _model.GetDTO());
        }

        /// <summary>
        /// A null effect model returns without a history step. Only a value of exactly 1 is
        /// reported as "Enabled", so 0 (or any other value) gives "Disabled"; e.g. unticking the
        /// top box records "&lt;layer name&gt;: &lt;effect name&gt;" with "Disabled".
        /// </summary>
        private void ColorsEnableHistoryEvent(IValueEffectModel<double> effectModel)
        {
            try
            {
                if (effectModel == null)
                {
                    return;
                }
                string groupName = ((ILayout)_model.GetDTO()).Name + ": " + TranslatorExtension.Translate(effectModel.Name);
                string filterName = effectModel.Value == 1 ? TranslatorExtension.Translate("Enabled") : TranslatorExtension.Translate("Disabled");
                _model.AddHistoryStep(groupName, filterName);
            }
            catch (OperationCanceledException ex)
            {
            }
        }

        #endregion
    }
}

using Prism.Commands;

namespace Sydalin.Layers.ViewModels
{
    /// <summary>
    /// The Mask submenu of the layer settings: each command runs the program's mask command of the
    /// same name, which works on the current layer or filter mask, and is allowed when that one is.
    /// </summary>
    public partial class LayersViewModel
    {
        public DelegateCommand ShowMaskCommand => _showMaskCommand ??= new DelegateCommand(ShowMaskCommandExecute);

        public DelegateCommand HideMaskCommand => _hideMaskCommand ??= new DelegateCommand(HideMaskCommandExecute);

        public DelegateCommand FillMaskCommand => _fillMaskCommand ??= new DelegateCommand(() => _maskCommands.FillMask.Execute(), () => _maskCommands.FillMask.CanExecute());

        public DelegateCommand InvertMaskCommand => _invertMaskCommand ??= new DelegateCommand(() => _maskCommands.InvertMask.Execute(), () => _maskCommands.InvertMask.CanExecute());

        public DelegateCommand ClearMaskCommand => _clearMaskCommand ??= new DelegateCommand(() => _maskCommands.ClearMask.Execute(), () => _maskCommands.ClearMask.CanExecute());

        public DelegateCommand CopyMaskCommand => _copyMaskCommand ??= new DelegateCommand(() => _maskCommands.CopyMask.Execute(), () => _maskCommands.CopyMask.CanExecute());

        public DelegateCommand PasteMaskCommand => _pasteMaskCommand ??= new DelegateCommand(() => _maskCommands.PasteMask.Execute(), () => _maskCommands.PasteMask.CanExecute());
    }
}

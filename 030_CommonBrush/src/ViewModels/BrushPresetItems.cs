using System.Collections.Generic;

namespace Common.Brush.ViewModels
{
    /// <summary>
    /// The brushes the toolbar offers: a soft, a medium and a hard one.
    /// </summary>
    public static class BrushPresetItems
    {
        public static IList<BrushPresetViewModel> GetPresetsViewModels()
        {
            return new List<BrushPresetViewModel>
            {
                new BrushPresetViewModel { Size = 100, Softness = 100, Opacity = 50 },
                new BrushPresetViewModel { Size = 60, Softness = 50, Opacity = 100 },
                new BrushPresetViewModel { Size = 30, Softness = 0, Opacity = 100 }
            };
        }
    }
}

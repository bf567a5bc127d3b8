using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The previews that the gallery and the single image view show, got through the preview
    /// getter; no member of it is called yet.
    /// </summary>
    public class PreviewManager : IPreviewManager
    {
        private readonly IPreviewGetter _previewGetter;

        public PreviewManager(IPreviewGetter previewGetter)
        {
            _previewGetter = previewGetter;
        }
    }
}

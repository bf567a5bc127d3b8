using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.DataModels
{
    public class SelectedImageChangedParameters
    {
        public SelectedImageChangedParameters(IDAMImageModel selectedModel)
        {
            SelectedModel = selectedModel;
        }

        /// <summary>
        /// Null when no image is selected.
        /// </summary>
        public IDAMImageModel SelectedModel { get; }
    }
}

using Common.Infrastructure.Logics;
using Sydalin.Core.Storages;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Storages
{
    /// <summary>
    /// What the program holds now: the document in the editor and the gallery's selected image,
    /// followed through DAMEvents.SelectedImageModelChanged.
    /// </summary>
    public class DAMStorage : SydalinStorage
    {
        public DAMStorage()
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<DAMEvents.SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, true);
        }

        /// <summary>
        /// Null when no image is selected.
        /// </summary>
        public IDAMImageModel SelectedModel { get; private set; }

        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            SelectedModel = parameters?.SelectedModel;
        }
    }
}

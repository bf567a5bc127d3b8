using System.Collections.Generic;
using System.Linq;
using DBCoreWinWrapper;
using Sydalin.DAM.Core.Documents;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Copies the edits of the gallery's selected image and applies them to other images, or takes
    /// them away: the edit history the catalog keeps for the image, up to the state in use. The
    /// image open in the editor is opened again with its new history.
    /// </summary>
    public class AdjustmentManager
    {
        private readonly IDBManager _dbManager;
        private readonly GalleryManager _galleryManager;
        private readonly DAMLoader _loader;
        private IList<IDBImageStateData> _copiedStates;

        public AdjustmentManager(IDBManager dbManager, GalleryManager galleryManager, DAMLoader loader)
        {
            _dbManager = dbManager;
            _galleryManager = galleryManager;
            _loader = loader;
        }

        public void CopyAdjustment()
        {
            _copiedStates = GetEdits(_galleryManager.CurrentSelectedModel) ?? _copiedStates;
        }

        /// <summary>
        /// The copied edits go to the image selected; nothing happens before a copy.
        /// </summary>
        public void PasteAdjustment()
        {
            SetStates(new[] { _galleryManager.CurrentSelectedModel }, _copiedStates);
        }

        /// <summary>
        /// The edits of the image selected go to every other selected image.
        /// </summary>
        public void SyncAdjustment()
        {
            IDAMImageModel image = _galleryManager.CurrentSelectedModel;
            SetStates(_galleryManager.SelectedImages.Where(selected => selected != image), GetEdits(image));
        }

        public void ResetAdjustment()
        {
            SetStates(_galleryManager.SelectedImages, new List<IDBImageStateData>());
        }

        /// <summary>
        /// The image's history up to the state in use; null for no image.
        /// </summary>
        private IList<IDBImageStateData> GetEdits(IDAMImageModel image)
        {
            if (image == null)
            {
                return null;
            }

            IList<IDBImageStateData> states = _dbManager.GetImageStates(image, out long currentStateIndex);
            return states.Take((int)currentStateIndex + 1).ToList();
        }

        private void SetStates(IEnumerable<IDAMImageModel> images, IList<IDBImageStateData> states)
        {
            if (states == null)
            {
                return;
            }

            foreach (IDAMImageModel image in images.Where(image => image != null).ToList())
            {
                if (image == _galleryManager.CurrentSelectedModel)
                {
                    _loader.ReloadWithStates(image, states, states.Count - 1);
                }
                else
                {
                    _dbManager.SetImageStates(image, states, states.Count - 1);
                }
            }
        }
    }
}

/*
 * Drives the gallery thumbnail size menu: four sizes from Small to Largest, the selected entry and
 * the caption shown. The initial selection and the zoom in and out steps come from the persisted
 * SelectedGalleryItemHeight setting. Applying an entry raises Zoom with its height for the gallery
 * to use. GalleryZoomScaleChanged moves the selection to match a size set elsewhere, and every
 * command is allowed only while the Gallery module is current.
 */
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI.Interfaces;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Sydalin.DAM.TopToolBar.ViewModels
{
    /// <summary>
    /// One menu entry pairing a translated caption with the thumbnail height it selects.
    /// </summary>
    public class ZoomGalleryMenuItem
    {
        public string Name { get; set; }
        public PreferredItemHeightEnum PreferredItemHeight { get; set; }
    }

    public class ZoomGalleryMenuValuesViewModel : ObservableItem, IZoomMenuViewModel
    {
        /// <summary>
        /// Сhanging gallery thumbnails zoom
        /// </summary>
        public event Action<PreferredItemHeightEnum> Zoom;

        private ObservableCollection<ZoomGalleryMenuItem> _zoomMenuItemsList;
        public ObservableCollection<ZoomGalleryMenuItem> ZoomMenuItemsList
        {
            get { return _zoomMenuItemsList; }
            set
            {
                if (_zoomMenuItemsList != value)
                {
                    _zoomMenuItemsList = value;
                    RaisePropertyChanged(nameof(ZoomMenuItemsList));
                }
            }
        }

        private ZoomGalleryMenuItem _zoomMenuItemSelected;
        public ZoomGalleryMenuItem ZoomMenuItemSelected
        {
            get { return _zoomMenuItemSelected; }
            set
            {
                if (_zoomMenuItemSelected != value)
                {
                    _zoomMenuItemSelected = value;
                    RaisePropertyChanged(nameof(ZoomMenuItemSelected));
                }
            }
        }

        private string _zoomValueStr;
        /// <summary>
        /// Caption of the last applied size; it changes in Init and ZoomCommandExecute, not when
        /// the selection alone changes.
        /// </summary>
        public string ZoomValueStr
        {
            get { return _zoomValueStr; }
            set
            {
                if (_zoomValueStr != value)
                {
                    _zoomValueStr = value;
                    RaisePropertyChanged(nameof(ZoomValueStr));
                }
            }
        }

        public ZoomGalleryMenuValuesViewModel()
        {
            Init();
        }

        public void GalleryZoomScaleChanged(PreferredItemHeightEnum value)
        {
            // An unknown height clears the selection. A known one is looked up again by name,
            // which yields the first entry with that caption, and is assigned only if it differs.
            ZoomGalleryMenuItem foundItem = ZoomMenuItemsList.FirstOrDefault(x => x.PreferredItemHeight == value);
            if (foundItem != null)
            {
                ZoomGalleryMenuItem item = ZoomMenuItemsList.FirstOrDefault(x => x.Name == foundItem.Name);
                if (ZoomMenuItemSelected != item)
                {
                    ZoomMenuItemSelected = item;
                }
            }
            else
            {
                ZoomMenuItemSelected = null;
            }
        }

        private void Init()
        {
            InitZoomMenuItemsList();

            // If the stored height matches no entry, selection and caption both start as null.
            ZoomGalleryMenuItem selectedItem = ZoomMenuItemsList.FirstOrDefault(x => x.PreferredItemHeight == SettingsProvider.DAMSettings.SelectedGalleryItemHeight);
            ZoomMenuItemSelected = selectedItem;
            ZoomValueStr = ZoomMenuItemSelected?.Name;
        }

        /// <summary>
        /// Change the zoom of the gallery
        /// </summary>
        public void ZoomCommandExecute()
        {
            // Does nothing without a selection, and does not store the new height itself.
            if (ZoomMenuItemSelected != null)
            {
                Zoom?.Invoke(ZoomMenuItemSelected.PreferredItemHeight);
                ZoomValueStr = ZoomMenuItemSelected.Name;
            }
        }

        public void ZoomInCommandExecute()
        {
            // Steps from the stored setting, not from the current selection; if that height has no
            // entry, the selection becomes null and nothing is applied.
            ZoomMenuItemSelected = GetNext();
            ZoomCommandExecute();
        }

        public void ZoomOutCommandExecute()
        {
            ZoomMenuItemSelected = GetPrevious();
            ZoomCommandExecute();
        }

        public bool ZoomCommandCanExecute()
        {
            return IsInGalleryMode();
        }

        public bool ZoomOutCommandCanExecute()
        {
            // Disabled when stepping would land on the entry already selected, and whenever the
            // gallery is not shown.
            return ZoomMenuItemSelected != GetPrevious() && ZoomCommandCanExecute();
        }

        public bool ZoomInCommandCanExecute()
        {
            return ZoomMenuItemSelected != GetNext() && ZoomCommandCanExecute();
        }

        private ZoomGalleryMenuItem GetNext()
        {
            // Whatever value the setting's GetNext yields is matched against the four entries; a
            // value with no entry gives null.
            PreferredItemHeightEnum nextValue = SettingsProvider.DAMSettings.SelectedGalleryItemHeight.GetNext();
            return ZoomMenuItemsList.FirstOrDefault(x => x.PreferredItemHeight == nextValue);
        }

        private ZoomGalleryMenuItem GetPrevious()
        {
            PreferredItemHeightEnum previousValue = SettingsProvider.DAMSettings.SelectedGalleryItemHeight.GetPrevious();
            return ZoomMenuItemsList.FirstOrDefault(x => x.PreferredItemHeight == previousValue);
        }

        #region Private methods
        /// <summary>
        /// The list is replaced as a whole with one change notice; entries are ordered Small,
        /// Medium, Large, Largest.
        /// </summary>
        private void InitZoomMenuItemsList()
        {
            List<ZoomGalleryMenuItem> data = new List<ZoomGalleryMenuItem>()
            {
                new ZoomGalleryMenuItem() { Name = "Small".Translate(), PreferredItemHeight = PreferredItemHeightEnum.Small },
                new ZoomGalleryMenuItem() { Name = "Medium".Translate(), PreferredItemHeight = PreferredItemHeightEnum.Medium },
                new ZoomGalleryMenuItem() { Name = "Large".Translate(), PreferredItemHeight =  PreferredItemHeightEnum.Large },
                new ZoomGalleryMenuItem() { Name = "Largest".Translate(), PreferredItemHeight = PreferredItemHeightEnum.Largest },
            };

            ZoomMenuItemsList = new ObservableCollection<ZoomGalleryMenuItem>(data);
        }

        private static bool IsInGalleryMode()
        {
            return NavigationManager.Instance.IsCurrentModule(Common.Infrastructure.Enums.NavigationToViewEnum.Gallery);
        }
        #endregion
    }
}

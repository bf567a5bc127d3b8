/*
 * Backs the gallery zoom menu: a fixed list of four translated size entries, the selected entry,
 * and its name as the displayed text. Init builds the list and selects the entry that matches the
 * stored gallery item height. Zoom in and zoom out pick the neighbour of the stored height, not of
 * the selection. ZoomCommandExecute then raises Zoom with that entry's height and updates the
 * text. GalleryZoomScaleChanged syncs the selection back when the height changes elsewhere. Every
 * command is allowed only while the Gallery module is current.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI.Interfaces;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Settings;

namespace Sydalin4.TopToolBar.ViewModels
{
    /// <summary>
    /// One menu entry: the translated label and the item height it applies.
    /// </summary>
    public class ZoomGalleryMenuItem
    {
        public string Name { get; set; }
        public PreferredItemHeightEnum PreferredItemHeight { get; set; }
    }

    public class ZoomGalleryMenuValuesViewModel : ObservableItem, IZoomMenuViewModel
    {
        ObservableCollection<ZoomGalleryMenuItem> _zoomMenuItemsList;

        public ObservableCollection<ZoomGalleryMenuItem> ZoomMenuItemsList
        {
            get => this._zoomMenuItemsList;
            set
            {
                if (_zoomMenuItemsList != value)
                {
                    _zoomMenuItemsList = value;
                    this.RaisePropertyChanged(nameof(ZoomMenuItemsList));
                }
            }
        }

        ZoomGalleryMenuItem _zoomMenuItemSelected;

        public ZoomGalleryMenuItem ZoomMenuItemSelected
        {
            get => this._zoomMenuItemSelected;
            set
            {
                if (_zoomMenuItemSelected != value)
                {
                    _zoomMenuItemSelected = value;
                    this.RaisePropertyChanged(nameof(ZoomMenuItemSelected));
                }
            }
        }

        string _zoomValueStr;

        public string ZoomValueStr
        {
            get => this._zoomValueStr;
            set
            {
                if (_zoomValueStr != value)
                {
                    _zoomValueStr = value;
                    this.RaisePropertyChanged(nameof(ZoomValueStr));
                }
            }
        }

        public ZoomGalleryMenuValuesViewModel()
        {
            this.Init();
        }

        public void GalleryZoomScaleChanged(PreferredItemHeightEnum value)
        {
            // Finds the entry for the new height. The second lookup by Name returns the first
            // entry with that label, which is the same entry as long as the labels differ.
            var zoomMenuItem = this.ZoomMenuItemsList.FirstOrDefault(x => x.PreferredItemHeight == value);
            if (zoomMenuItem != null)
            {
                var item = ZoomMenuItemsList.FirstOrDefault(x => x.Name == zoomMenuItem.Name);
                if (ZoomMenuItemSelected != item)
                    ZoomMenuItemSelected = item;    

                return;
            }
            // A height with no matching entry clears the selection, but ZoomValueStr keeps its old
            // text.
            ZoomMenuItemSelected = null;
        }

        void Init()
        {
            this.InitZoomMenuItemsList();

            var selected = this.ZoomMenuItemsList.FirstOrDefault(x => x.PreferredItemHeight == SettingsProvider.DAMSettings.SelectedGalleryItemHeight);
            this.ZoomMenuItemSelected = selected;

            // Stays null when the stored height has no entry in the list.
            this.ZoomValueStr = ZoomMenuItemSelected?.Name;
        }

        public void ZoomCommandExecute()
        {
            if (_zoomMenuItemSelected != null)
            {
                // Zoom is raised only for a non-null selection. For example, selecting Large
                // raises Zoom(Large) and sets the text to the translated "Large".
                this.Zoom?.Invoke(this._zoomMenuItemSelected.PreferredItemHeight);

                this.ZoomValueStr = _zoomMenuItemSelected.Name;
            }
        }

        public void ZoomInCommandExecute()
        {
            // GetNext can return null when no entry matches the next height. That clears the
            // selection, and ZoomCommandExecute then does nothing.
            this.ZoomMenuItemSelected = this.GetNext();
            this.ZoomCommandExecute();
        }

        public void ZoomOutCommandExecute()
        {
            this.ZoomMenuItemSelected = this.GetPrevious();
            this.ZoomCommandExecute();
        }

        public bool ZoomCommandCanExecute()
        {
            return IsInGalleryMode();
        }

        public bool ZoomOutCommandCanExecute()
        {
            // Compares by reference. The command is disabled when the entry for the height below
            // the stored one is already selected, or when both are null.
            return this.ZoomMenuItemSelected != this.GetPrevious() && this.ZoomCommandCanExecute();
        }

        public bool ZoomInCommandCanExecute()
        {
            return this.ZoomMenuItemSelected != this.GetNext() && this.ZoomCommandCanExecute();
        }

        ZoomGalleryMenuItem GetNext()
        {
            // Steps from the saved setting, not from ZoomMenuItemSelected. The two must agree for
            // zoom in to move one step from what the menu shows.
            var nextValue = SettingsProvider.DAMSettings.SelectedGalleryItemHeight.GetNext();
            return this.ZoomMenuItemsList.FirstOrDefault(x => x.PreferredItemHeight == nextValue);
        }

        ZoomGalleryMenuItem GetPrevious()
        {
            var previousValue = SettingsProvider.DAMSettings.SelectedGalleryItemHeight.GetPrevious();
            return this.ZoomMenuItemsList.FirstOrDefault(x => x.PreferredItemHeight == previousValue);
        }

        void InitZoomMenuItemsList()
        {
            var items = new List<ZoomGalleryMenuItem>
            {
                new ZoomGalleryMenuItem {Name = "Small".Translate(), PreferredItemHeight = PreferredItemHeightEnum.Small},
                new ZoomGalleryMenuItem {Name = "Medium".Translate(), PreferredItemHeight = PreferredItemHeightEnum.Medium},
                new ZoomGalleryMenuItem {Name = "Large".Translate(), PreferredItemHeight = PreferredItemHeightEnum.Large},
                new ZoomGalleryMenuItem {Name = "Largest".Translate(), PreferredItemHeight = PreferredItemHeightEnum.Largest}
            };

            this.ZoomMenuItemsList = new ObservableCollection<ZoomGalleryMenuItem>(items);
        }
        static bool IsInGalleryMode()
        {
            return NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Gallery);
        }

        public event Action<PreferredItemHeightEnum> Zoom;
    }
}

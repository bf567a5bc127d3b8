/*
 * Exposes the known locations as menu items and forwards navigation requests to a
 * CurrentLocationModel built from the injected dispatcher, node manager and loader. The model
 * pushes new location lists and parent-navigation changes through delegate properties that Init
 * assigns. Each list becomes a fresh collection of selectable items that share one selection
 * command. Navigation calls start on the thread pool and are not awaited.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.MenuItems;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Sydalin.DAM.Core.Documents;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.TopToolBar.DataModels;
using Sydalin.DAM.TopToolBar.Models;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Sydalin.DAM.TopToolBar.ViewModels
{
    public class LocationsViewModel : ObservableItem
    {
        #region --  Fields  --

        private readonly CurrentLocationModel _locationModel;

        private DelegateCommand<object> _selectLocationCommand;
        private ObservableCollection<ICommonMenuItem> _locationsList;

        #endregion
        #region --  Construction  --

        public LocationsViewModel(IDispatcher dispatcher, INodeManager nodeManager, DAMLoader loader)
        {
            _locationModel = new CurrentLocationModel(dispatcher, nodeManager, loader);

            Init();
        }

        #endregion
        #region --  Events  --

        /// <summary>
        /// Raised when the model reports that parent navigation availability changed; subscribers
        /// then call GetCanNavigateToParentLocation for the new value.
        /// </summary>
        public event Action CanNavigateToParentLocationChanged;

        #endregion
        #region --  Properties  --

         public ObservableCollection<ICommonMenuItem> LocationsList {
            get => _locationsList;
            // Only a different collection instance raises PropertyChanged, so refreshes must
            // replace the collection rather than mutate it.
            private set
            {
                if(!ReferenceEquals (_locationsList, value))
                {
                    _locationsList = value;
                    RaisePropertyChanged();
                }
            }
         }

        #endregion
        #region --  Operations  --

         public void NavigateToParentLocation()
        {
            // Fire-and-forget: the caller returns before navigation finishes.
            Task.Run(() =>
            {
                _locationModel.NavigateToParentLocation();
            });
        }

        public bool GetCanNavigateToParentLocation()
        {
            return _locationModel.GetCanNavigateToParentLocation();
        }

        #endregion
        #region --  Commands  --

        public DelegateCommand<object> SelectLocationCommand
        {
            get
            {
                return _selectLocationCommand ??
                      (_selectLocationCommand = new DelegateCommand<object>(SelectLocationCommandExecute));
            }
        }

        #endregion
        #region --  Private methods  --

        private void Init()
        {
            LocationsList = new ObservableCollection<ICommonMenuItem>();
            // Plain assignment replaces any handler the model held, so this view model is the
            // model's only listener for these two notifications.
            _locationModel.LocationsListChanged = OnLocationsListChanged;
            _locationModel.CanNavigateToParentLocationChanged = OnCanNavigateToParentLocationChanged;
        }

        private void OnLocationsListChanged(IReadOnlyList<LocationDataModel> locationsList)
        {
            var menuItems = new List<ICommonMenuItem>();

            // Each item stores its LocationDataModel as item data, which
            // SelectLocationCommandExecute reads back.
            foreach(var location in locationsList )
                menuItems.Add(new MenuSelectableItem(location, location.DisplayName, SelectLocationCommand));

            LocationsList = new ObservableCollection<ICommonMenuItem>(menuItems);
        }

        private void OnCanNavigateToParentLocationChanged()
        {
            CanNavigateToParentLocationChanged?.Invoke();
        }

        private void SelectLocationCommandExecute(object param)
        {
            var menuItem = param as ICommonMenuItem;
            // A null parameter, one that is not a menu item, or one whose data is not a
            // LocationDataModel is ignored without error.
            if (!(menuItem?.ItemData is LocationDataModel location))
                return;

            Task.Run(() =>
            {
                _locationModel.SetLocation(location);
            });
        }

        #endregion

    }
}

/*
 * Sky replacement filter that can only be enabled after an asynchronous check reports sky in the
 * current layer. CheckFilterEnable starts that check through the layers manager, and the result is
 * marshalled back through the dispatcher. That step updates _hasSky and raises
 * FilterApplicableChanged only when the value changes. The texture picker is rebuilt each time
 * items are requested, and it is reset along with the filter.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.ApplicationEnvironment;
using Common.MVVM;
using Sydalin.Filters.Models;
using Sydalin.Filters.Models.Effects;
using MiplWrapper;
using System;
using System.Collections.Generic;
using Sydalin4.Filters.ViewModels;

namespace Sydalin4.Filters.Models.Filters
{
    public class SkyReplacementFilterModel : FilterModel
    {
        private SkyTexturesViewModel _skyTexturesViewModel;
        private IDispatcher _dispatcher;
        /// <summary>
        /// Backs both CanEnableFilter and GetFilterApplicable.
        /// </summary>
        private bool _hasSky;

        public override event Action<bool> FilterApplicableChanged;

        public override bool CanEnableFilter => _hasSky;

        public SkyReplacementFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
            IRenderManager renderManager, IEffectsFactory effectsFactory, IDispatcher dispatcher)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
            _dispatcher = dispatcher;
        }

        public override void SetDocument(IImageDocument document)
        {
            // Cleared before the base switch so a previous document's result does not carry over
            // to the new one.
            _hasSky = false;
            base.SetDocument(document);
        }

        public override void CheckFilterEnable(IImageDocument document)
        {
            CheckHasSky(document);
        }

        public override List<ObservableItem> GetFilterItems()
        {
            var items = base.GetFilterItems();
            var textureModel = GetTextureModel();
            // A new view model on each call; Reset and Delete act on the latest one and assume
            // GetFilterItems has already run.
            _skyTexturesViewModel = new SkyTexturesViewModel(textureModel);
            items.Insert(0, _skyTexturesViewModel);
            return items;
        }

        public override void Reset()
        {
            base.Reset();
            _skyTexturesViewModel.Reset();
        }

        public override void Delete()
        {
            base.Delete();
            _skyTexturesViewModel.Reset();
        }

        private OptionalDataModel<string> GetTextureModel()
        {
            var textureModel = GetOptionalData<string>("Texture");
            // Throws if the filter has no "Texture" optional data.
            if (textureModel == null)
                throw new Exception("textureModel is null in SkyReplacementFilterModel");
            return textureModel;
        }

        private void CheckHasSky(IImageDocument document)
        {
            // The flag drops to false without raising the event, so a later true result counts as
            // a change and notifies, while a false result raises nothing; a document without
            // layers stays false.
            _hasSky = false;
            if (document?.Layers == null)
                return;
            // The continuation may run off the UI thread, so the dispatcher brings the result back
            // before state changes.
            document.LayersManager.GetLayerHasSkyAsync(document, document.CurrentLayer.ID).ContinueWith(r => _dispatcher.InvokeAsync(() => RaiseIsApplicableChanged(r.Result)));
        }

        protected override bool GetFilterApplicable()
        {
            return _hasSky;
        }

        private void RaiseIsApplicableChanged(bool hasSky)
        {
            if (_hasSky != hasSky)
            {
                _hasSky = hasSky;
                FilterApplicableChanged?.Invoke(hasSky);
            }
        }
    }
}

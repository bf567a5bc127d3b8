/*
 * Builds each filter of the panel with the model class its filter type needs, and can wrap that
 * model in a view model and a view. CreateFilterView first gets the model from CreateFilterModel,
 * then wraps it in a FilterViewModel and asks the view factory for the view matching the same
 * filter type. The render manager and dispatcher given at construction are shared by every model
 * made here, though only some model classes receive the dispatcher. Any filter type without its
 * own case gets the plain FilterModel.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Sydalin.Filters.Interfaces;
using Sydalin.Filters.Models;
using Sydalin4.Filters.Interfaces;
using Sydalin4.Filters.Models.Filters;
using Sydalin4.Filters.ViewModels;

namespace Sydalin4.Filters.Factories
{
    /// <summary>
    /// Makes each filter of the panel with the model its type needs (white balance presets and
    /// picker, two-colour toning, painting modes, sky and texture loaders, ...); other filters get
    /// the plain model.
    /// </summary>
    public class FiltersFactory : IFiltersFactory
    {
        private readonly IRenderManager _renderManager;
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// Created here, one per factory, rather than passed in like the render manager and
        /// dispatcher.
        /// </summary>
        private readonly IFilterViewFactory _filterViewFactory = new FilterViewFactory();

        public FiltersFactory(IRenderManager renderManager, IDispatcher dispatcher)
        {
            _renderManager = renderManager;
            _dispatcher = dispatcher;
        }

        public IFilterView CreateFilterView(IFilterDTO filter, FiltersGroupModel filtersGroup, IImageDocument document, IEffectsFactory effectsFactory)
        {
            // The model is built first because the view model wraps it; the view is chosen by
            // filter.FilterType, the same key that picks the model in CreateFilterModel.
            var model = CreateFilterModel(filter, filtersGroup, document, effectsFactory);
            return _filterViewFactory.GetFilterView(filter.FilterType, new FilterViewModel(model));
        }

        /// <summary>
        /// Public, so a caller can get a filter's model without building any view for it.
        /// </summary>
        public Sydalin4.Filters.Models.Filters.FilterModel CreateFilterModel(IFilterDTO filter, FiltersGroupModel filtersGroup,
            IImageDocument document, IEffectsFactory effectsFactory)
        {
            // Several cases stack two filter types over one model class, for example BWConversion
            // and BWConversionV1, or TextureOverlay and TextureOverlayV1, so both kinds of entry
            // are handled by the same model.
            switch (filter.FilterType)
            {
                case FilterType.DEVELOP:
                case FilterType.ColorTemperature:
                    // DEVELOP and ColorTemperature share the develop model; this model, the
                    // portrait enhancer, the skin enhancer and the sky replacement model are the
                    // four that also get the dispatcher.
                    return new DevelopFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory, _dispatcher);
                case FilterType.HSL:
                    return new ColorFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory);
                case FilterType.BWConversion:
                case FilterType.BWConversionV1:
                    return new BWConversionFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory);
                case FilterType.BiColorToning:
                    // The bi-colour toning model and the vignette model each take a sixth
                    // constructor argument, which is given null here.
                    return new BiColorToningFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory, null);
                case FilterType.DodgeBurn:
                    return new DodgeBurnFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory);
                case FilterType.LensCorrection:
                    return new LensGeometryFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory);
                case FilterType.LUTMappingEffect:
                    return new LutMappingFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory);
                case FilterType.FaceEnhancerEffect:
                    return new PortraitEnhancerFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory, _dispatcher);
                case FilterType.RemoveColorCast:
                    return new RemoveColorCastModel(filtersGroup, filter, document, _renderManager, effectsFactory);
                case FilterType.SkinEnhance:
                    return new SkinEnhancerFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory, _dispatcher);
                case FilterType.SkinSoftenerNNEffect:
                    return new SkinSoftenerFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory);
                case FilterType.SkyReplacementAdjustmentLayer:
                    return new SkyReplacementFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory, _dispatcher);
                case FilterType.SplitToning:
                    return new SplitToningFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory);
                case FilterType.SunLightRaysEffect:
                    return new SunRaysFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory);
                case FilterType.TextureOverlay:
                case FilterType.TextureOverlayV1:
                    return new TextureOverlayFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory);
                case FilterType.Vignette:
                    return new VignetteFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory, null);
                case FilterType.AdjustableGradient:
                case FilterType.AdjustableGradientVer1:
                    return new AdjustableGradientFilterModel(filtersGroup, filter, document, _renderManager, effectsFactory);
                // Every type not named above, including any new one, lands here and gets the base
                // model with no type-specific behaviour.
                default:
                    return new Sydalin4.Filters.Models.Filters.FilterModel(filtersGroup, filter, document, _renderManager, effectsFactory);
            }
        }
    }
}

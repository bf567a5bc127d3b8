/*
 * Builds the effect model for one effect DTO, choosing the model class from the DTO's EffectType.
 * Slider DTOs are narrowed further by effect name, and optional-data DTOs by the runtime type of
 * their OptionalData. The dispatcher given to the constructor is passed on only to the sky
 * enhancer slider model. An effect type that no case handles ends in a NotImplementedException.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Sydalin.Filters.Models.Effects;
using System;
using System.Collections.Generic;
using Sydalin4.Filters.DataModels;
using Sydalin4.Filters.Models.Effects;

namespace Sydalin4.Filters.Factories
{
    public class EffectsFactory : IEffectsFactory
    {
        private readonly IDispatcher _dispatcher;

        public EffectsFactory(IDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }
        
        public IEffectModel CreateEffect(IEffectDTO effect, IImageDocument document, IFilterModel parent)
        {
            switch (effect.EffectType)
            {
                case EffectType.Slider:
                    return CreateSliderModel(parent, effect, document);

                case EffectType.Combobox:
                    return new ComboBoxModel(parent, effect);

                case EffectType.Checkbox:
                    return new CheckBoxModel(parent, effect);

                case EffectType.ToggleButton:
                    return new ToggleButtonModel(parent, effect);

                case EffectType.OptionalData:
                    // The choice follows the runtime type of OptionalData: a List<float> becomes a
                    // curves model, and a string or null becomes a string model. Any other type
                    // falls through to the break and throws.
                    switch (effect.OptionalData)
                    {
                        case string _:
                            return new OptionalDataModel<string>(parent, effect);
                        case List<float> _:
                            return new CurvesDataModel(parent, effect);
                        case null:
                            return new OptionalDataModel<string>(parent, effect);
                    }

                    break;
            }
            
            throw new NotImplementedException("Type effect not implemented.");
        }
        
        /// <summary>
        /// The names are compared exactly, so any other name, null included, gives a plain
        /// SliderModel.
        /// </summary>
        private SliderModel CreateSliderModel(IFilterModel parent, IEffectDTO effect, IImageDocument document)
        {
            if (effect.EffectName == "MIPLSkyEnhancerEffect")
            {
                return new SkyEnhancerEffect(parent, effect, document, _dispatcher);
            }
            
            if (effect.EffectName == "MIPLExposureEffect")
            {
                return new ToneEffectModel(parent, effect);
            }
           
            return new SliderModel(parent, effect);
        }
    }
}

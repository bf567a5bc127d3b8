using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

namespace Common.PlaceCenter.Models
{
    /// <summary>
    /// Places the centre of the filter that the panel's place-centre or sun-rays button names (the
    /// button opens the tool, then names the filter): a click on the image sets the filter's
    /// horizontal and vertical shift, the centre's place in percent of the width and height.
    /// </summary>
    public class PlaceCenterModel
    {
        private IImageDocument _document;
        private IFilterDTO _filter;

        public PlaceCenterModel()
        {
            // Kept by the model's own reference (weak), so a model whose view is gone drops out.
            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<PlaceCenterModeChanged>().Subscribe(parameters => _filter = parameters.Filter);
            eventAggregator.GetEvent<SunLightRaysFilterChanged>().Subscribe(parameters => _filter = parameters.Filter);
        }

        public void NavigateTo(IImageDocument document)
        {
            _document = document;
        }

        public void NavigateFrom()
        {
            _document = null;
            _filter = null;
        }

        /// <summary>
        /// The position is the place-centre behaviour's: -100 to 100 from the image's centre to
        /// its edges; the filter takes 0 to 100 from the left or top edge.
        /// </summary>
        public void PlaceCenter(Point position)
        {
            var horizontalShift = _filter?.Effects.FirstOrDefault(effect => effect.ParamName == "HorizontalShift");
            var verticalShift = _filter?.Effects.FirstOrDefault(effect => effect.ParamName == "VerticalShift");
            if (_document == null || horizontalShift == null || verticalShift == null)
            {
                return;
            }

            try
            {
                _document.FiltersService.UpdateEffects(_document, _filter.Name, "Center placed".Translate(), new List<(IEffectDTO, double)>
                {
                    (horizontalShift, (position.X + 100) / 2),
                    (verticalShift, (position.Y + 100) / 2)
                });
            }
            catch (OperationCanceledException)
            {
                // the document was closed
            }
        }
    }
}

/*
 * Relays the shared selected-image event to one parameterless CurrentImageChanged event. Before
 * raising it, each handler call fills the selected model's metadata if its attributes are not yet
 * marked complete, so listeners can read them straight away.
 */
using System;
using static Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Common.Infrastructure.Logics;
using Prism.Events;


namespace Sydalin.DAM.Info.Models
{
    public class InfoModel
    {
        private readonly IEventAggregator _eventAggregator;

        public event Action CurrentImageChanged;

        public InfoModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        private void Init()
        {
            _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged);
        }

        /// <summary>
        /// Raises CurrentImageChanged even when the parameters or the selected model are null, so
        /// listeners must handle having no image.
        /// </summary>
        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            if (parameters?.SelectedModel != null && !parameters.SelectedModel.ImageAttributesModel.IsFullFilled)
            {
                parameters.SelectedModel.FillImageMetadata();
            }   
            CurrentImageChanged?.Invoke();
        }
    }
}

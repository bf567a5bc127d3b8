/*
 * Links the crop toolbar to the rest of the program through the shared Prism event aggregator. The
 * public methods publish requests such as reset, mode, angle, size, golden ratio, popup close and
 * angle drag. The constructor subscribes to the matching changed events and forwards each payload
 * to one of the public Action fields, which the owner assigns. Each handler uses a
 * null-conditional invoke, so events that arrive before a field is set are dropped.
 */
using Prism.Events;
using System;
using static Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.PopupEvents;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Interfaces;

namespace Common.Crop.Models
{
    public class CropToolbarModel
    {
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// These are plain delegate fields, not events: assigning with = replaces any earlier
        /// handler, while += chains another handler.
        /// </summary>
        public Action<int> CropWidthChanged;
        public Action<int> CropHeightChanged;
        public Action<CropMode> CropModeChanged;
        public Action<bool> CropEnabledChanged;
        public Action<double> AngleChanged;
        public Action PopupClosed;
        public Action<bool> CropIsGoldenRatioChanged;

        public CropToolbarModel()
        {
            // The aggregator comes from a static container, so every instance publishes and
            // listens on the same aggregator as other modules.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        /// <summary>
        /// Reset asks for the largest frame; Cancel (true) for the frame the tool opened with.
        /// </summary>
        public void CropReset(bool isCancel = false)
        {
            _eventAggregator.GetEvent<CropResetEvent>().Publish(isCancel);
        }

        public void CropModeChanging(CropMode cropMode)
        {
            _eventAggregator.GetEvent<CropModeChangingEvent>().Publish(cropMode);
        }

        public void AngleChanging(double angle)
        {
            _eventAggregator.GetEvent<CropAngleChangingEvent>().Publish(angle);
        }

        public void IsAngleChanging(bool isAngleChanging)
        {
            // Publishes a bool flag on an event separate from CropAngleManipulationChanged, even
            // though both carry a bool about the angle.
            _eventAggregator.GetEvent<CropAngleIsChangingEvent>().Publish(isAngleChanging);
        }

        public void CropWidthChanging(int width)
        {
            _eventAggregator.GetEvent<CropWidthChangingEvent>().Publish(width);
        }

        public void CropHeightChanging(int height)
        {
            _eventAggregator.GetEvent<CropHeightChangingEvent>().Publish(height);
        }

        public void CropIsGoldenRatioChanging(bool isGoldenRatio)
        {
            _eventAggregator.GetEvent<CropIsGoldenRatioChangingEvent>().Publish(isGoldenRatio);
        }

        public void ClosePopup()
        {
            // This only publishes the request; PopupClosed is raised later, and only when a
            // PopupEnableChangedEvent arrives with a null control.
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Publish(true);
        }

        public void CropAngleManipulationChanged(bool isStarted)
        {
            // isStarted is true when the angle manipulation begins and false when it ends.
            _eventAggregator.GetEvent<CropAngleManipulationEvent>().Publish(isStarted);
        }

        private void Init()
        {
            // UIThread delivers each payload on the UI thread, so the Action handlers can touch
            // controls. false keeps a weak reference, so a subscription lasts only while something
            // else holds this model. No subscription is ever removed here.
            _eventAggregator.GetEvent<CropAngleChangedEvent>().Subscribe(OnCropAngleChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropModeChangedEvent>().Subscribe(OnCropModeChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropWidthChangedEvent>().Subscribe(OnCropWidthChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropHeightChangedEvent>().Subscribe(OnCropHeightChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<PopupEnableChangedEvent>().Subscribe(OnPopupEnableChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropIsGoldenRatioChangedEvent>().Subscribe(OnCropIsGoldenRatioChangedEvent, ThreadOption.UIThread, false);
        }

        private void OnPopupEnableChangedEvent(IEffectPopupControl control)
        {
            // A non-null control is ignored; only a null control counts as the popup being closed.
            if(control == null)
            {
                RaisePopupClosed();
            }
        }

        private void OnCropModeChangedEvent(CropMode cropMode)
        {
            CropModeChanged?.Invoke(cropMode);
        }

        private void OnCropAngleChangedEvent(double angle)
        {
            this.AngleChanged?.Invoke(angle);
        }

        private void OnCropHeightChangedEvent(int height)
        {
            this.CropHeightChanged?.Invoke(height);
        }

        private void OnCropWidthChangedEvent(int width)
        {
            this.CropWidthChanged?.Invoke(width);
        }

        private void RaiseCropEnabledChanged(bool isEnable)
        {
            this.CropEnabledChanged?.Invoke(isEnable);
        }

        private void RaisePopupClosed()
        {
            this.PopupClosed?.Invoke();
        }

        private void OnCropIsGoldenRatioChangedEvent(bool isGoldenRatio)
        {
            CropIsGoldenRatioChanged?.Invoke(isGoldenRatio);
        }
    }
}

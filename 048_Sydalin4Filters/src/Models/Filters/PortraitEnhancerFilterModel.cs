/*
 * Filter model that is applicable only when the current layer contains a portrait.
 * CheckFilterEnable starts an asynchronous detection on the layers manager. Its result is applied
 * on the dispatcher thread, which updates the flag that CanEnableFilter and GetFilterApplicable
 * report. The applicability event is raised only when that flag actually flips. SetDocument clears
 * the flag without raising the event.
 */
using System;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.Filters.Models;

namespace Sydalin4.Filters.Models.Filters
{
	public class PortraitEnhancerFilterModel : FilterModel
	{
		private bool _hasPortrait;
		private IDispatcher _dispatcher;

		public PortraitEnhancerFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
			IRenderManager renderManager, IEffectsFactory effectsFactory, IDispatcher dispatcher)
			: base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
			_dispatcher = dispatcher;
		}

		public override void SetDocument(IImageDocument document)
		{
			// The flag is cleared before the base call, so the new document starts out not
			// applicable until a check confirms it.
			_hasPortrait = false;
			base.SetDocument(document);
		}

		public override void CheckFilterEnable(IImageDocument document)
		{
			CheckHasPortrait(document);
		}

		/// <summary>
		/// Both this and GetFilterApplicable read the same cached flag.
		/// </summary>
		public override bool CanEnableFilter => _hasPortrait;

		public override event Action<bool> FilterApplicableChanged;

		protected override bool GetFilterApplicable()
		{
			return _hasPortrait;
		}

		private void CheckHasPortrait(IImageDocument document)
		{
			// Because the flag is cleared silently here, a later true result raises the event even
			// if the previous check was also true.
			_hasPortrait = false;

			if (document?.Layers == null)
			{
				return;
			}

			// ReSharper disable once PossibleNullReferenceException
			document.LayersManager.GetLayerHasPortraitAsync(document, document.CurrentLayer.ID).ContinueWith(r=> _dispatcher.InvokeAsync(() => RaiseIsApplicableChanged(r.Result)));
		}
		
		private void RaiseIsApplicableChanged(bool result)
		{
			// Subscribers are notified only on a real change, so repeated equal results stay
			// quiet.
			if (_hasPortrait != result)
			{
				_hasPortrait = result;
				FilterApplicableChanged?.Invoke(_hasPortrait);
			}
		}
	}
}

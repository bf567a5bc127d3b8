/*
 * Filter model that is applicable when the current layer, or any image layer below it in the
 * document's layer list, contains skin. CheckFilterEnable starts one asynchronous check per image
 * layer. Each result is marshalled to the dispatcher and ignored if a newer check has begun since.
 * The cached flag feeds CanEnableFilter and GetFilterApplicable, and the event fires only when
 * that flag changes.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.Filters.Models;
using System;
using System.Linq;

namespace Sydalin4.Filters.Models.Filters
{
	public class SkinEnhancerFilterModel : FilterModel
	{
		private bool _hasSkin;
		/// <summary>
		/// This counter increases on every check, so that callbacks from older checks can recognise
		/// that they are stale.
		/// </summary>
		private int _checkVersion;
		private readonly IDispatcher _dispatcher;

		public SkinEnhancerFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
			IRenderManager renderManager, IEffectsFactory effectsFactory, IDispatcher dispatcher)
			: base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
			_dispatcher = dispatcher;
		}

		public override void SetDocument(IImageDocument document)
		{
			_hasSkin = false;
			base.SetDocument(document);
		}

		public override void CheckFilterEnable(IImageDocument document)
		{
			CheckHasSkin(document);
		}

		public override bool CanEnableFilter => _hasSkin;

		public override event Action<bool> FilterApplicableChanged;

		protected override bool GetFilterApplicable()
		{
			return _hasSkin;
		}

		private void CheckHasSkin(IImageDocument document)
		{
			// The flag resets silently, so the first positive result of the new check raises the
			// event.
			_hasSkin = false;
			// The version is taken before the null guard, so even a check on a missing document
			// invalidates results that are still pending.
			var version = ++_checkVersion;
			if (document?.Layers == null)
			{
				return;
			}

			var layers = document.Layers.ToList();

			// The loop walks from the current layer's index down to 0; if the current layer is not
			// in the list, FindIndex returns -1 and no check starts.
			for (var i = layers.FindIndex(x => x.ID == document.CurrentLayer.ID); i >= 0; i--)
			{
				if (layers[i].LayerType == Common.Infrastructure.Enums.LayerTypeEnum.Image)
				{
					// Each photo layer runs its own check; results arrive on the UI thread in
					// completion order, and any one of the latest check that finds skin sets the flag.
					document.LayersManager.GetLayerHasSkinAsync(document, layers[i].ID)
						.ContinueWith(r => _dispatcher.InvokeAsync(() =>
						{
							if (version == _checkVersion)
							{
								// The flag is OR-ed, so once true it stays true for this version;
								// for example, results false, true, false give false, then true
								// once, then no further change.
								RaiseIsApplicableChanged(_hasSkin || r.Result);
							}
						}));
				}
			}
		}

		private void RaiseIsApplicableChanged(bool result)
		{
			// The event is raised only on a transition, so several positive layers together notify
			// once.
			if (_hasSkin != result)
			{
				_hasSkin = result;
				FilterApplicableChanged?.Invoke(_hasSkin);
			}
		}
	}
}

/*
 * Filter model that adds a LUT loader bound to the filter's "Texture" optional data at the top of
 * its items. The loader is rebuilt on each item request, and the latest one is reset whenever the
 * filter is reset or deleted.
 */
using System;
using Common.Core.Filters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.MVVM;
using Sydalin.Filters.Models;
using Sydalin.Filters.Models.Effects;
using Sydalin.Filters.ViewModels.BaseEffects;
using System.Collections.Generic;

namespace Sydalin4.Filters.Models.Filters
{
	internal class LutMappingFilterModel : FilterModel
	{
		/// <summary>
		/// Holds the loader from the most recent GetFilterItems call, and stays null until the
		/// first call.
		/// </summary>
		private LutLoaderViewModel _lutLoaderViewModel;

		public LutMappingFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory) : base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
		}

		public override void Reset()
		{
			base.Reset();
			// The null check covers a reset that happens before any items have been built.
			_lutLoaderViewModel?.Reset();
		}

		public override void Delete()
		{
			base.Delete();
			_lutLoaderViewModel?.Reset();
		}

		public override List<ObservableItem> GetFilterItems()
		{
			var items = base.GetFilterItems();
			var textureModel = GetTextureModel();

			// A new loader replaces the field on each call, so Reset and Delete affect only the
			// most recently displayed one.
			_lutLoaderViewModel = new LutLoaderViewModel(textureModel, false);
			items.Insert(0, _lutLoaderViewModel);
			return items;
		}

		private OptionalDataModel<string> GetTextureModel()
		{
			// Throws when the filter has no "Texture" data, so item building fails instead of
			// creating a loader with no source.
			var textureModel = this.GetOptionalData<string>("Texture");
			if (textureModel is null)
			{
				throw new Exception($"textureModel is null in {nameof(LutMappingFilterModel)}");
			}

			return textureModel;
		}
	}
}

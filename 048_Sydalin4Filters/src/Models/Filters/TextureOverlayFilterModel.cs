/*
 * Filter model for texture overlay in which a texture loader comes first, and every other item is
 * wrapped so that it is enabled only while the loader has an image. The loader is created once in
 * the constructor from the "Texture" optional data. The basic items also gain a blend-mode entry,
 * and the advanced items receive the same wrapping.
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
using Sydalin4.Filters.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace Sydalin4.Filters.Models.Filters
{
	public class TextureOverlayFilterModel : FilterModel
	{
		/// <summary>
		/// The index is applied to the base list before the loader is added, so the blend-mode item
		/// ends up at index 5 of the returned list.
		/// </summary>
		private const int BlendModePosition = 4;
		private const int TextureLoaderPosition = 0;

		private readonly TextureLoaderViewModel _loaderViewModel;

		public TextureOverlayFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
			IRenderManager renderManager, IEffectsFactory effectsFactory)
			: base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
			// The constructor throws if the filter has no "Texture" data, so this model cannot
			// exist without one.
			_loaderViewModel = new TextureLoaderViewModel(GetTextureModel());
		}

		public override List<ObservableItem> GetFilterItems()
		{
			var items = base.GetFilterItems();

			var blendModelavigation = new FilterBlendModeViewModel(this);
			items.Insert(BlendModePosition, blendModelavigation);

			// Wrapping happens before the loader is inserted, so the loader itself is never
			// disabled by its own image state.
			var itemsList = items.Select(x => WrapItem(x, _loaderViewModel)).ToList();
			itemsList.Insert(TextureLoaderPosition, _loaderViewModel);
			return itemsList;
		}

		public override List<ObservableItem> GetFilterItemsAdvanced()
		{
			return base.GetFilterItemsAdvanced().Select(x => WrapItem(x, _loaderViewModel)).ToList();
		}

		private OptionalDataModel<string> GetTextureModel()
		{
			var textureModel = this.GetOptionalData<string>("Texture");
			if (textureModel is null)
			{
				throw new Exception($"textureModel is null in {nameof(TextureOverlayFilterModel)}");
			}

			return textureModel;
		}

		private ObservableItem WrapItem(ObservableItem item, TextureLoaderViewModel loader)
		{
			// The condition is evaluated on demand, so the enabled state follows the loader's
			// current Image.
			var wrapper = new ConditionalEnabledItemWrapper(item, () => loader.Image != null);
			// The weak event manager re-evaluates the wrapper only when Image changes, and it does
			// not keep the wrapper alive by itself.
			PropertyChangedEventManager.AddHandler(loader, wrapper.OnTargetPropertyUpdated, nameof(loader.Image));
			return wrapper;
		}
	}
}

/*
 * Black-and-white filter model whose on/off state is the "Apply" effect, shown as a check button
 * at the top of the item list instead of a slider. The button is created lazily and kept in step
 * with the effect. It is reloaded from the effect on reset and on document checks, and forced on
 * after a real effect change or mask preparation. It is turned off on delete.
 */
using Common.Core.Filters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.MVVM;
using Sydalin.Filters.Models;
using Sydalin.Filters.Models.Effects;
using Sydalin4.Filters.ViewModels.Buttons;
using System.Collections.Generic;

namespace Sydalin4.Filters.Models.Filters
{
	internal class BWConversionFilterModel : FilterModel
	{
		private const string ApplyEffectName = "Apply";

		private EffectModel _applyModel;
		private EnableBWButtonViewModel _button;

		/// <summary>
		/// The first access creates the button, and that reads the "Apply" effect's current value;
		/// every later call returns the same instance.
		/// </summary>
		private EnableBWButtonViewModel EnableButton => _button ??
		                                                (_button =
			                                                new EnableBWButtonViewModel(GetEffect(ApplyEffectName)));

		private EffectModel ApplyModel => _applyModel ?? (_applyModel = GetEffect(ApplyEffectName));

		public BWConversionFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
			IRenderManager renderManager, IEffectsFactory effectsFactory)
			: base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
		}

		public override List<ObservableItem> GetFilterItems()
		{
			var items = base.GetFilterItems();
			items.Insert(0, EnableButton);
			return items;
		}

		/// <summary>
		/// Only the document is stored here; the button is then re-read from the "Apply" value of
		/// that document's state.
		/// </summary>
		public override void CheckFilterEnable(IImageDocument document)
		{
			base.SetDocument(document);
			EnableButton.Reinit();
		}

		public override void UpdateEffect(IEffectDTO effect)
		{
			// The changed flag is read before the base update, so the check reflects the incoming
			// DTO rather than the already-applied state.
			var isChanged = effect.IsEffectChanged();
			base.UpdateEffect(effect);
			if (isChanged)
			{
				EnableButton.SetEnabled(true);
			}
		}

		public override void PrepareModelForEditMask()
		{
			base.PrepareModelForEditMask();
			EnableButton.SetEnabled(true);
		}

		public override void Reset()
		{
			base.Reset();
			EnableButton.Reinit();
		}

		public override void Delete()
		{
			base.Delete();
			EnableButton?.SetEnabled(false);
		}

		protected override bool CheckCondition(IEffectModel effectModel)
		{
			// Leaves "Apply" out of the base-generated items, because the check button inserted at
			// index 0 already stands for it.
			return base.CheckCondition(effectModel) && effectModel.ParamName != ApplyEffectName;
		}
	}
}

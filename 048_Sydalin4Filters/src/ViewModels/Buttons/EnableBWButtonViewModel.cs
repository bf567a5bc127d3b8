/*
 * Check button that mirrors a numeric effect as on (1.0) or off (0.0). It writes to the effect
 * only when the value differs, and it leaves the brush view when switched off.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Sydalin.Filters.Models;

namespace Sydalin4.Filters.ViewModels.Buttons
{
	internal class EnableBWButtonViewModel : CheckButtonViewModel
	{
		private readonly EffectModel _effectModel;

		public EnableBWButtonViewModel(EffectModel effectModel)
			: base("Convert to B&W".Translate())
		{
			_effectModel = effectModel;
			Reinit();
		}

		public void Reinit()
		{
			// The double overload is used here, so the effect's current value is kept and only the
			// check state is resynchronised.
			SetEnabled(_effectModel.Value);
		}

		public void SetEnabled(bool isEnabled)
		{
			var newValue = isEnabled ? 1.0 : 0.0;
			SetEnabled(newValue);
		}

		protected override void CheckCommandExecute()
		{
			// Any value close to 1.0 toggles to 0.0; any other value, for example 0.4, toggles to
			// 1.0.
			var newValue = _effectModel.Value.IsCloseTo(1.0) ? 0.0 : 1.0;
			ExitBrushModeIfNeed(newValue);
			SetEnabled(newValue);
		}

		private void SetEnabled(double newValue)
		{
			// The tolerance check avoids a redundant update, and with it a re-render, when the
			// value already matches.
			if (_effectModel.Value.IsNotCloseTo(newValue))
			{
				_effectModel.UpdateValue(newValue, true);
			}

			// The check state is always read back from the effect, so it shows what the effect
			// actually holds.
			IsChecked = _effectModel.Value.ToBool();
		}

		private static void ExitBrushModeIfNeed(double newValue)
		{
			if (!newValue.ToBool())
			{
				NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.None);
			}
		}
	}
}

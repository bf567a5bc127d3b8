/*
 * Binds an on/off button to an effect's value: clicks write 1 or 0, and ValueChanged keeps
 * IsChecked current.
 */
using Sydalin.Filters.Models;
using Common.Infrastructure.Extensions;

namespace Sydalin4.Filters.ViewModels.Buttons
{
	public class ToggleButtonViewModel : CheckButtonViewModel
	{
		private readonly EffectModel _effectModel;

		public ToggleButtonViewModel(EffectModel effectModel) : base(effectModel.Name)
		{
			_effectModel = effectModel;
			
			effectModel.ValueChanged += UpdateIsChecked;
			Reinit();
		}

		protected override void CheckCommandExecute()
		{
			// Only a value close to 1.0 turns into 0; any other value, e.g. 0.5, becomes 1.
			int value = _effectModel.Value.IsCloseTo(1.0) ? 0 : 1;
			_effectModel.UpdateValue(value);
			UpdateIsChecked();
		}

		public void Reinit()
		{
			UpdateIsChecked();
		}

		private void UpdateIsChecked()
		{
			IsChecked = _effectModel.Value.ToBool();
		}
	}
}

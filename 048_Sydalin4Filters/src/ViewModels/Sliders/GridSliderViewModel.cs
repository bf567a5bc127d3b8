/*
 * Slider that adds a lazily created manipulation command; a true or false argument is published as
 * a ShowGridLines event, and null is ignored.
 */
using Common.Filters.Interfaces;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Sydalin.Filters.ViewModels.BaseEffects;
using Prism.Commands;

namespace Sydalin4.Filters.ViewModels.Sliders
{
	public class GridSliderViewModel : SliderViewModel
	{
		protected DelegateCommand<bool?> _manipulationCommand;

		public GridSliderViewModel(ISliderEffectModel effect) : base(effect)
		{
			
		}

		public virtual DelegateCommand<bool?> ManipulationCommand
		{
			get
			{
				if (_manipulationCommand == null)
				{
					_manipulationCommand = new DelegateCommand<bool?>(ManipulationCommandExecute);
				}
				return _manipulationCommand;
			}
			// Derived classes can replace the command; replacing it raises a change so that
			// bindings pick up the new one.
			protected set
			{
				_manipulationCommand = value;
				RaisePropertyChanged(nameof(ManipulationCommand));
			}
		}

		protected virtual void ManipulationCommandExecute(bool? value)
		{
			if (value.HasValue)
			{
				EventContainer.EventInstance.EventAggregator.GetEvent<ShowGridLines>().Publish((bool)value);
			}
		}
	}
}

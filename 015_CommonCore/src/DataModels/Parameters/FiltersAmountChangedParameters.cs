/*
 * Carries a layer and the new amount of its filters.
 */
using Common.Core.Interfaces;

namespace Common.Core.DataModels.Parameters
{
	public class FiltersAmountChangedParameters
	{
		public ILayer Layer { get; set; }
		public double Amount { get; set; }

		public FiltersAmountChangedParameters(ILayer layer, double amount)
		{
			this.Layer = layer;
			Amount = amount;
		}
	}
}

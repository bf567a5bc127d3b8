/*
 * Carries the new value and the type of a develop parameter that changed.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels.Parameters
{
	public class DevelopParametersChangedParameters
	{
		public double Value { get; set; }
		public DevelopParametersEnum Type { get; set; }

		public DevelopParametersChangedParameters(double value, DevelopParametersEnum type)
		{
			Value = value;
			Type = type;
		}
	}
}

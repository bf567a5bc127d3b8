/*
 * Carries the UUID of an added preset.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
	public class PresetAddedParamters
	{
		public string Uuid { get; private set; }

		public PresetAddedParamters(IFiltersGroupDTO preset)
		{
			// The UUID is read once here, and a null preset throws.
			Uuid = preset.Uuid;
		}
	}
}

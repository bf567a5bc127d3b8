/*
 * Carries a layer ID and its new name, both fixed once constructed.
 */
namespace Common.Core.DataModels.Parameters
{
	public class LayerNameChangedParameters
	{
		public uint LayerId { get; private set; }
		public string Name { get; private set; }

		public LayerNameChangedParameters(uint layerId, string name)
		{
			LayerId = layerId;
			Name = name;
		}
	}
}

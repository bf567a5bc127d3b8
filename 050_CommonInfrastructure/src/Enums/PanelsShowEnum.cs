/*
 * Names two panels, with RightPanel as 0 and PresetsPanel as 1.
 */
namespace Common.Infrastructure.Enums
{
	public enum PanelsShowEnum
	{
		RightPanel,
		PresetsPanel
	}
}

namespace Common.Infrastructure.DataModels.Export.Enums
{
	using System;

	/// <summary>
	/// The ColorDepths
	/// </summary>
	[Serializable]
	public enum ColorDepths
	{
		/// <summary>
		/// The 8bpp
		/// </summary>
		Bpp8,

		/// <summary>
		/// The 16bpp
		/// </summary>
		Bpp16
	}
}

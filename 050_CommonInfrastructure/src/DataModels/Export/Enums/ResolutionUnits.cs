namespace Common.Infrastructure.DataModels.Export.Enums
{
	using System;

	/// <summary>
	/// The ResolutionUnits
	/// </summary>
	[Serializable]
	public enum ResolutionUnits
	{
		/// <summary>
		/// The pixels per inch
		/// </summary>
		PixelsPerInch,

		/// <summary>
		/// The pixels per centimetre
		/// </summary>
		PixelsPerCentimetre
	}
}

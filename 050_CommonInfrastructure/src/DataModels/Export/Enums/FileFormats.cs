namespace Common.Infrastructure.DataModels.Export.Enums
{
	using System;

	/// <summary>
	/// Class FileFormats.
	/// </summary>
	[Serializable]
	public enum FileFormats
	{
		/// <summary>
		/// The jpeg
		/// </summary>
		JPEG,
		/// <summary>
		/// The jpeg 2000
		/// </summary>
		JPEG_2000,
		/// <summary>
		/// The png
		/// </summary>
		PNG,
		/// <summary>
		/// The tiff
		/// </summary>
		TIFF,
		/// <summary>
		/// The PSD
		/// </summary>
		PSD,
		/// <summary>
		/// The PDF
		/// </summary>
		PDF
	}
}

namespace Common.Infrastructure.DataModels.Export.Enums
{
	using System;

	/// <summary>
	/// The ColorSpaces
	/// </summary>
	[Serializable]
	public enum ColorSpaces
	{
		/// <summary>
		/// The s RGB
		/// </summary>
		sRGB,

		/// <summary>
		/// The Adobe RGB
		/// </summary>
		AdobeRGB,

		/// <summary>
		/// The pro photo RGB
		/// </summary>
		ProPhotoRGB
	}
}

namespace Common.Infrastructure.DataModels.Export.Enums
{
	using System;

	/// <summary>
	/// The CompressionTypes
	/// </summary>
	[Serializable]
	public enum CompressionTypes
	{
		/// <summary>
		/// The none
		/// </summary>
		None,
		/// <summary>
		/// The lzw
		/// </summary>
		LZW,

		/// <summary>
		/// The pack bits
		/// </summary>
		PackBits
	}
}

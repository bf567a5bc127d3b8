namespace Common.Infrastructure.DataModels.Export.Enums
{
	using System;

	/// <summary>
	/// The SharpenTypes
	/// </summary>
	[Serializable]
	public enum SharpenTypes
	{
		/// <summary>
		/// The none
		/// </summary>
		None,

		/// <summary>
		/// The low
		/// </summary>
		Low,

		/// <summary>
		/// The medium
		/// </summary>
		Medium,

		/// <summary>
		/// The high
		/// </summary>
		High
	}
}

namespace Common.Infrastructure.DataModels.Export.Enums
{
	/// <summary>
	/// The ResizeTypes
	/// </summary>
	public enum ResizeTypes
	{
		/// <summary>
		/// The actual size
		/// </summary>
		ActualSize,

		/// <summary>
		/// The long edge
		/// </summary>
		LongEdge,

		/// <summary>
		/// The short edge
		/// </summary>
		ShortEdge,

		/// <summary>
		/// The explicit dimensions
		/// </summary>
		ExplicitDimensions
	}
}

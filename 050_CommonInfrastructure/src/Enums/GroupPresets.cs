namespace Common.Infrastructure.Enums
{
	/// <summary>
	/// Mirrors GroupPreset.h
	/// </summary>
	public enum GroupPresets
	{
		/// <summary>
		/// Mirrors EPG_ALL_PRESETS
		/// </summary>
		All = 1,

		/// <summary>
		/// Mirrors EPG_USER_PRESETS
		/// </summary>
		User = 2,

		/// <summary>
		/// Mirrors EPG_FAVORITE_PRESETS
		/// </summary>
		Favorite = 3,

        /// <summary>
        /// Mirrors EPG_MORE_PRESETS
        /// </summary>
        More,

        /// <summary>
        /// A built-in group of the Aurora HDR edition; no group of this program has the id.
        /// </summary>
        WildAurora = 100
	}
}

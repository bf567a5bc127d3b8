/*
 * The original file name and the set of cached file names that a history step uses.
 */
using System.Collections.Generic;

namespace Common.Core.DataModels.History
{
	public class ResourcesInfo
	{
		public string OriginalFileName { get; }
		public HashSet<string> CachedFilesNames { get; }

		public ResourcesInfo(string originalFileName, IEnumerable<string> cachedFilesNames)
		{
			// Null inputs become an empty name and an empty set, so readers never get null.
			OriginalFileName = originalFileName ?? string.Empty;
			// The set is built from the input, so duplicate names collapse and later changes to
			// the input sequence do not show here.
			CachedFilesNames = cachedFilesNames != null ? new HashSet<string>(cachedFilesNames) : new HashSet<string>();
		}
	}
}

/*
 * Swaps every backslash for a slash or the reverse, so C:\a\b becomes C:/a/b; a null path throws
 * NullReferenceException.
 */
using System;

namespace DBCoreWinWrapper
{
	internal class PathConverter
	{
		public static string ToUnix(string windowsPath)
		{
			return windowsPath.Replace('\\', '/');
		}

		public static string ToWindows(string unixPath)
		{
			return unixPath.Replace('/', '\\');
		}
	}
}

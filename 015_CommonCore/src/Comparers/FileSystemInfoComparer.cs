/*
 * Orders file system entries by full path, compared ordinally and ignoring case; a null entry
 * sorts before any non-null one.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common.Core.Comparers
{
	public class FileSystemInfoComparer<T> : IComparer<T>
		where T: FileSystemInfo
	{
		public int Compare(T x, T y)
		{
			return String.Compare(x?.FullName, y?.FullName, StringComparison.OrdinalIgnoreCase);
		}
	}
}

/*
 * Pairs an import index with its import date value; the internal fields let code in this assembly
 * set them directly, bypassing the properties.
 */
using System;

namespace DBCoreWinWrapper
{
	public class DBImportInformationWrapper
	{
		internal int index;

		internal long unixImportDate;

		public int Index
		{
			get
			{
				return this.index;
			}
			set
			{
				this.index = value;
			}
		}

		public long UnixImportDate
		{
			get
			{
				return this.unixImportDate;
			}
			set
			{
				this.unixImportDate = value;
			}
		}

		public DBImportInformationWrapper(int importIndex, long importDate)
		{
			this.index = importIndex;
			this.unixImportDate = importDate;
		}
	}
}

/*
 * Owns the native reactor handle, and its disposal closes the reactor, resets the handle and
 * finally disposes it; the helpers here create image ids and destination file paths.
 */
using System;
using System.Runtime.InteropServices;
using DBCoreWinWrapper;

namespace DBCoreWinWrapper
{
	public partial class DBReactorWrapper : IDisposable
	{
		public readonly ReactorHandle _dbReactor;

		private ImageToPathLinker _imageToPathLinker;

		private int _appMajorVersion;

		private FoldersCreator _foldersCreator;

		private ImageAttributesReactorWrapper _imageAttributesReactorWrapper;
		
		private FavoriteAliasesReactor _favoriteAliasesReactor;

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// Close runs before reset; if Close throws, reset is skipped but the finally
					// still disposes the handle.
					Close();
					this._dbReactor.reset();
				}
				finally
				{
					this._dbReactor.Dispose();
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public unsafe void Close()
		{
			this._dbReactor.op_MemberSelection()->Close();
		}

		public IDBImageWrapper AddImage(ValueType args)
		{
			// An uppercased GUID in the default 36-character hyphenated form, passed with args to
			// the overload that takes an id string.
			string text = Guid.NewGuid().ToString().ToUpper();
			return AddImage(text, args);
		}

		private static string GenerateNewFilePath(string fullFilePath, string destFolderPath)
		{
			// Only backslashes count: for C:\a\b.jpg and D:\x the index is 4, the name becomes
			// b.jpg and the result is D:\x\b.jpg; with no backslash the whole input is used as the
			// name.
			int separatorIndex = fullFilePath.LastIndexOf("\\");
			string fileName = fullFilePath;
			if (-1 != separatorIndex)
			{
				fileName = fullFilePath.Remove(0, separatorIndex + 1);
			}
			return destFolderPath + "\\" + fileName;
		}
	}
}

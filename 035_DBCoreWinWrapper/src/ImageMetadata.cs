/*
 * Read-only bundle of an image's exiv attributes, file information and pixel size, all fixed at
 * construction.
 */
using System.IO;

namespace DBCoreWinWrapper
{
	public class ImageMetadata
	{
		private DBExivImgAttribWrapper _attributes;

		private FileInfo _fileInfo;

		private int _width;

		private int _height;

		public DBExivImgAttribWrapper Attributes
		{
			get
			{
				return this._attributes;
			}
		}

		public FileInfo FileInfo
		{
			get
			{
				return this._fileInfo;
			}
		}

		public int Width
		{
			get
			{
				return this._width;
			}
		}

		public int Height
		{
			get
			{
				return this._height;
			}
		}

		public ImageMetadata(DBExivImgAttribWrapper attributes, FileInfo fileInfo, long width, long height)
		{
			this._attributes = attributes;
			this._fileInfo = fileInfo;
			// Width and height arrive as long and are narrowed to int; in the default unchecked
			// context, values above int.MaxValue wrap around.
			this._width = (int)width;
			this._height = (int)height;
		}
	}
}

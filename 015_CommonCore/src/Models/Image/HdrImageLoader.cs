/*
 * Merges several images, given as path and float pairs, into one HDR image through HdrWrapper, and
 * then builds that image's info. LoadImage must run before CreateImageInfo, because it stores the
 * pairs that CreateImageInfo reads later. Image and MiddleImage simply pass through the wrapper's
 * results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.MiplModels;
using MiplWrapper;
using Unity;

namespace Common.Core.Models.Image
{
	public class HdrImageLoader
	{
		private List<KeyValuePair<string, float>> _paths;
		private readonly HdrWrapper _hdrWrapper;

		public IMiplImage Image
		{
			get { return _hdrWrapper.MiplImage; }
		}

		public MiplImageData MiddleImage
		{
			get { return _hdrWrapper.MiplMiddle; }
		}

		[InjectionConstructor]
		public HdrImageLoader(IResultFactory factory, IConvertImageHelper helper, IExifLoader exifLoader)
		{
			_hdrWrapper = new HdrWrapper(factory, helper, exifLoader);
		}

		public void LoadImage(List<KeyValuePair<string, float>> paths, HDRSettingWrapper settings, System.Action<int> makeHDRStatus)
		{
			_paths = paths;
			// The callback is attached to the wrapper's status event and receives its int progress
			// reports while the merge runs.
			_hdrWrapper.MakeHDRStatus += makeHDRStatus;
			// This changes the caller's settings object itself, so the caller still sees fullOpen
			// as false after the call.
			settings.fullOpen = false;
			// Only the path strings reach the merge, while the float values stay in _paths for
			// CreateImageInfo.
			_hdrWrapper.MakeHDR(paths.Select(item => item.Key).ToArray(),	settings);
		}

		public ImageInfo CreateImageInfo(CancellationToken token)
		{
			var imageInfoModel = new ImageInfoModel();
			var imageInfo = imageInfoModel.GetImageInfo(_paths, Image, token);
			// An empty list keeps the depth from GetImageInfo, and one non-empty path reads its
			// depth from the file. Two or more paths report a merged depth of 32, so three images
			// give ColorDepth 32.
			if (_paths.Count > 0)
			{
				if (_paths.Count == 1)
				{
					if (!string.IsNullOrEmpty(_paths.FirstOrDefault().Key))
					{
						imageInfo.ColorDepth = _hdrWrapper.GetColorDepth(_paths.FirstOrDefault().Key);
					}
				}
				else
				{
					imageInfo.ColorDepth = 32;
				}
			}
			return imageInfo;
		}
	}
}

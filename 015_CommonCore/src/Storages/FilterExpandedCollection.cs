/*
 * Keeps registered data for each filter in three static stores, one for each EffectInfoTypeEnum
 * kind (Normal, Raw and Img). When a value is asked for by key, it picks one of these stores.
 * Callers register data through AddFilterExpandedData before any lookup can find it. A lookup
 * finds the layer, chooses a store from the layer's type and raw flag, and reads the key from that
 * store's dictionary. The stores are plain static dictionaries shared by all callers.
 */
#region [Using directives]

using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Models.Filters;
using Common.Infrastructure.Enums;

#endregion
namespace Common.Core.Storages
{
	/// <summary>
	/// A collection of filter parameters processed by non-standard methods.
	/// </summary>
	public static class FilterExpandedCollection
	{
		#region [Fields]

		/// <summary>
		/// Only stored objects that are Dictionary&lt;string, object&gt; can be read back by key;
		/// any other object is kept but treated as absent by lookups.
		/// </summary>
		private static readonly Dictionary<FilterType, object> _data = new Dictionary<FilterType, object>();

		private static readonly Dictionary<FilterType, object> _dataRaw = new Dictionary<FilterType, object>();

		private static readonly Dictionary<FilterType, object> _dataImg = new Dictionary<FilterType, object>();

		#endregion

		#region [Methods]

		public static void AddFilterExpandedData(FilterType filterType, object data, EffectInfoTypeEnum dataType)
		{
			switch (dataType)
			{
				case EffectInfoTypeEnum.Normal:
					// The first registration wins: a later call for the same filter type and kind
					// does not replace the stored object. Any other dataType value changes no
					// store.
					if (!_data.ContainsKey(filterType))
					{
						_data.Add(filterType, data);
					}

					break;

				case EffectInfoTypeEnum.Raw:
					if (!_dataRaw.ContainsKey(filterType))
					{
						_dataRaw.Add(filterType, data);
					}

					break;

				case EffectInfoTypeEnum.Img:
					if (!_dataImg.ContainsKey(filterType))
					{
						_dataImg.Add(filterType, data);
					}

					break;
			}
		}

		public static object GetFilterExpandedData(IImageDocument document, uint layerId, FilterType filterType, string key)
		{
			// A null document or a null layer list gives null rather than throwing, and only the
			// first layer with the ID is used.
			var layer = document?.Layers?.Find((x) => x.ID == layerId);

			if (layer == null)
			{
				return null;
			}

			return GetFilterExpandedData(layer.LayerType, layer.IsRaw, filterType, key);
		}

		public static object GetFilterExpandedData(LayerTypeEnum layerType, bool isRaw, FilterType filterType, string key)
		{
			var extendedFilterType = GetFilterTypeForExpandedData(key, filterType);

			var layerData = GetFilterExpandedData(extendedFilterType, EffectInfoTypeEnum.Normal) as Dictionary<string, object>;

			var rawData = GetFilterExpandedData(extendedFilterType, EffectInfoTypeEnum.Raw) as Dictionary<string, object>;

			var imgData = GetFilterExpandedData(extendedFilterType, EffectInfoTypeEnum.Img) as Dictionary<string, object>;

			Dictionary<string, object> targetSource;

			// Adjustment layers read only the Normal store. Other layers take the most specific
			// store that holds a dictionary: Raw, then Img, then Normal for a raw layer, and Img
			// then Normal otherwise. The fallback works per store, not per key, so if a Raw
			// dictionary exists but lacks the key, the result is null even when Img has it.
			if (layerType == LayerTypeEnum.Adjustment)
			{
				targetSource = layerData;
			}
			else
			{
				if (isRaw)
				{
					targetSource = rawData ?? imgData ?? layerData;
				}
				else
				{
					targetSource = imgData ?? layerData;
				}
			}

			object requestedValue = null;

			// A missing key or no usable store yields null; a null key throws from the dictionary
			// when a store was found.
			targetSource?.TryGetValue(key, out requestedValue);

			return requestedValue;
		}

		/// <summary>
		/// Presets data for the LUT mapping filter is registered under FilterType.Presets, so the
		/// key "Presets" with LUTMappingEffect is redirected there; every other pair keeps its
		/// filter type.
		/// </summary>
		private static FilterType GetFilterTypeForExpandedData(string key, FilterType filterType)
		{
			if (key == "Presets" && filterType == FilterType.LUTMappingEffect)
			{
				return FilterType.Presets;
			}

			return filterType;
		}

		private static object GetFilterExpandedData(FilterType filterType, EffectInfoTypeEnum dataType)
		{
			object data = null;

			switch (dataType)
			{
				case EffectInfoTypeEnum.Normal:
					if (_data.ContainsKey(filterType))
					{
						data = _data[filterType];
					}

					break;

				case EffectInfoTypeEnum.Raw:
					if (_dataRaw.ContainsKey(filterType))
					{
						data = _dataRaw[filterType];
					}

					break;

				case EffectInfoTypeEnum.Img:
					if (_dataImg.ContainsKey(filterType))
					{
						data = _dataImg[filterType];
					}

					break;
			}

			return data;
		}

		#endregion
	}
}

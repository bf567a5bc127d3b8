/*
 * Loads the filter catalogue from a plist supplied as bytes and answers lookups of adjustment
 * layer descriptions by identifier. Load must run before any lookup: it parses the root
 * dictionary, and the effects info parser returns all layer infos while filling the category list
 * through an out parameter. Until Load runs, AllLayerInfos is null.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Filters
{
	public class FiltersInfo : IFiltersInfo
	{
		private readonly IFiltersInfoProvider _filtersInfoProvider;
		private readonly IEffectsInfoParser _effectsInfoParser;

		public IReadOnlyCollection<AdjustmentLayerInfo> AllLayerInfos { get; private set; }

		public IReadOnlyCollection<CategoryInfo> CategoryInfo { get; private set; }

		public FiltersInfo(IFiltersInfoProvider filtersInfoProvider, IEffectsInfoParser effectsInfoParser)
		{
			_filtersInfoProvider = filtersInfoProvider;
			_effectsInfoParser = effectsInfoParser;
		}

		public void Load()
		{
			using (var memoryStream = new MemoryStream(_filtersInfoProvider.GetFiltersInfo()))
			{
				var rootNode = PList.Load(memoryStream) as DictionaryNode;
				List<CategoryInfo> categoryInfoList;
                AllLayerInfos = _effectsInfoParser.GetCategoriesInfo(rootNode, out categoryInfoList);
				CategoryInfo = categoryInfoList;
			}
		}

		/// <summary>
		/// Searches only the top-level layers, unlike GetAdjustmentLayerInfo.
		/// </summary>
		public AdjustmentLayerInfo GetAdjustmentLayerInfoByFilterName(string filterName)
		{
			return AllLayerInfos.FirstOrDefault(y => y.Identifier == filterName);
		}

		public AdjustmentLayerInfo GetAdjustmentLayerInfo(FilterType filterType)
		{
			// The enum's description string serves as the identifier.
			return GetAdjustmentLayerInfo(filterType.GetDescription());
		}

		/// <summary>
		/// Searches depth-first over three levels (each top layer, its children, then their
		/// children) and returns the first identifier match, or null; deeper levels are not
		/// searched.
		/// </summary>
		public AdjustmentLayerInfo GetAdjustmentLayerInfo(string filterIdentifier)
		{
			foreach (var layer in AllLayerInfos)
			{
				if (layer.Identifier == filterIdentifier)
				{
					return layer;
				}

				if (layer.Child != null)
				{
					foreach (var child in layer.Child)
					{
						if (child.Identifier == filterIdentifier)
						{
							return child;
						}

						var res = child.Child?.FirstOrDefault(x => x.Identifier == filterIdentifier);
						if (res != null)
						{
							return res;
						}
					}
				}
			}

			return null;
		}
	}
}

/*
 * Runs EffectParserModel three times over the same layer dictionary, once for each of the Effects,
 * EffectsRAW and EffectsIMG arrays, and exposes each variant's DTO list and expanded data side by
 * side. Each variant gets its own parser instance and therefore its own expanded dictionary, so a
 * key found in one variant never collides with the same key in another.
 */
using System.Collections.Generic;
using Common.Core.Containers;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using MiplWrapper;
using Common.Core.PlistParser;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Filters
{
	public class FilterParserModel
	{
		private FilterType _filterType;

		public List<IEffectDTO> EffectDTOList { get; private set; }
		public List<IEffectDTO> EffectRawDTOList { get; private set; }
		public List<IEffectDTO> EffectImgDTOList { get; private set; }
		public object ExpandedFilterData { get; private set; }
		public object ExpandedFilterDataRaw { get; private set; }
		public object ExpandedFilterDataImg { get; private set; }

		public FilterParserModel(DictionaryNode layerNode, FilterType filterType)
		{
			_filterType = filterType;

			var parser = new EffectParserModel(layerNode, _filterType, EffectInfoTypeEnum.Normal);
			EffectDTOList = parser.EffectDTOList;
			ExpandedFilterData = parser.ExpandedFilterData;

			parser = new EffectParserModel(layerNode, _filterType, EffectInfoTypeEnum.Raw);
			EffectRawDTOList = parser.EffectDTOList;
			ExpandedFilterDataRaw = parser.ExpandedFilterData;

			parser = new EffectParserModel(layerNode, _filterType, EffectInfoTypeEnum.Img);
			EffectImgDTOList = parser.EffectDTOList;
			ExpandedFilterDataImg = parser.ExpandedFilterData;
		}
	}
}

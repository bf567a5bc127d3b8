/*
 * Turns one effects array of a layer's plist dictionary into effect DTOs for the filter UI. It
 * pairs each effect's Mipl parameter definitions, looked up by the effect Identifier, with the
 * matching plist entries. Each parameter becomes either a discrete control (checkbox or combo box)
 * or a slider. Each also gets converter delegates between model values and Mipl values, linear by
 * NumberMultiplier or exponential for NonlinearForRaw parameters. All parsing runs inside the
 * constructor, and discrete value lists and presets are gathered into ExpandedFilterData, a
 * dictionary created on first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using Common.Core.Containers;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using MiplWrapper;
using Common.Core.PlistParser;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Filters
{
	/// <summary>
	/// Single-use parser: the constructor does all the work, so one instance holds the result for
	/// one layer and one effects variant.
	/// </summary>
	internal class EffectParserModel
	{
		private readonly FilterType _filterType;
		private readonly EffectInfoTypeEnum _effectInfoType;

		/// <summary>
		/// Custom numeric format with positive;negative;zero sections for history text: 5 gives
		/// "+5", -3 gives "-3", 0 gives "0", and fractions are rounded to whole numbers.
		/// </summary>
		private const string _historyValueFormat = "+0;-0;0";
		/// <summary>
		/// Keeps up to two decimals for Exposure: 0.5 gives "+0.5", -1.25 gives "-1.25".
		/// </summary>
		private const string _historyValueFormatExplosure = "+0.##;-0.##;0";

		/// <summary>
		/// Filled once in the constructor; an empty list, not null, when the layer has no array for
		/// the chosen variant.
		/// </summary>
		public List<IEffectDTO> EffectDTOList { get; private set; }
		/// <summary>
		/// Stays null until a discrete parameter or a Presets array is parsed, then holds a
		/// Dictionary&lt;string, object&gt; keyed by parameter name or "Presets".
		/// </summary>
		public object ExpandedFilterData { get; private set; }

		public EffectParserModel(DictionaryNode layerNode, FilterType filterType, EffectInfoTypeEnum effectInfoType)
		{
			_filterType = filterType;
			_effectInfoType = effectInfoType;
			// The fields must be set before parsing, because ParseParameter and ParsePresets
			// branch on _filterType.
			EffectDTOList = ParseEffectsParameters(layerNode, _effectInfoType);
		}
		/// <summary>
		/// Maps the variant to the key of its effects array in the layer dictionary; unknown values
		/// fall back to "Effects".
		/// </summary>
		private string GetEffectNodeName(EffectInfoTypeEnum type)
		{
			switch (type)
			{
				case EffectInfoTypeEnum.Normal:
					return "Effects";
				case EffectInfoTypeEnum.Raw:
					return "EffectsRAW";
				case EffectInfoTypeEnum.Img:
					return "EffectsIMG";
				default:
					return "Effects";
			}
		}
		private List<IEffectDTO> ParseEffectsParameters(DictionaryNode layerNode, EffectInfoTypeEnum type)
		{
			var effectNodeName = GetEffectNodeName(type);

			return ParseDefaultEffectsParameters(layerNode, effectNodeName);
		}

		/// <summary>
		/// Flattens the parsed DTOs of every sublayer's effects array into one list, in sublayer
		/// order and then effect order.
		/// </summary>
		private List<IEffectDTO> ParseHDRBasicEffectsParameters(DictionaryNode layerNode, string effectNodeName)
		{
			var res = new List<IEffectDTO>();
			var subLayerList = ParseArraySubLayers(layerNode, effectNodeName);
			if (subLayerList == null)
			{
				return res;
			}

			subLayerList.ForEach(x =>
			{
				foreach (var item in x)
				{
					res.AddRange(ParseEffect(item as DictionaryNode));
				}
			});
			return res;
		}

		/// <summary>
		/// Keeps one array per sublayer that is a dictionary and has the requested key; other
		/// sublayers are skipped, so the result may be empty.
		/// </summary>
		private static List<ArrayNode> ParseArraySubLayers(DictionaryNode filterNode, string effectNodeName)
		{
			var res = new List<ArrayNode>();
			foreach (var sublayer in filterNode.GetArrayNode("Sublayers"))
			{
				if (sublayer is DictionaryNode sublayerDict)
				{
					var effectArrayNode = sublayerDict.GetArrayNode(effectNodeName);
					if (effectArrayNode != null)
					{
						res.Add(effectArrayNode);
					}
				}
			}

			return res;
		}

		/// <summary>
		/// A missing effects array yields an empty list; otherwise the entries are parsed in plist
		/// order.
		/// </summary>
		private List<IEffectDTO> ParseDefaultEffectsParameters(DictionaryNode layerNode, string effectNodeName)
		{
			var res = new List<IEffectDTO>();
			var arrayNode = layerNode.GetArrayNode(effectNodeName);
			if (arrayNode == null)
			{
				return res;
			}

			foreach (var item in arrayNode)
			{
				res.AddRange(ParseEffect(item as DictionaryNode));
			}

			return res;
		}

		/// <summary>
		/// Builds one DTO per Mipl parameter of the effect, so the Mipl definition decides which
		/// parameters exist and plist entries without a Mipl counterpart are ignored. An identifier
		/// the factory does not know yields no DTOs, and its presets are not read.
		/// </summary>
		private List<IEffectDTO> ParseEffect(DictionaryNode node)
		{
			var result = new List<IEffectDTO>();
			var effectIdentifier = node.GetValueStringNode("Identifier");
			var effectMiplParameters = AppStorages.EffectParameterFactory.GetEffectParameters(effectIdentifier);
			if (effectMiplParameters == null)
			{
				return result;
			}

			var nodeParameters = node.GetDictionaryNode("Parameters");
			foreach (var miplParameter in effectMiplParameters)
			{
				DictionaryNode parameters = null;

				if (nodeParameters != null)
				{
					// Matches the plist entry by its key against the Mipl parameter name; with no
					// match, or a non-dictionary value, parameters stays null and is passed on as
					// is.
					parameters = nodeParameters.FirstOrDefault(y => y.Key == miplParameter.GetName()).Value as DictionaryNode;
				}

				result.Add(ParseParameter(miplParameter, parameters, effectIdentifier));
			}

			var arrayNodePresets = node.GetArrayNode("Presets");
			if (arrayNodePresets != null)
			{
				// Presets are parsed per effect but stored under the single "Presets" key, so only
				// the first effect with a Presets array counts and later ones are logged and
				// skipped.
				ParsePresets(arrayNodePresets);
			}

			return result;
		}

		/// <summary>
		/// Only the listed parameter names of these filter types get discrete parsing; every other
		/// parameter, and every parameter of other filter types, becomes a slider. Example: for
		/// CropAndRotate, FlipH is discrete while any other name takes the default path.
		/// </summary>
		private IEffectDTO ParseParameter(IMiplParameter miplParameter, DictionaryNode node, string effectIdentifier)
		{
			var name = miplParameter.GetName();

			switch (_filterType)
			{
				case FilterType.Clarity:
					return name == "EffectType" ? ParseParameterDiscreteValues(miplParameter, node, effectIdentifier) : ParseParameterDefault(miplParameter, node, effectIdentifier);
				case FilterType.Dehaze:
					return name == "FogType" ? ParseParameterDiscreteValues(miplParameter, node, effectIdentifier) : ParseParameterDefault(miplParameter, node, effectIdentifier);
				case FilterType.DreamBlur:
					return name == "TopColorEnabled" || name == "BottomColorEnabled" || name == "Preset" ? ParseParameterDiscreteValues(miplParameter, node, effectIdentifier) : ParseParameterDefault(miplParameter, node, effectIdentifier);
				case FilterType.FairyLights:
					return name == "OrtonType" ? ParseParameterDiscreteValues(miplParameter, node, effectIdentifier) : ParseParameterDefault(miplParameter, node, effectIdentifier);
				case FilterType.FallColor:
					return name == "PreserveLuminosity" ? ParseParameterDiscreteValues(miplParameter, node, effectIdentifier) : ParseParameterDefault(miplParameter, node, effectIdentifier);
				case FilterType.RemoveColorCast:
					return name == "RemovalMethod" ? ParseParameterDiscreteValues(miplParameter, node, effectIdentifier) : ParseParameterDefault(miplParameter, node, effectIdentifier);
				case FilterType.SoftFocus:
					return name == "SoftFocusType" ? ParseParameterDiscreteValues(miplParameter, node, effectIdentifier) : ParseParameterDefault(miplParameter, node, effectIdentifier);
				case FilterType.CropAndRotate:
					return name == "KeepAspectRatio" || name == "FlipH" || name == "FlipV" ? ParseParameterDiscreteValues(miplParameter, node, effectIdentifier) : ParseParameterDefault(miplParameter, node, effectIdentifier);
				default:
					return ParseParameterDefault(miplParameter, node, effectIdentifier);
			}
		}

		/// <summary>
		/// Parsing MiplParameter diserete values.
		/// </summary>
		/// <returns>Prepared EffectDTO discrete value.</returns>
		private IEffectDTO ParseParameterDiscreteValues(IMiplParameter miplParameter, DictionaryNode node, string effectIdentifier)
		{
			// Read before ParseCommonValues so the visible range is scaled by the same factor the
			// converters use.
			var multiplier = GetMultiplier(node);
			var effect = ParseCommonValues(miplParameter, node, effectIdentifier, multiplier);
			InitGetHistoryValueFunc(effect);

			// Get a collection of discrete values from the plist file.
			var discreteValues = PListParseHelper.GetListStringNode(PListParseHelper.GetArrayNode(node, "DiscreteValues"));
			// A parameter with its choices is a combo box, one without them is on or off.
			effect.EffectType = discreteValues.Count > 0 ? EffectType.Combobox : EffectType.Checkbox;
			// Adding a parametr to collection of parameters available in the constructor.
			AddToExpanded(effect.ParamName, discreteValues);

			// This multiplier used in the default cases of converters,
			// but for discrete values, we will not use Mipl 200 limits,
			// but 10 limits used for compatibility with the Plugin monitor.
			int coefDiscreteValues = 10;
			// Worked example: with multiplier 1, model 2 is sent to Mipl as 20 and Mipl 20 returns
			// as 2; with multiplier 2, model 4 maps to Mipl 20.
			effect.ConverterToMipl = (effectDTO) => (float)(effectDTO.Value / multiplier * coefDiscreteValues);
			effect.ConverterToModel = (miplValue, effectDTO) => miplValue * multiplier / coefDiscreteValues;

			// Converting the Xmp/Mipl value to the Model.
			var model = effect.ConverterToModel(miplParameter.GetDefaultValue(), effect);

			// A plist Value is taken as already in model units; the converted Mipl default is only
			// the fallback and the Default.
			var value = PListParseHelper.GetValue(node, "Value") ?? model;
			effect.Value = value;
			effect.Default = model;
			return effect;
		}

		/// <summary>
		/// Slider path: linear scaling by NumberMultiplier, unless the plist sets NonlinearForRaw,
		/// in which case ParseParameterNonLinearForRaw sets the converters, history text, range and
		/// values.
		/// </summary>
		private IEffectDTO ParseParameterDefault(IMiplParameter miplParameter, DictionaryNode node, string effectIdentifier)
		{
			var multiplier = GetMultiplier(node);
			var effect = ParseCommonValues(miplParameter, node, effectIdentifier, multiplier);
			effect.SliderBackgroundList = GetSliderBackground(node);

			InitGetHistoryValueFunc(effect);

			effect.IsNonLinearForRaw = node.GetValueBooleanNode("NonlinearForRaw");

			if (effect.IsNonLinearForRaw)
			{
				ParseParameterNonLinearForRaw(effect, node);
			}
			else
			{
				// Linear pair: model = Mipl * multiplier and Mipl = model / multiplier; multiplier
				// 100 turns Mipl 0.35 into model 35 and back.
				effect.ConverterToMipl = (effectDTO) => (float)ConverterToMipl(effectDTO, multiplier);
				effect.ConverterToModel = (miplValue, effectDTO) => ConverterToModel(miplValue, effectDTO, multiplier);
				// UI and model share units on this path, so ConverterToUI below passes the value
				// through unchanged.
				effect.ConverterFromUIToModel = null;
				effect.ConverterToUI = (modelValue, effectDTO) => modelValue;

				// A plist DefaultValue is used as is in model units; only the Mipl default goes
				// through the converter, so both fallbacks share one scale.
				var defaultValue = PListParseHelper.GetValue(node, "DefaultValue") ?? effect.ConverterToModel(miplParameter.GetDefaultValue(), effect);
				var value = PListParseHelper.GetValue(node, "Value") ?? defaultValue;
				effect.Value = value;
				effect.Default = defaultValue;
			}

			return effect;
		}

		/// <summary>
		/// The format is chosen once from the translated display name, so a translation that
		/// differs from "Exposure" gets the whole-number format.
		/// </summary>
		private void InitGetHistoryValueFunc(EffectDTO effect)
		{
			var format = effect.Name == "Exposure" ? _historyValueFormatExplosure : _historyValueFormat;
			effect.GetHistoryValue = (value) =>
			{
				return value.ToString(format);
			};
		}

		/// <summary>
		/// Sets up an exponential mapping between a model range of -100 to 100 and the Mipl range,
		/// with model 0 landing on DefaultForNonlinearRaw, or 0 when the plist omits it.
		/// </summary>
		private void ParseParameterNonLinearForRaw(EffectDTO effect, DictionaryNode node)
		{
			if (!effect.IsNonLinearForRaw)
			{
				throw new Exception("Wrong use of the converter ConverterNonLinearForRawToMipl");
			}

			var defaultForNonlinearRaw = PListParseHelper.GetValue(node, "DefaultForNonlinearRaw");
			if (defaultForNonlinearRaw.HasValue)
			{
				effect.DefaultForNonlinearRaw = defaultForNonlinearRaw.Value;
			}
			else
			{
				effect.DefaultForNonlinearRaw = 0;
			}

			// Captured before MinValue and MaxValue are rewritten below, so the converters keep
			// the scaled Mipl limits while the DTO ends up holding model limits.
			var min = effect.MinValue;
			var max = effect.MaxValue;

			effect.ConverterToMipl = (effectDTO) => (float)ConverterNonLinearForRawToMipl(effectDTO.Value, effectDTO.IsNonLinearForRaw, effect.DefaultForNonlinearRaw, min, max);
			effect.ConverterToModel = (miplValue, effectDTO) => ConverterNonLinearForRawToModel(miplValue, effectDTO, effect.DefaultForNonlinearRaw, min, max);
			effect.ConverterFromUIToModel = (uiValue, effectDTO) => ConverterNonLinearForRawToModel((float)uiValue, effectDTO, effect.DefaultForNonlinearRaw, min, max);
			effect.ConverterToUI = (modelValue, effectDTO) => ConverterNonLinearForRawToMipl(modelValue, effectDTO.IsNonLinearForRaw, effect.DefaultForNonlinearRaw, min, max);
			// History shows the Mipl-side value rounded to a whole number, not the model position:
			// with 2000/6500/25000, model 100 is shown as "+25000".
			effect.GetHistoryValue = (value) => effect.ConverterToUI.Invoke((float)value, effect).ToString(_historyValueFormat);

			// Model 0 is the default point of the curve, so a new parameter starts at
			// DefaultForNonlinearRaw on the Mipl side.
			effect.Default = 0;
			effect.Value = effect.Default;
			// The inverse curve turns the limits into -100 and 100 when the default lies strictly
			// between them; for example, min 2000, default 6500 and max 25000 give -100 and 100.
			effect.MinValue = effect.ConverterToModel.Invoke((float)effect.MinValue, effect);
			effect.MaxValue = effect.ConverterToModel.Invoke((float)effect.MaxValue, effect);
		}

		private double ConverterToModel(float miplValue, IEffectDTO effect, double multiplier)
		{
			return miplValue * multiplier;
		}

		private double ConverterToMipl(IEffectDTO effect, double multiplier)
		{
			return effect.Value / multiplier;
		}

		/// <summary>
		/// Forward curve, used both for Mipl values and for UI display of NonlinearForRaw
		/// parameters; any exception in the arithmetic is caught and yields 0.
		/// </summary>
		private double ConverterNonLinearForRawToMipl(double modelValue, bool isNonLinearForRaw, double defaultVal, double minValue, double maxValue)
		{
			if (!isNonLinearForRaw)
			{
				throw new Exception("Wrong use of the converter ConverterNonLinearForRawToMipl");
			}

			try
			{
				// Exponential curve: model 0 gives defaultVal, 100 gives maxValue and -100 gives
				// minValue. Example with 2000/6500/25000: model 100 gives 25000. Equal distances
				// on both sides use the straight-line limit of the curve.
				if (maxValue + minValue - 2 * defaultVal == 0)
				{
					// Example: min 0, default 50, max 100 and model 50 give 75.
					return (maxValue - defaultVal) * modelValue / 100d + defaultVal;
				}

				// Model -100 reduces the bracket to (min - default)/(max - default), which brings
				// the result to minValue, 2000 in the example above.
				return (maxValue - defaultVal) * (defaultVal - minValue) / (maxValue + minValue - 2 * defaultVal) * (Math.Pow((maxValue - defaultVal) / (defaultVal - minValue), modelValue / 100d) - 1) + defaultVal;
			}
			catch
			{
				return 0;
			}
		}

		private double ConverterNonLinearForRawToUI(double modelVal, IEffectDTO effect, double defaultVal, double minValue, double maxValue)
		{
			return ConverterNonLinearForRawToMipl(modelVal, effect.IsNonLinearForRaw, defaultVal, minValue, maxValue);
		}

		/// <summary>
		/// The inverse formula lives in FiltersHelper, which ConvertTemperatureForPickerToModel
		/// also calls; an exception yields 0.
		/// </summary>
		private double ConverterNonLinearForRawToModel(float miplValue, IEffectDTO effect, double defaultVal, double minValue, double maxValue)
		{
			if (!effect.IsNonLinearForRaw)
			{
				throw new Exception("Wrong use of the converter ConverterNonLinearForRawToMiplToUI");
			}

			try
			{
				return FiltersHelper.ConverterNonLinearForRawToModel(miplValue, defaultVal, minValue, maxValue);
			}
			catch
			{
				return 0;
			}
		}

		private double GetMultiplier(DictionaryNode node)
		{
			// Get a multiplier from the plist without any problems.
			var multiplier = PListParseHelper.GetValue(node, "NumberMultiplier");
			// A missing NumberMultiplier means 1, so Mipl and model values are equal.
			if (!multiplier.HasValue)
			{
				return 1d;
			}

			return multiplier.Value;
		}

		/// <summary>
		/// Fills the fields that both parameter kinds share; the discrete path overwrites
		/// EffectType afterwards.
		/// </summary>
		private EffectDTO ParseCommonValues(IMiplParameter miplParameter, DictionaryNode node, string effectIdentifier, double multiplier)
		{
			var effect = new EffectDTO(node.GetValue<string>("NumberFormat"));

			effect.EffectName = effectIdentifier;
			effect.ParamName = miplParameter.GetName();

			bool hiddenPList = false;
			PNode tmp;
			if (node != null && node.TryGetValue("Hidden", out tmp))
			{
				hiddenPList = (tmp as BooleanNode)?.Value ?? false;
			}
			// Hidden if either the Mipl definition or the plist says so; a Hidden entry that is
			// not a boolean counts as false.
			effect.IsHidden = miplParameter.IsHidden() || hiddenPList;
			effect.EffectType = EffectsTypesCollection.ParameterToParameterEnum(_filterType, effectIdentifier, effect.ParamName);
			effect.DoNotReset = PListParseHelper.GetValueBooleanNode(node, "DoNotReset");

			var name = PListParseHelper.GetValueStringNode(node, "Name");
			// An empty plist name falls back to the Mipl parameter name before translation.
			if (name == string.Empty)
			{
				name = effect.ParamName;
			}

			effect.Name = TranslatorExtension.Translate(name);

			// Get server parameter maximum value in any case.
			var maxValue = PListParseHelper.GetValue(node, "VisibleMax") ?? miplParameter.GetMaxValue();
			var minValue = PListParseHelper.GetValue(node, "VisibleMin") ?? miplParameter.GetMinValue();
			// Limits are scaled like values: VisibleMax 1 with NumberMultiplier 100 gives MaxValue
			// 100.
			effect.MaxValue = maxValue * multiplier;
			effect.MinValue = minValue * multiplier;

			effect.OptionalDataType = OptionDataTypesCollection.ParameterToOptionDataTypes(_filterType, effectIdentifier, effect.ParamName);
			effect.OptionalData = miplParameter.GetOptionalData();
			effect.OptionalDataDefault = miplParameter.GetOptionalData();

			return effect;
		}

		/// <summary>
		/// Get slider background for ui.
		/// </summary>
		/// <param name="node">Dictionary node with background initialization data.</param>
		/// <returns>List of colors for slider background render.</returns>
		private List<string> GetSliderBackground(DictionaryNode node)
		{
			// Set default background color
			var _defaultColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#505253");

			// Returns null when the node, its GradientColors dictionary or that dictionary's
			// Default array is missing; otherwise it returns the Default strings in plist order.
			if (node == null)
				return null;

			var gradientColorsNode = node.GetDictionaryNode("GradientColors");

			if (gradientColorsNode == null)
				return null;

			var defaultNode = gradientColorsNode.GetArrayNode("Default");

			if (defaultNode == null)
				return null;

			var defaultColorList = defaultNode.GetListStringNode();
			return defaultColorList;
		}

		/// <summary>
		/// Parse Presets.
		/// </summary>
		/// <remarks>
		/// Only for Glitch, EverydayProMoment, SimpleTrendyVibe and the white balance.
		/// </remarks>
		private void ParsePresets(ArrayNode node)
		{
			// Stays null for other filter types, and that null is still stored, so the "Presets"
			// key is taken even when no presets were read.
			object res = null;

			switch (_filterType)
			{
				case FilterType.ColorTemperature:
				case FilterType.Glitch:
				case FilterType.EverydayProMoment:
				case FilterType.SimpleTrendyVibe:
					res = GetPresets(node);
					break;
			}

			AddToExpanded("Presets", res);
		}

		/// <summary>
		/// The first write per key wins: a repeated key is logged and its data is dropped. This
		/// also applies to discrete value lists of parameters that share a name across effects.
		/// </summary>
		private void AddToExpanded(string key, object data)
		{
			if (ExpandedFilterData == null)
			{
				ExpandedFilterData = new Dictionary<string, object>();
			}

			if (ExpandedFilterData is Dictionary<string, object> dictionary)
			{
				if (dictionary.ContainsKey(key))
				{
					Log.Warning("Error parsing plist: expanded contains " + key);
					return;
				}

				dictionary.Add(key, data);
			}
		}

		/// <summary>
		/// Builds maps from preset name to parameter values. An unnamed preset gets the count of
		/// presets added so far, and a repeated name is skipped. Example: names "A", "", "A", ""
		/// give the keys "A", "1" and "2".
		/// </summary>
		private object GetPresets(ArrayNode node)
		{
			var index = 0;
			var res = new Dictionary<string, Dictionary<string, double?>>();
			foreach (var item in node)
			{
				if (item is DictionaryNode dictionaryNode)
				{
					var nameNode = dictionaryNode.GetValueStringNode("Name");
					nameNode = string.IsNullOrEmpty(nameNode) ? index.ToString() : nameNode;

					if (!res.ContainsKey(nameNode))
					{
						var preset = new Dictionary<string, double?>();
						var parameters = dictionaryNode.GetDictionaryNode("Parameters");
						if (parameters != null)
						{
							foreach (var parameter in parameters)
							{
								if (parameter.Value is DictionaryNode param)
								{
									var valueNode = PListParseHelper.GetValue(param, "Value");
									// The nullable result of GetValue is stored as is, so a
									// parameter without a Value is kept with a null entry.
									preset.Add(parameter.Key, valueNode);
								}
							}
						}

						res.Add(nameNode, preset);
						index++;
					}
				}
			}
			return res;
		}
	}
}

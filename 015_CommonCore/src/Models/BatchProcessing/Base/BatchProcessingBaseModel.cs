/*
 * Builds the operation queue for a batch run: derived classes pass a Processing instance and a
 * layer id, and these methods enqueue layer, filter, effect and parameter operations, followed by
 * a render. Filters are added recursively. AddDevelopFilter walks the develop adjustment tree and
 * takes values from a preset, while AddFilter walks the preset's filters and their sub-filters.
 * Every filter and effect gets a fresh id from the shared number generator, and each child is
 * attached under its parent's id. SetEffectValue enqueues a parameter only when the preset marks
 * it as changed. The reset event is exposed to callers and is disposed with the model.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using static Common.Core.Containers.AppStorages;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Extensions;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using Common.MVVM.Extensions;
using MiplWrapper;

namespace Common.Core.Models.BatchProcessing.Base
{
	public abstract class BatchProcessingBaseModel : IDisposable
	{
		#region [declarations]

		/// <summary>
		/// Name used to look up the sharpening adjustment layer in the filters info.
		/// </summary>
		private const string SHARPENING = "MicroSharpnessAdjustmentLayer";

		protected ManualResetEventSlim _manualReset;
		/// <summary>
		/// One generator serves every Add method, so filters and effects added through this model
		/// get distinct ids in the order they are enqueued.
		/// </summary>
		protected INumberGeneratorService _numberGenerator;

		private IFiltersInfo _filtersInfo;

		private BatchSettingsHelper _batchSettingsHelper;
		private IOperationIdGenerator _idGenerator;
		#endregion

		#region [public properties]

		public ManualResetEventSlim ResetEvent => _manualReset;

		#endregion

		#region [protected methods]

		protected BatchProcessingBaseModel(IFiltersInfo filtersInfo)
		{
			_filtersInfo = filtersInfo;
			_manualReset = new ManualResetEventSlim();
			_numberGenerator = new NumberGeneratorService();
			_batchSettingsHelper = new BatchSettingsHelper();
			_idGenerator = new OperationIdGenerator();
		}

		/// <summary>
		/// Resets the layer to full opacity and full filter amount.
		/// </summary>
		protected virtual void SetLayerProperties(Processing.Processing processing, uint layerID)
		{
			processing.EnqueueOperation(new SetLayerOpacityOperation(layerID, 1));
			processing.EnqueueOperation(new SetFiltersAmountOperation(layerID, 1));
		}

		/// <param name="preset">Any filter could be null</param>
		protected virtual void AddDevelopLayer(Processing.Processing processing, IMiplImage image, IFiltersGroupDTO preset, uint layerID)
		{
			if (processing == null) {
				return;
			}

			// With no develop layer info nothing is enqueued. The preset's effects are gathered
			// from every sub-filter of its DEVELOP filter into one flat list, so a later lookup by
			// ParamName takes the first match across sub-filters.
			var developFilter = _filtersInfo.GetAdjustmentLayerInfo(FilterType.DEVELOP);
			if (developFilter == null) {
				return;
			}
			var presetEffects = new List<IEffectDTO>();
			if (preset != null) {
				var presetFilter = preset.Filters.FirstOrDefault(x => x.FilterType == FilterType.DEVELOP);
				if (presetFilter != null) {
					presetFilter.SubFilters.ForEachNullSafe(x => presetEffects.AddRange(x.Effects));
				}
			}
			// Passing isFirstChild as true inserts the develop filter as the first child of the
			// layer.
			AddDevelopFilter(processing, image, developFilter, presetEffects, layerID, true);
		}

		protected virtual void AddPresetToPrecessing(Processing.Processing processing, IFiltersGroupDTO preset, IMiplImage image, uint layerID)
		{
			if (processing == null)
				return;
			// Only enabled filters are added. AddFilter itself skips DEVELOP filters, which are
			// handled by AddDevelopLayer instead.
			preset.Filters.ToList().ForEach(x =>
			{
				if (x.LayerEnabled == LayerEnabledEnum.Enable)
					AddFilter(processing, image, x, layerID);
			});
		}

		protected virtual void SetPresetAmount(Processing.Processing processing, double amount, uint layerID)
		{
			processing.EnqueueOperation(new SetFiltersAmountOperation(layerID, amount));
		}

		/// <summary>
		/// Adds a filter layer under parentID, then groups the effect definitions by EffectName and
		/// adds one effect per name. For example, three parameters spread over two effect names
		/// produce two effect ids. Children recurse with this filter's id as their parent and are
		/// not marked as first child.
		/// </summary>
		protected virtual void AddDevelopFilter(Processing.Processing processing, IMiplImage image, AdjustmentLayerInfo filter, List<IEffectDTO> presetEffects, uint parentID,
			bool isFirstChild = false)
		{
			if (processing == null)
				return;

			var filterID = _numberGenerator.GetNextID();
			processing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, isFirstChild));
			var effects = filter.GetEffects(LayerTypeEnum.Image, image.GetIsRaw()).Cast<EffectDTO>().ToList();
			var gropedList = effects.GroupBy(p => p.EffectName, x => x);
			foreach (var item in gropedList)
			{
				var effectName = item.Key;
				var effectID = _numberGenerator.GetNextID();
				processing?.EnqueueOperation(new AddEffectOperation(image, filterID, effectID, effectName));
				// Each parameter is cloned so the preset value is written to a copy, not to the
				// shared definition. It is enqueued only if the preset has a changed parameter
				// with the same ParamName.
				item.ToList().ForEach(dto => SetEffectValue(processing, filterID, effectID, (IEffectDTO)dto.Clone(), presetEffects.FirstOrDefault(x => x.ParamName == dto.ParamName)));
			}

			filter.Child?.ForEach(x => AddDevelopFilter(processing, image, x, presetEffects, filterID));
		}

		/// <summary>
		/// Returns without enqueuing anything when the sharpen type has no parameter values or no
		/// sharpening layer is found. Otherwise it builds a FilterDTO from the layer info, fills
		/// its non-raw effect definitions with the sharpen values and adds it like any other
		/// filter.
		/// </summary>
		protected virtual void AddSharpenFilter(Processing.Processing processing, IMiplImage image, SharpenTypes sharpen, bool isRaw, uint parentID)
		{
			if (processing == null)
				return;

			var effectsValues = SharpenTypeCollections.GetEffectParamsForSharpen(sharpen, isRaw);
			if (effectsValues == null)
				return;
			var filter = _filtersInfo.GetAdjustmentLayerInfoByFilterName(SHARPENING);
			if (filter == null)
				return;
			var sharpeningFilter = new FilterDTO(filter.Identifier.ToFilterType(), filter.Name, filter.NameOriginal, 0, filter.EffectsGroups, 0, 0);
			var effectsDTO = filter.GetEffects(LayerTypeEnum.Image, false);
			sharpeningFilter.Effects = GetEffects(effectsDTO, effectsValues);
			AddFilter(processing, image, sharpeningFilter, parentID);
		}

		protected virtual void AddFilter(Processing.Processing processing, IMiplImage image, IFilterDTO filter, uint parentID)
		{
			if (processing == null)
				return;

			// DEVELOP filters are left to AddDevelopFilter.
			if (filter.FilterType == FilterType.DEVELOP)
				return;

			var filterID = _numberGenerator.GetNextID();
			processing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, false));
			// A blend mode is enqueued only when it differs from Normal.
			if (filter.BlendMode != MiplBlendMode.Normal)
			{
				processing.EnqueueOperation(new SetBlendModeOperation(filterID, filter.BlendMode));
			}

			var gropedList = filter.Effects.Cast<EffectDTO>().ToList().GroupBy(p => p.EffectName, x => x);
			foreach (var item in gropedList)
			{
				var effectName = item.Key;
				var effectID = _numberGenerator.GetNextID();
				processing?.EnqueueOperation(new AddEffectOperation(image, filterID, effectID, effectName));
				// The original parameter is passed as its own preset, so its value is sent only if
				// it is marked as changed.
				item.ToList().ForEach(parameter => SetEffectValue(processing, filterID, effectID, (IEffectDTO)parameter.Clone(), parameter));
			}

			if (filter.SubFilters != null)
				filter.SubFilters.ForEachNullSafe(x => AddFilter(processing, image, x, filterID));
		}

		/// <summary>
		/// Nothing is enqueued when the preset parameter is null or unchanged. The preset value is
		/// copied onto the parameter unless both are the same object. ArrayReal parameters also
		/// send the preset's optional data.
		/// </summary>
		protected virtual void SetEffectValue(Processing.Processing processing, uint filterID, uint effectID, IEffectDTO parameter, IEffectDTO presetParameter)
		{
			if (processing == null)
				return;
			if (presetParameter == null)
				return;
			if (!((EffectDTO)presetParameter).IsEffectChanged())
				return;

			if (!ReferenceEquals(parameter, presetParameter))
			{
				((EffectDTO)parameter).Value = presetParameter.Value;
			}

			processing.EnqueueOperation(new SetEffectParameterOperation(filterID, effectID, parameter.ParamName, ((IEffectMIPL)parameter).GetValue(), false));

			switch (parameter.OptionalDataType)
			{
				case OptionalDataTypes.ArrayReal:
					processing.EnqueueOperation(new SetOptionalDataParameterOperation(filterID, effectID, parameter.ParamName, presetParameter.OptionalData));
					break;
			}
		}

		/// <summary>
		/// Uses a default FlipRotateInfo and preview render settings that map originalSize to
		/// targetSize. The render is enqueued through the async path.
		/// </summary>
		protected virtual void AddRenderOperation(Processing.Processing processing, Size originalSize, Size targetSize)
		{
			if (processing == null)
				return;
			var renderSettings = _batchSettingsHelper.CreateRenderSettingForPreview(new FlipRotateInfo(), originalSize, targetSize);
			var renderOperation = new RenderOperation(_idGenerator, renderSettings);
			processing.EnqueueOperationAsync(renderOperation);
		}

		#endregion

		#region [private methods]

		/// <summary>
		/// Clones every effect definition and sets its value from the matching key. A parameter
		/// missing from the list gets the default pair, so its value becomes 0.
		/// </summary>
		private List<IEffectDTO> GetEffects(List<IEffectDTO> effectsDTO, List<KeyValuePair<string, double>> effectParamsValues)
		{
			var list = new List<IEffectDTO>();
			var gropedList = effectsDTO.GroupBy(p => p.EffectName, x => x);
			foreach (var item in gropedList)
			{
				var effectName = item.Key;
				var parameters = EffectParameterFactory.GetEffectParameters(effectName);

				foreach (var parameter in item)
				{
					var newItem = (EffectDTO)parameter.Clone();
					var currentEffect = effectParamsValues.FirstOrDefault(x => x.Key == newItem.ParamName);
					SetEffectDTOValue(newItem, currentEffect.Value);
					list.Add(newItem);
				}
			}
			return list;
		}

		private void SetEffectDTOValue(EffectDTO parameter, double value)
		{
			parameter.Value = value;
		}

		#endregion

		#region IDisposable

		/// <inheritdoc />
		public void Dispose()
		{
			// Releases the reset event.
			_manualReset.Dispose();
		}
		#endregion
	}
}

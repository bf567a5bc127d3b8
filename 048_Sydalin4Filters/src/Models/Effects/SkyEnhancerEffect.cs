using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.Filters.Models.Effects;

namespace Sydalin4.Filters.Models.Effects
{
	/// <summary>
	/// Slider enabled only when a photo layer at or below the current layer contains sky.
	/// </summary>
	public class SkyEnhancerEffect : SliderModel
	{
		private readonly IDispatcher _dispatcher;
		private int _checkVersion;

		public SkyEnhancerEffect(IFilterModel parent, IEffectDTO effect, IImageDocument document, IDispatcher dispatcher)
			: base(parent, effect)
		{
			_dispatcher = dispatcher;
			CheckHasSky(document);
		}

		public override void UpdateModel(IEffectDTO effect, IImageDocument document)
		{
			base.UpdateModel(effect, document);
			// Disables the slider until the asynchronous sky check reports back for the new
			// document.
			RaiseIsEnabledChanged(false);
			CheckHasSky(document);
		}


		private void CheckHasSky(IImageDocument document)
		{
			var version = ++_checkVersion;
			if (document?.Layers == null)
			{
				return;
			}

			var layers = document.Layers.ToList();
			var checks = new List<Task<bool>>();

			// Walks from the current layer down to the bottom; if the current layer is not found
			// FindIndex gives -1 and nothing is checked.
			for (var i = layers.FindIndex(x => x.ID == document.CurrentLayer.ID); i >= 0; i--)
			{
				// Each photo layer starts its own check; once all finish, the combined result is
				// marshalled to the UI thread and sets the state if no newer check has started.
				if (layers[i].LayerType == Common.Infrastructure.Enums.LayerTypeEnum.Image)
				{
					// ReSharper disable once PossibleNullReferenceException
					checks.Add(document.LayersManager.GetLayerHasSkyAsync(document, layers[i].ID));
				}
			}

			if (checks.Count > 0)
			{
				Task.WhenAll(checks)
					.ContinueWith(r => _dispatcher.InvokeAsync(() =>
					{
						if (version == _checkVersion)
						{
							RaiseIsEnabledChanged(r.Result.Any(x => x));
						}
					}));
			}
		}
	}
}

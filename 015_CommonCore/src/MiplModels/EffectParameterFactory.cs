using System.Collections.Generic;
using Common.Core.Interfaces.Filters;
using MiplWrapper;

namespace Common.Core.MiplModels
{
	public class EffectParameterFactory : IEffectParameterFactory
	{
		#region PUBLIC methods

		/// <summary>
		/// Get list of parameters for effect.
		/// </summary>
		/// <param name="identifierEffect">Identifier for effect.</param>
		public List<IMiplParameter> GetEffectParameters(string identifierEffect)
		{
			// A new factory is created on every call and no instance is kept between calls.
			MiplEffectFactory miplConnectedAdaptiveContrast = new MiplEffectFactory();

			return miplConnectedAdaptiveContrast.GetEffectParameters(identifierEffect);
		}

		#endregion
	}
}

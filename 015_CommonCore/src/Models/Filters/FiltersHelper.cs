/*
 * Inverts the exponential NonlinearForRaw curve, turning a Mipl value back into a model position
 * between -100 and 100, and offers a fixed temperature version of it for the picker.
 */
using System;
using System.IO.Compression;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.PlistParser;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Filters
{
	public class FiltersHelper
	{
		public static double ConverterNonLinearForRawToModel(float miplValue, double defaultVal, double minValue, double maxValue)
		{
			// Equal distances on both sides: inverse of the straight-line limit of the curve.
			if (maxValue + minValue - 2 * defaultVal == 0)
			{
				// Example: min 0, default 50, max 100 and Mipl 75 give 50.
				return 100 * (miplValue - defaultVal) / (maxValue - defaultVal);
			}

			return 100 * Math.Log((miplValue - defaultVal) * (maxValue + minValue - 2 * defaultVal) / ((maxValue - defaultVal) * (defaultVal - minValue)) + 1) / Math.Log((maxValue - defaultVal) / (defaultVal - minValue));
		}

		public static double ConvertTemperatureForPickerToModel(float miplValue)
		{
			// Temperature scale: 2000 maps to -100, 6500 to 0 and 25000 to 100.
			return FiltersHelper.ConverterNonLinearForRawToModel(miplValue, 6500, 2000, 25000);
		}
	}
}

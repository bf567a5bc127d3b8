using System.Collections.Generic;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.Core.Storages
{
    /// <summary>
    /// The sharpening parameter values for each export sharpening level. Raw images come out of
    /// development softer, so they get more sharpening.
    /// </summary>
    public static class SharpenTypeCollections
    {
        private const string AmountParameter = "Amount";

        private static readonly Dictionary<SharpenTypes, double> ImageAmounts = new Dictionary<SharpenTypes, double>
        {
            { SharpenTypes.Low, 25 },
            { SharpenTypes.Medium, 50 },
            { SharpenTypes.High, 75 }
        };

        private static readonly Dictionary<SharpenTypes, double> RawAmounts = new Dictionary<SharpenTypes, double>
        {
            { SharpenTypes.Low, 35 },
            { SharpenTypes.Medium, 60 },
            { SharpenTypes.High, 85 }
        };

        /// <summary>
        /// Null for no sharpening.
        /// </summary>
        public static List<KeyValuePair<string, double>> GetEffectParamsForSharpen(SharpenTypes sharpen, bool isRaw)
        {
            var amounts = isRaw ? RawAmounts : ImageAmounts;
            return amounts.TryGetValue(sharpen, out var amount)
                ? new List<KeyValuePair<string, double>> { new KeyValuePair<string, double>(AmountParameter, amount) }
                : null;
        }
    }
}

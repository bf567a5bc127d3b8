/*
 * HDR settings plus an EV reference and a bracketing flag, convertible by explicit cast to the
 * wrapper's HDRSettingWrapper.
 */
using Common.Infrastructure.Enums;

using MiplWrapper;

namespace Common.Core.DataModels
{
    [System.Serializable]
    public class BatchHDRSettings : HDRSettings
    {
        public EVReference EVReference { get; set; }
        public bool IsBracketed { get; set; }

        /// <summary>
        /// Flags copy one to one and Amount becomes its int value; Cancel is always false and
        /// SingleImageHDR always true, while EVReference, IsBracketed and ImageNumber are not
        /// carried over.
        /// </summary>
        public static explicit operator HDRSettingWrapper(BatchHDRSettings settings)
        {
            return new HDRSettingWrapper()
            {
                Alignment = settings.IsAlignment,
                Cancel = false,
                ChromaticAberrations = settings.IsChromaticAberrationRemoval,
                Deghost = settings.IsGhostReduction,
                Denoise = settings.IsDenoiseEnabled,
                DeghostAmount = (int)settings.Amount,
                SingleImageHDR = true
            };
        }
    }
}

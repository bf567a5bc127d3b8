/*
 * Mutable HDR options: ghost reduction and its amount, image count, chromatic aberration removal,
 * alignment, denoise and single-image mode.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels
{
    public class HDRSettings
    {
        public bool IsGhostReduction { get; set; }
        public int ImageNumber { get; set; }
        public GhostReductionAmount Amount { get; set; }
        public bool IsChromaticAberrationRemoval { get; set; }
        public bool IsAlignment { get; set; }
        public bool IsDenoiseEnabled { get; set; }
        public bool SingleImageHDR { get; set; }
    }
}

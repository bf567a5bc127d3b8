/*
 * Applies feather and density mask settings through SetMaskSetting and returns true. A null
 * manager skips the call.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Mask
{
    internal class SetMaskSettingOperation : ProcessingOperationWaitable<bool>
    {
        #region Properties

        private MaskSettingWrapper Setting { get; set; }

        #endregion

        public SetMaskSettingOperation(MaskSettingWrapper setting)
        {
            // Only Feather and Density are copied into a new wrapper, so later changes to the
            // caller's object do not reach this operation. A null setting throws here.
            Setting = new MaskSettingWrapper()
            {
                Feather = setting.Feather,
                Density= setting.Density
            };
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.SetMaskSetting(Setting);

            return true;
        }
    }
}

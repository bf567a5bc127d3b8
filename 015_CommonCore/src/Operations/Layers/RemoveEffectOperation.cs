/*
 * Removes one effect from a layer. The stored _layoutID is passed as the first argument and the
 * effect ID as the second, with no null check on the manager.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
   internal class RemoveEffectOperation : ProcessingOperation
    {
        #region Properties

        private readonly uint _layoutID;

        private readonly uint _effectID;
        #endregion

        #region Methods

        public RemoveEffectOperation(uint layoutID, uint effectID)
        {
            _layoutID = layoutID;
            _effectID = effectID;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.RemoveEffect(_layoutID, _effectID);
        }
        #endregion
    }
}

/*
 * Passes a map from uint IDs to images to the manager's SetEffectContext. The dictionary reference
 * is stored as given, not copied.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    internal class SetEffectContextOperation : ProcessingOperation
    {
        #region Fields

        private readonly Dictionary<uint, IMiplImage> _pairs;
        #endregion

        #region Methods

        public SetEffectContextOperation(Dictionary<uint, IMiplImage> pairs)
        {
            _pairs = pairs;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetEffectContext(_pairs);
        }
        #endregion
    }
}

/*
 * Holds two mask setters that feed different SetMask overloads. SetUncompressedMaskOperation is
 * waitable, passes an IMiplMaskImage and returns true. SetMaskOperation passes compressed mask
 * bytes as a List<byte> and returns nothing. Both skip the call when the manager is null.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class SetUncompressedMaskOperation : ProcessingOperationWaitable<bool>
    {
        #region Fields

        private readonly uint _layerID;

        /// <summary>
        /// The mask object is stored by reference, so the caller should not change it before the
        /// operation runs.
        /// </summary>
        private readonly IMiplMaskImage _mask;
        #endregion

        public SetUncompressedMaskOperation(uint layerID, IMiplMaskImage mask)
        {
            _layerID = layerID;
            _mask = mask;
        }

        /// <summary>
        /// Устанавливает маску слоя
        /// </summary>
        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.SetMask(_layerID, _mask);

            return true;
        }
    }

    // <summary>
    // Устанавливает маску слоя
    // </summary>
   public class SetMaskOperation : ProcessingOperation
   {
        #region Fields

        private uint _layerID;

        /// <summary>
        /// The byte list is kept as the caller's reference, not copied, and is passed unchanged to
        /// the List&lt;byte&gt; overload of SetMask.
        /// </summary>
        private List<byte> _compressedMask;

        public SetMaskOperation(uint layerID, List<byte> compressedMask)
        {
            _layerID = layerID;
            _compressedMask = compressedMask;
        }
        #endregion

        #region Methods

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetMask(_layerID, _compressedMask);
        }
        #endregion
    }
}

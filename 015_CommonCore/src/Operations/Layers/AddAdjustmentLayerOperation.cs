/*
 * Adds an adjustment layer under a caller-chosen ID, optionally giving the ID of an existing layer
 * to insert after. A null manager turns the call into a no-op, and the result is true in both
 * cases.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    // <summary>
    // Добавляет слой корректировок
    // </summary>
    internal class AddAdjustmentLayerOperation : ProcessingOperationWaitable<bool>
    {
        #region Properties

        public uint NewLayerID { get; set; }

        public uint? InsertAfterLayerID { get; set; }

        #endregion

        public AddAdjustmentLayerOperation(uint id, uint? insertAfterLayerID = null)
        {
            NewLayerID = id;
            InsertAfterLayerID = insertAfterLayerID;
        }

        /// <summary>
        /// Добавляет слой корректировок
        /// </summary>
        /// <param name="operationManager"></param>
        protected override bool ExecuteOperation(IProcessingExtended operationManager)
        {
            // A null InsertAfterLayerID selects the one-argument overload. Otherwise the value is
            // passed as the second argument, e.g. new AddAdjustmentLayerOperation(7, 3) calls
            // AddAdjustmentLayer(7, 3).
            if (InsertAfterLayerID == null)
                operationManager?.AddAdjustmentLayer(NewLayerID);
            else
                operationManager?.AddAdjustmentLayer(NewLayerID, InsertAfterLayerID.Value);

            return true;
        }
    }
}

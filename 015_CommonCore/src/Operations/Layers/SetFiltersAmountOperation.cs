/*
 * Sets the filters amount of one layer through SetFiltersAmount. A null manager makes the call a
 * no-op.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    internal class SetFiltersAmountOperation : ProcessingOperation
    {
        #region Properties

        public uint LayerID { get; set; }

        public double FiltersAmount { get; set; }

        #endregion

        public SetFiltersAmountOperation(uint id, double amount)
        {
            LayerID = id;
            FiltersAmount = amount;
        }

        /// <summary>
        /// Ставит прозраность корректировочного слоя
        /// </summary>
        public override void Execute(IProcessingExtended processingManager)
        {
            // The double is narrowed to float, so precision beyond float is lost; for example, 0.1
            // becomes the nearest float value.
            processingManager?.SetFiltersAmount(LayerID, (float)FiltersAmount);
        }
    }
}

/*
 * Removes one filter by its ID through RemoveFilter. A null manager makes this a no-op.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
   public class RemoveFilterOperation : ProcessingOperation
   {
        #region Properties

        public uint FilterID { get; set; }

        #endregion

        public RemoveFilterOperation(uint filterID)
        {
            FilterID = filterID;
        }

        /// <summary>
        /// Удаляет фильтр
        /// </summary>
        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.RemoveFilter(FilterID);
        }
    }
}

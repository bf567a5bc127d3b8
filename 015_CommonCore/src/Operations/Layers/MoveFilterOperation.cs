using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    //Меняет местами два фильтра. Активный слой выделяется на новом месте. C помощью Undo можно отменить операцию
    internal class MoveFilterOperation : ProcessingOperation
    {
        #region Properties

        public uint FilterID { get; set; }

        /// <summary>
        /// Над каким фильтром перетащить слой
        /// </summary>
        public uint MoveOverFilterID { get; set; }

        #endregion

        public MoveFilterOperation(uint filterID, uint moveOverFilterID)
        {
            FilterID = filterID;
            MoveOverFilterID = moveOverFilterID;
        }

        /// <summary>
        /// The manager does the moving; this operation only forwards the two IDs.
        /// </summary>
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager == null)
                return;

            // FilterID is moved relative to MoveOverFilterID; nothing here checks that the two IDs
            // differ.
            processingManager.MoveFilter(FilterID, MoveOverFilterID);
        }
    }
}

/*
 * Adds a filter layer with a given filter ID under a parent layer. IsFirstChild chooses between
 * AddFilterLayerFirstChild and AddFilterLayer, and a null manager skips both.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    internal class AddFilterLayerOperation : ProcessingOperation
    {
        #region Properties

        /// <summary>
        /// Id родительского слоя
        /// </summary>
        public uint ParentLayerID { get; set; }

        /// <summary>
        /// Является ли первым потомком родительского слоя
        /// </summary>
        public bool IsFirstChild { get; set; } = false;

        /// <summary>
        /// Id фильтра
        /// </summary>
        public uint FilterID { get; set; }

        #endregion

        public AddFilterLayerOperation(uint parentID, uint filterID, bool isFirstChild = false)
        {
            ParentLayerID = parentID;
            FilterID = filterID;
            IsFirstChild = isFirstChild;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // With isFirstChild left at its default of false, the plain AddFilterLayer call is
            // used. Only an explicit true routes to the first-child variant.
            if (IsFirstChild)
                processingManager?.AddFilterLayerFirstChild(ParentLayerID, FilterID);
            else
                processingManager?.AddFilterLayer(ParentLayerID, FilterID);
        }
    }
}

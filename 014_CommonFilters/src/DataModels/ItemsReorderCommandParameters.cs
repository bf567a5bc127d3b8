/*
 * Carries the two untyped objects of a reorder command: the item being moved and the item it was
 * moved over.
 */
namespace Common.Filters.DataModels
{
    public class ItemsReorderCommandParameters
    {
        #region Properties

        public object Item { get; set; }

        public object MovedOver { get; set; }

        #endregion

        public ItemsReorderCommandParameters(object item, object movedOver)
        {
            Item = item;
            MovedOver = movedOver;
        }
    }
}

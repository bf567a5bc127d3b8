/*
 * Packs a dragged item and the item it was moved over into one command parameter.
 */
namespace Sydalin.Layers.DataModels
{
    public class ItemsReorderCommandParameters
    {
        public object Item { get; set; }

        public object MovedOver { get; set; }

        public ItemsReorderCommandParameters(object item, object movedOver)
        {
            Item = item;
            MovedOver = movedOver;
        }
    }
}

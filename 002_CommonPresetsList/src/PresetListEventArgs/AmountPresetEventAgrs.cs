/*
 * Event data for a preset whose amount changed, carrying the new amount value.
 */
using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs {
    public class AmountPresetEventAgrs : PresetEventArgs {
        public double Amount { get; private set; }

        public AmountPresetEventAgrs(PresetItemModel model, double amount) : base(model) {
            Amount = amount;
        }
    }
}

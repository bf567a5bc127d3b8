/*
 * Event data for a preset added to a list, carrying its target position.
 */
using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs {
    public class AddedPresetEventArgs : PresetEventArgs {
        public int Position { get; private set; }

        public AddedPresetEventArgs(PresetItemModel model, int position) : base(model) {
            Position = position;
        }
    }
}

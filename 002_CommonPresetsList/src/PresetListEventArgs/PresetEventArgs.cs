/*
 * Base event data carrying the preset item model an event concerns.
 */
using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs {
    public class PresetEventArgs {
        public PresetItemModel Model { get; private set; }

        public PresetEventArgs(PresetItemModel model) {
            Model = model;
        }
    }
}

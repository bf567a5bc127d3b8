using System;
using System.Collections.Generic;

using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs {
    /// <summary>
    /// Arguments to pass data in events related to preset additions/edits/removals.
    /// </summary>
    public class PresetsEventArgs : EventArgs {
        /// <summary>
        /// Update changes existing looks in a group; New adds looks to a group.
        /// </summary>
        public enum TypeUpdate { Update, New }

        /// <summary>
        /// Type of update to perform
        /// </summary>
        public TypeUpdate Type { get; private set; }

        /// <summary>
        /// Presets to add/remove/edit.
        /// </summary>
        public IEnumerable<PresetItemModel> Presets { get; private set; }

        /// <summary>
        /// Group ID of presets.
        /// </summary>
        public int IdGroup { get; private set; }

        /// <summary>
        /// The sequence is stored as given, so a lazy sequence runs again each time Presets is
        /// enumerated.
        /// </summary>
        public PresetsEventArgs(IEnumerable<PresetItemModel> presets, int idGroup, TypeUpdate type) {
            Presets = presets;
            IdGroup = idGroup;
            Type = type;
        }
    }
}

using Sydalin.Core.Documents;

namespace Sydalin.Core.Storages
{
    /// <summary>
    /// What the editor holds now: the document open in it.
    /// </summary>
    public class SydalinStorage
    {
        /// <summary>
        /// Null while no image is open for editing.
        /// </summary>
        public SydalinImageDocument CurrentImageDocument { get; set; }
    }
}

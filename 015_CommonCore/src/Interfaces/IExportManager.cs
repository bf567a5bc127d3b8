using System;
using System.Collections.Generic;
using System.Drawing;
using MiplWrapper;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Exports the edited image to a file.
    /// </summary>
    public interface IExportManager
    {
        event Action ExportProsessingFinished;

        /// <summary>
        /// Writes the document's picture at the given size, with a sharpening filter of the given
        /// values added to the layer (none when null); blocks until the file is written.
        /// </summary>
        void ExportImage(MiplExportParameters parameters, Size size, ILayer layer, List<KeyValuePair<string, double>> effectsForSharpen);
    }
}

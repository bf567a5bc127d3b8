using System;
using Common.Core.Interfaces;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.EventArgs
{
    /// <summary>
    /// A failure on a catalog image: FileName is the image's file path.
    /// </summary>
    public class PropagateDAMImageExceptionEventArgs : IPropagateExceptionEventArgs<IDAMImageModel>
    {
        public string FileName { get; set; }

        public Exception Exception { get; set; }

        public IDAMImageModel Model { get; set; }
    }
}

/*
 * Carries what restoring a history step yields: mask preview layout ids, the current layer and its
 * position, orientation, crop, and preferred canvas and crop sizes. Setters are internal, so only
 * this assembly fills it.
 */
using System.Collections.Generic;
using System.Drawing;
using MiplWrapper;
using Common.Core.Interfaces;

namespace Common.Core.Models.History
{
    public class SetHistoryStepResult
    {
        public List<uint> UpdateMaskPreviewLayoutList { get; internal set; }
        public int CurrentLayerPos { get; internal set; }
        public ImageOrientationEnum ImageOrientation { get; internal set; }
        public ICropAdjustment CropAdjustment { get; internal set; }
        public ILayer CurrentLayer { get; internal set; }
        public Size PreferredCanvasSize { get; internal set; }
        public Size PreferredCropImageSize { get; internal set; }
    }
}

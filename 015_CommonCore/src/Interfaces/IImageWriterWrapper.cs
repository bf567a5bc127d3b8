/*
 * Writes either one IMiplImage or a list of layer images to a file using export parameters,
 * returning a bool.
 */
using Common.Core.DataModels;
using MiplWrapper;
using System.Collections.Generic;

namespace Common.Core.Interfaces
{
    public interface IImageWriterWrapper
    {
        bool WriteImageToFile(IMiplImage image, MiplExportParameters parameters);

        bool WriteImageToFile(List<IMiplImage> layers, MiplExportParameters parameters);
    }
}

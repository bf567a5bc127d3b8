// Stand-in for the native image engine's file writer.
using System.Collections.Generic;

namespace MiplWrapper
{
    public interface IImageWriter
    {
        IResult<bool> WriteImageToFile(IMiplImage image, MiplExportParameters parameters);

        IResult<bool> WriteImageToFile(List<IMiplImage> layers, MiplExportParameters parameters);
    }
}

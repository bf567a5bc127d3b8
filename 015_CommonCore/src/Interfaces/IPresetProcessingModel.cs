/*
 * Produces a preview bitmap of a preset for a document, wrapped as an IResult around a Task and
 * run under a cancellation token.
 */
using Common.Core.Interfaces.Filters;
using MiplWrapper;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace Common.Core.Interfaces
{
    public interface IPresetProcessingModel
    {
        IResult<Task<BitmapSource>> GetPreviewImage(IImageDocument document, ICommonLayersManager layersManager, IFiltersGroupDTO preset, CancellationToken token);
    }
}

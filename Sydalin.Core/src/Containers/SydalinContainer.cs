using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.Core.Documents;
using Sydalin.Core.Storages;

namespace Sydalin.Core.Containers
{
    /// <summary>
    /// The editor's shared parts: the render manager, the UI dispatcher, the task manager, the
    /// document open now and how saved states are restored into it.
    /// </summary>
    public class SydalinContainer
    {
        private readonly SydalinStorage _storage;

        public SydalinContainer(IRenderManager renderManager, IDispatcher uiDispatcher, ITaskManager taskManager, SydalinStorage storage,
            IImageLoader imageLoader, ILoadManager<SydalinImageDocument> loadManager)
        {
            RenderManager = renderManager;
            UIDispatcher = uiDispatcher;
            TaskManager = taskManager;
            _storage = storage;
            DeserializeSpecific = new SydalinDeserializeSpecific(imageLoader, loadManager, storage);
        }

        public IRenderManager RenderManager { get; }

        public IDispatcher UIDispatcher { get; }

        public ITaskManager TaskManager { get; }

        public IDeserializeSpecific<SydalinImageDocument> DeserializeSpecific { get; }

        /// <summary>
        /// Null while no image is open for editing.
        /// </summary>
        public SydalinImageDocument CurrentImageDocument => _storage.CurrentImageDocument;
    }
}

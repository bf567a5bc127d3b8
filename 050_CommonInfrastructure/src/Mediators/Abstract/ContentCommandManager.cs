/*
 * An abstract set of command mediators for comparing and for zoom and screen-fit actions on
 * content. Subclasses supply every instance, and the protected setters keep outside code from
 * replacing them.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class ContentCommandManager
    {
        public abstract CommandMediator Compare { get; protected set; }

        public abstract CommandMediator QuickCompare { get; protected set; }

        public abstract CommandMediator ZoomIn { get; protected set; }

        public abstract CommandMediator ZoomOut { get; protected set; }

        public abstract CommandMediator FullScreen { get; protected set; }

        public abstract CommandMediator FitToScreen { get; protected set; }

        public abstract CommandMediator Zoom100 { get; protected set; }
        public abstract CommandMediator ChangeZoomMode { get; protected set; }
    }
}

/*
 * Declares the command mediators that gallery-related view models reach through one shared object,
 * each as an abstract get-only property. They cover switching views, moving between images in
 * single and gallery views, selecting and deselecting all, and copying, syncing, resetting and
 * pasting adjustments. A concrete subclass must supply every mediator. Callers only read a
 * property and use the CommandMediator it returns.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Класс для получения значений в шаред лейуте
    /// </summary>
    public abstract class GalleryCommandManager
    {
        // GalleryWithPopupViewModel
        public abstract CommandMediator SwitchView { get; } // Переключение между окнами

        // LeftSidePanelViewModel
        public abstract CommandMediator NavigateToSingleImageView { get; }
        public abstract CommandMediator NavigateToGalleryView { get; }

        // BottomGalleryViewModel & GalleryViewModel
        public abstract CommandMediator NavigateToNextImage { get; }
        public abstract CommandMediator NavigateToPreviousImage { get; }

        // GalleryViewModel
        public abstract CommandMediator NavigateToUpperImage { get; }
        public abstract CommandMediator NavigateToLowerImage { get; }
        public abstract CommandMediator NavigateToFirstInRowImage { get; }
        public abstract CommandMediator NavigateToLastInRowImage { get; }
        public abstract CommandMediator NavigateToFirstImage { get; }
        public abstract CommandMediator NavigateToLastImage { get; }
        public abstract CommandMediator NavigateToPageUpImage { get; }
        public abstract CommandMediator NavigateToPageDownImage { get; }
        /// <summary>
        /// Unlike the sibling managers, these properties have no protected setter, so a subclass
        /// backs each one with its own field or expression.
        /// </summary>
        public abstract CommandMediator SelectAll { get; }
        public abstract CommandMediator DeselectAll { get; }

        // for Gallery
        public abstract CommandMediator CopyAdjustment { get; } // Copy
        public abstract CommandMediator SyncAdjustment { get; } // Sync
        public abstract CommandMediator ResetAdjustment { get; } // Reset
        public abstract CommandMediator PasteAdjustment { get; } // Paste
    }
}

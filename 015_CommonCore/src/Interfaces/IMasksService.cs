using Common.Core.Helpers;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Сервис взаимодействия с масками слоёв
    /// </summary>
    public interface IMasksService
    {
        /// <summary>
        /// В настоящее время это статический класс без полей, и функция не нужна. Когда уйдет статичность, функция четко обозначит, что статическое взаимодействие через буфер обмена происходит корректно
        /// </summary>
        bool CanCopy { get; }
        /// <summary>
        /// The plain methods save a history step; the WithoutHistory variants leave undo and redo
        /// unchanged.
        /// </summary>
        void ClearMask(IImageDocument document, uint idLayout);
        /// <summary>
        /// Очистить маску без сохранения в историю
        /// </summary>
        void ClearMaskWithoutHistory(IImageDocument document, uint idLayout);
        /// <summary>
        /// RemoveMask sets the mask to null, while ClearMask keeps a mask.
        /// </summary>
        void RemoveMask(IImageDocument document, uint idLayout);
        /// <summary>
        /// сделать маску = null без сохранения в историю
        /// </summary>
        void RemoveMaskWithoutHistory(IImageDocument document, uint idLayout);
        void InvertMask(IImageDocument document, uint idLayout);
        void FillMask(IImageDocument document, uint idLayout);
        /// <summary>
        /// Copy and Paste share their data through the clipboard, see CanCopy.
        /// </summary>
        void CopyMask(IImageDocument document, uint idLayout);
        void PasteMask(IImageDocument document, uint idLayout);
        /// <summary>
        /// Turns showing the mask on or off, for all documents.
        /// </summary>
        void ShowMask(bool isShow);

        /// <summary>
        /// Обновляет маску ILayout
        /// </summary>
        void MaskUpdate(IImageDocument document, uint idLayout);

        /// <summary>
        /// Обновляет маску ILayout только для Preview
        /// </summary>
        void MaskUpdateOnlyPreview(IImageDocument document, uint idLayout);

        /// <summary>
        /// Обновляет кеш маски ILayout
        /// </summary>
        void MaskCacheUpdate(IImageDocument document, uint idLayout);

    }
}

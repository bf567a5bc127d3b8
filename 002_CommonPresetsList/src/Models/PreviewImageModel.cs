using Common.Core.Interfaces;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Extensions;
using MiplWrapper;
using System.Threading;
using System.Windows.Media.Imaging;

namespace Common.PresetsList.Models
{
    /// <summary>
    /// Holds the preview state for the open image: the source picture, its cancellation token, the
    /// rendered preview without a preset, and a separate document used only for rendering preset
    /// previews.
    /// </summary>
    internal class PreviewImageModel
    {
        private readonly IPresetsManager _presetsManager;

        /// <summary>
        ///  Собственный документ для превью
        /// </summary>
        public IImageDocument PreviewImageDocument { get; private set; }

        /// <summary>
        /// Картинка превью из прилетевшего из контекста
        /// </summary>
        public IMiplImage PreviewMiplImage { get; private set; }

        /// <summary>
        /// Картинка превью из прилетевшего из контекста
        /// </summary>
        public BitmapSource PreviewImage { get; private set; }

        /// <summary>
        /// Задержка поступления новой картинки предпросмотра
        /// </summary>
        public readonly int PreviewWithoutPresetDelayMilliseconds = 200;
        /// <summary>
        /// Delay before preset previews are generated, kept longer than the delay for the preview
        /// without a preset.
        /// </summary>
        public readonly int PreviewGenerateDelayMilliseconds = 500;

        /// <summary>
        /// Включить генерирование только для выделенного пресета; при false,
        /// если нет документа обычное превью не будет работать
        /// </summary>
        public readonly bool IsGeneratePresetsForPreview = true;

        /// <summary>
        /// Токен отмены для предпросмотра
        /// </summary>
        public CancellationToken PreviewCancellationToken { get; private set; }

        public PreviewImageModel(IPresetsManager presetsManager)
        {
            // Fails at construction rather than on the first preview call when no presets manager
            // is supplied.
            _presetsManager = presetsManager.OrThrowIfNull(nameof(presetsManager));
        }

        /// <summary>
        /// Устанавливает превью картинки
        /// </summary>
        public void SetPreviewImage(ImagePreviewLoadedArgs args)
        {
            // The picture and its token are stored together, so later work on this preview can be
            // cancelled with the token that came with it.
            PreviewMiplImage = args.MiplImage;
            PreviewCancellationToken = args.CancellationToken;
            // Cоздает качественное превью для превью пресетов, без эффектов к картинке
            PreviewImage = _presetsManager.GetPreviewWithoutPreset(args.MiplImage);
        } // SetPreviewImage(ImagePreviewLoadedArgs args)

        /// <summary>
        /// Replaces the preview document; the previous one is handed to the presets manager for
        /// cleanup first, so only one preview document is held at a time.
        /// </summary>
        public void SetPreviewImageDocument(IImageDocument document)
        {
            // On the first call the previous document is still null, and that null is what gets
            // passed to cleanup.
            _presetsManager.CleanPreviewDocument(PreviewImageDocument);
            PreviewImageDocument = document;
        } // SetPreviewImageDocument(IImageDocument document)
    }
}

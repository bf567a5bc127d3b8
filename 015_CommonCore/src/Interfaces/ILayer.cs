/*
 * Describes one layer of an image document on top of the ILayout members it inherits. These
 * include its type, filters group, source image, mask, development parameters, transform matrix
 * and change flags. Layers are also ICloneable and IDisposable. The two Copy overloads each take a
 * new uint id, and the second also supplies a replacement image and resource path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Interfaces
{
    public interface ILayer : ILayout, ICloneable, IDisposable
    {
        int DisplayNumber { get; }

        LayerTypeEnum LayerType { get; }

        bool IsPresetChanged { get; }

        IFiltersGroupDTO FiltersGroup { get; }

        string WorkspaceIdentifier { get; }

        bool IsWorkspaceChanged { get; }

        bool IsRaw { get; }

        bool IsBaseLayer { get; }

        double FiltersAmount { get; }

        BitmapSource ImageMask { get; }

        IMiplImage ImageSource { get; }

        string CacheNameImageFile { get; }

        bool IsOriginalTextureModyfied { get; }

        ImageMappingModes ImageMappingMode { get; }

        DevelopParameters DevelopParameters { get; }

        Matrix TransformMatrix { get; }

        /// <summary>
        /// Словарь для сохранения Amount всех пресетов, созданных пользователем
        /// Key - Сlustering preset's id
        /// Value - Amount
        /// </summary>
        Dictionary<string, double> LayerPresetAmounts { get; set; }

        /// <summary>
        /// Return size of layer
        /// </summary>
        Size GetImageSize();

        /// <summary>
        /// Return raw image for layer with flipRotate
        /// </summary>
        BitmapSource GetThumbnail(Size size, FlipRotateInfo flipRotateInfo);

        void PresetCreated(IFiltersGroupDTO preset);

        /// <summary>
        /// The ILayersManager method of the same name takes a document and layer id; this one acts
        /// on the layer itself.
        /// </summary>
        void SetLayerOriginalTextureModyfied();

        ILayer Copy(uint copyId);

        ILayer Copy(uint copyId, IMiplImage image, string pathToResource);

        bool GetIsSyntheticTexture();
    }
}

/*
 * Holds one adjustment layer for display: its filter type, identifier, info text and image name,
 * before and after images, and two candidate display names. The constructor copies all of these
 * from an AdjustmentLayerInfo plus the supplied after image. It then picks the non-raw name and
 * marks the layer visible. Only Name, IsVisible and IsFavorite raise change notifications, and
 * only when the value really changes. Setting the other properties notifies nothing.
 */
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.MVVM;

namespace Common.Filters.DataModels
{
    public class AdjustmentLayer : ObservableItem
    {
        #region Data

        private string _name;
        private bool _isVisible;
        private bool _isFavorite;

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged("IsVisible");
                }
            }
        }

        public bool IsFavorite
        {
            get { return _isFavorite; }
            set
            {
                if (_isFavorite != value)
                {
                    _isFavorite = value;
                    RaisePropertyChanged("IsFavorite");
                }
            }
        }

        /// <summary>
        /// NameNotRaw and NameRaw are the two sources SetAdjustmentLayerName chooses between.
        /// Changing either does not update Name until that method is called again.
        /// </summary>
        public string NameNotRaw { get; set; }

        public string NameRaw { get; set; }

        //Название файла image
        public string InfoImageName { get; set; }

        //Описание
        public string InfoDescription { get; set; }

        //Для контроля за добавлением и удалением слоев
        public string Identifier { get; set; }

        public BitmapSource ImageBefore { get; set; }

        public BitmapSource ImageAfter { get; set; }

        /// <summary>
        /// LayerType is get-only and assigned once in the constructor, so it is fixed for the
        /// layer's lifetime.
        /// </summary>
        public FilterType LayerType { get; }

        #endregion

        #region Constructor

        public AdjustmentLayer(AdjustmentLayerInfo layerInfo, BitmapSource imageAfter)
        {
            LayerType = layerInfo.FilterType;

            Identifier = layerInfo.Identifier;

            InfoDescription = layerInfo.InfoDescription;
            InfoImageName = layerInfo.InfoImageName;
            NameNotRaw = layerInfo.Name;
            NameRaw = layerInfo.NameRaw;

            ImageBefore = layerInfo.ImageBefore;
            ImageAfter = imageAfter;

            // This call must follow the copy of NameNotRaw and NameRaw, because
            // SetAdjustmentLayerName reads them.
            SetAdjustmentLayerName(false);

            // _isVisible starts false, so this assignment raises a PropertyChanged for IsVisible
            // during construction.
            IsVisible = true;
        }

        #endregion
        
        #region Public

        /// <summary>
        /// With isRaw true, NameRaw is used only when it is non-empty; otherwise Name falls back to
        /// NameNotRaw, which may itself be null.
        /// </summary>
        public void SetAdjustmentLayerName(bool isRaw)
        {
            if (isRaw && !string.IsNullOrEmpty(NameRaw))
            {
                Name = NameRaw;
                return;
            }

            Name = NameNotRaw;
        }

        #endregion
    }
}

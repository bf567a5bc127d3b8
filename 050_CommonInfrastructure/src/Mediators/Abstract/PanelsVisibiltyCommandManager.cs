using System.Windows.Media;

using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Класс для получения значений в шаред лейуте
    /// </summary>
    public abstract class PanelsVisibiltyCommandManager
    {
        /// <summary>
        /// Изменить видимость всех панелей.
        /// </summary>
        public abstract CommandMediator PanelsVisibilityChange { get; protected set; }

        /// <summary>
        /// Изменить видимость панели пресетов
        /// </summary>
        public abstract CommandMediator PresetsPanelVisibilityChange { get; protected set; }

        /// <summary>
        /// Изменить видимость правой панели
        /// </summary>
        public abstract CommandMediator RightPanelVisibilityChange { get; protected set; }

        /// <summary>
        /// Изменить видимость левой панели
        /// </summary>
        public abstract CommandMediator LeftPanelVisibilityChange { get; protected set; }

        /// <summary>
        /// Change visibility of the panel containing an image attributes
        /// </summary>
        public abstract CommandMediator ImageAttributesPanelVisibilityChange { get; protected set; }

        /// <summary>
        /// Изменить видимость инфо-панели
        /// </summary>
        public abstract CommandMediator InfoPanelVisibilityChange { get; protected set; }

        /// <summary>
        /// Изменить видимость панели Edit
        /// </summary>
        public abstract CommandMediator EditPanelVisibilityChange { get; protected set; }

        /// <summary>
        /// Изменить видимость панели Library
        /// </summary>
        public abstract CommandMediator LibraryPanelVisibilityChange { get; protected set; }

        /// <summary>
        /// Изменить видимость панели Filters
        /// </summary>
        public abstract CommandMediator FiltersPanelVisibilityChange { get; protected set; }

        /// <summary>
        /// Изменить видимость панели Layers
        /// </summary>
        public abstract CommandMediator LayersPanelVisibilityChange { get; protected set; }

        /// <summary>
        /// Изменить видимость панели Histoharm
        /// </summary>
        public abstract CommandMediator HistoharmPanelVisibilityChange { get; protected set; }

        /// <summary>
        /// Изменить видимость панели арибутов изображения
        /// </summary>
        public abstract CommandMediator ImageInfoVisibilityChange { get; protected set; }

        /// <summary>
        /// Изменить видимость блока установки HSL-тона
        /// </summary>
        public abstract CommandMediator HSLSetHueVisible { get; protected set; }

        /// <summary>
        /// Изменить видимость блока установки HSL-насыщенности
        /// </summary>
        public abstract CommandMediator HSLSetSaturationVisible { get; protected set; }

        /// <summary>
        /// Изменить видимость блока установки HSL-яркости
        /// </summary>
        public abstract CommandMediator HSLSetLuminanceVisible { get; protected set; }

        /// <summary>
        /// Изменить фон рабочей области
        /// </summary>
        public abstract ParametricCommandMediator<SolidColorBrush> ChangeBackground { get; protected set; }
    }
}

using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Класс для получения значений в шаред лейуте
    /// </summary>
    public abstract class ToolsCommandManager
    {
        /// <summary>
        /// Перейти в режим кисти
        /// </summary>
        public abstract CommandMediator Brush { get; protected set; }

        /// <summary>
        /// Перейти в режим обрезки
        /// </summary>
        public abstract CommandMediator Crop { get; protected set; }

        /// <summary>
        /// Перейти в режим перемещения
        /// </summary>
        public abstract CommandMediator Move { get; protected set; }

        /// <summary>
        /// Перейти в режим градиента
        /// </summary>
        public abstract CommandMediator Gradient { get; protected set; }

        /// <summary>
        /// Перейти в режим радиального градиента
        /// </summary>
        public abstract CommandMediator Radial { get; protected set; }

        /// <summary>
        /// Перейти в режим клона и штампа
        /// </summary>
        public abstract CommandMediator CloneNStamp { get; protected set; }

        /// <summary>
        /// Перейти в режим ластика
        /// </summary>
        public abstract CommandMediator Erase { get; protected set; }

        /// <summary>
        /// Перейти в режим трансформации
        /// </summary>
        public abstract CommandMediator Transform { get; protected set; }

        /// <summary>
        /// Перейти в режим 'Color Picker'
        /// </summary>
        public abstract CommandMediator ColorPicker { get; protected set; }

        /// <summary>
        /// Переключить видимость 'Share of clipping'
        /// </summary>
        public abstract CommandMediator ShowHideClipping { get; protected set; }
    }
}

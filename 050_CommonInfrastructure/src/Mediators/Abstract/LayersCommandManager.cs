using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Класс для получения значений в шаред лейуте
    /// </summary>
    public abstract class LayersCommandManager
    {
        /// <summary>
        /// Добавить новый слой с маской логическим или
        /// </summary>
        public abstract CommandMediator Add { get; protected set; }

        /// <summary>
        /// Добавить новый слои из файлов
        /// </summary>
        public abstract CommandMediator AddImage { get; protected set; }

        /// <summary>
        /// Добавить новые слои из штампов
        /// </summary>
        public abstract CommandMediator AddStamped { get; protected set; }

        /// <summary>
        /// Объединить видимые
        /// </summary>
        public abstract CommandMediator MergeVisible { get; protected set; }

        /// <summary>
        /// Объединить все
        /// </summary>
        public abstract CommandMediator MergeAll { get; protected set; }
    }
}

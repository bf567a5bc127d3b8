using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Класс для получения значений в шаред лейуте
    /// </summary>
    public abstract class MaskCommandManager
    {
        /// <summary>
        /// Удалить маску
        /// </summary>
        public abstract CommandMediator ClearMask { get; protected set; }

        /// <summary>
        /// Перевернуть маску
        /// </summary>
        public abstract CommandMediator InvertMask { get; protected set; }

        /// <summary>
        /// Заполнить маску полностью
        /// </summary>
        public abstract CommandMediator FillMask { get; protected set; }

        /// <summary>
        /// Скопировать маску
        /// </summary>
        public abstract CommandMediator CopyMask { get; protected set; }

        /// <summary>
        /// Вставить маску
        /// </summary>
        public abstract CommandMediator PasteMask { get; protected set; }

        /// <summary>
        /// Показать маску
        /// </summary>
        public abstract CommandMediator ShowMask { get; protected set; }

        /// <summary>
        /// Скрыть маску
        /// </summary>
        public abstract CommandMediator HideMask { get; protected set; }

        // для окон с маской и без
        /// <summary>
        /// Переключить видимость маски
        /// </summary>
        public abstract CommandMediator SwitchMaskVisibility { get; protected set; }
    }
}

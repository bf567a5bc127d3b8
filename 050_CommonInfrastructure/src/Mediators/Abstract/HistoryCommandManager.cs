using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Класс для получения значений в шаред лейуте
    /// </summary>
    public abstract class HistoryCommandManager
    {
        /// <summary>
        /// Отменить изменения
        /// </summary>
        public abstract CommandMediator Undo { get; protected set; }

        /// <summary>
        /// Повторить изменения
        /// </summary>
        public abstract CommandMediator Redo { get; protected set; }

        /// <summary>
        /// Перейти к определенному шагу использования параметра
        /// HistoryStep параметром <see cref="string"/>: "currentIndex"
        /// </summary>
        public abstract ParametricCommandMediator<string> HistoryStep { get; protected set; }
    }
}

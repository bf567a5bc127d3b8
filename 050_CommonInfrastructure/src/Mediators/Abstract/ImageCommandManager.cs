using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Класс для получения значений в шаред лейуте
    /// </summary>
    public abstract class ImageCommandManager
    {
        /// <summary>
        /// Повернуть вправо
        /// </summary>
        public abstract CommandMediator RotateRight { get; protected set; }

        /// <summary>
        /// Повернуть влево
        /// </summary>
        public abstract CommandMediator RotateLeft { get; protected set; }

        /// <summary>
        /// Перевернуть по вертикали
        /// </summary>
        public abstract CommandMediator FlipVertical { get; protected set; }

        /// <summary>
        /// Перевернуть по горизонтали
        /// </summary>
        public abstract CommandMediator FlipHorizontal { get; protected set; }

        /// <summary>
        /// Исправить искажения объектива алгоритмом с параметром:
        /// -100 максимально меняется в одну сторону, 0 слайдер в серидине,
        /// не меняется никак, 100 максимально меняется в другую сторону.
        /// </summary>
        public abstract ParametricCommandMediator<double> FixLensDistortion { get; protected set; }

        /// <summary>
        /// Убрать цветовые аномалии алгоритмом с параметром:
        /// -100 максимально меняется в одну сторону, 0 слайдер в серидине,
        /// не меняется никак, 100 максимально меняется в другую сторону.
        /// </summary>
        public abstract ParametricCommandMediator<double> RemoveChromaticAberration { get; protected set; }

        /// <summary>
        /// Алгоритм устранения окантовки с параметром:
        /// -100 максимально меняется в одну сторону, 0 слайдер в серидине,
        /// не меняется никак, 100 максимально меняется в другую сторону.
        /// </summary>
        public abstract ParametricCommandMediator<double> Defringe { get; protected set; }
    }
}

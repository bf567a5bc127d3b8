using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Класс для получения значений в шаред лейуте
    /// </summary>
    public abstract class ModesCommandManager
    {
        // Mask brush && mask erase
        /// <summary>
        /// Уменьшить размер кисти
        /// </summary>
        public abstract CommandMediator DecreaseBrushSize { get; protected set; }

        /// <summary>
        /// Увеличить размер кисти
        /// </summary>
        public abstract CommandMediator IncreaseBrushSize { get; protected set; }

        // Dodge and Burn
        /// <summary>
        /// Уменьшить размер кисти
        /// </summary>
        public abstract CommandMediator DecreaseBrushSizeDnB { get; protected set; }

        /// <summary>
        /// Увеличить размер кисти
        /// </summary>
        public abstract CommandMediator IncreaseBrushSizeDnB { get; protected set; }

        /// <summary>
        /// Уменьшить размытие кисти
        /// </summary>
        public abstract CommandMediator DecreaseBrushSoftness { get; protected set; }

        /// <summary>
        /// Увеличить размытие кисти
        /// </summary>
        public abstract CommandMediator IncreaseBrushSoftness { get; protected set; }

        /// <summary>
        /// Уменьшить прозрачность кисти
        /// </summary>
        public abstract CommandMediator DecreaseBrushOpacity { get; protected set; }

        /// <summary>
        /// Увеличить прозрачность кисти
        /// </summary>
        public abstract CommandMediator IncreaseBrushOpacity { get; protected set; }

        /// <summary>
        /// Изменить режим кисти (Шаблонные или заливка)
        /// </summary>
        public abstract CommandMediator ChangeBrushMode { get; protected set; }

        /// <summary>
        /// Изменить ластик (Шаблонные или заливка)
        /// </summary>
        public abstract CommandMediator ChangeEraseMode { get; protected set; }

        /// <summary>
        /// Выполнение обрезки и сохранение
        /// </summary>
        public abstract CommandMediator CropDone { get; protected set; }

        /// <summary>
        /// Выполнение трансформации и сохранение
        /// </summary>
        public abstract CommandMediator TransformDone { get; protected set; }

        /// <summary>
        /// Выполнение рисования штампом и сохранение
        /// </summary>
        public abstract CommandMediator CloneStampDone { get; protected set; }

        /// <summary>
        /// Выполнение ластика и сохранение
        /// </summary>
        public abstract CommandMediator EraseDone { get; protected set; }

        /// <summary>
        /// Выполнение кисти и сохранение
        /// </summary>
        public abstract CommandMediator BrushDone { get; protected set; }

        /// <summary>
        /// Применить и выйти из режима
        /// </summary>
        public abstract CommandMediator RadialDone { get; protected set; }

        /// <summary>
        /// Применить и выйти из режима
        /// </summary>
        public abstract CommandMediator GradientDone { get; protected set; }

        /// <summary>
        /// Завершить редактирование 'Dodge and burn'
        /// </summary>
        public abstract CommandMediator DodgeAndBurnDone { get; protected set; }

        /// <summary>
        /// Завершить редактирование 
        /// </summary>
        public abstract CommandMediator MoveDone { get; protected set; }

        // Clone&Stamp brush, erase
        /// <summary>
        /// Уменьшить размер кисти
        /// </summary>
        public abstract CommandMediator DecreaseBrushSizeErase { get; protected set; }

        /// <summary>
        /// Увеличить размер кисти
        /// </summary>
        public abstract CommandMediator IncreaseBrushSizeErase { get; protected set; }

        // Clone&Stamp brush
        /// <summary>
        /// Уменьшить размер кисти
        /// </summary>
        public abstract CommandMediator DecreaseBrushSizeCnS { get; protected set; }

        /// <summary>
        /// Увеличить размер кисти
        /// </summary>
        public abstract CommandMediator IncreaseBrushSizeCnS { get; protected set; }

        /// <summary>
        /// Уменьшить размытие кисти
        /// </summary>
        public abstract CommandMediator DecreaseBrushSoftnessCnS { get; protected set; }

        /// <summary>
        /// Увеличить размытие кисти
        /// </summary>
        public abstract CommandMediator IncreaseBrushSoftnessCnS { get; protected set; }

        // Crop mode
        /// <summary>
        /// Крутить обрезку
        /// </summary>
        public abstract ParametricCommandMediator<double> CropRotate { get; protected set; }

        /// <summary>
        /// Сбросить состояние обрезки
        /// </summary>
        public abstract CommandMediator ResetCropControl { get; protected set; }

        // Dodge and Burn
        /// <summary>
        /// Изменить режим кисти 'Dodge and burn' (Шаблонные или заливка)
        /// </summary>
        public abstract CommandMediator ChangeDodgeBurnBrushMode { get; protected set; }
    }
}

using System;

namespace Common.Cursors.Native.Types
{
    /// <summary>
    /// Структура, описывающая иконку или курсор
    /// </summary>
    public struct ICONINFO
    {
        /// <summary>Заменить курсор, создаваемый функцией CreateIconIndirect (FALSE)?</summary>
        public bool fIcon;
        /// <summary>X-координата горячей точки курсора.</summary>
        public int xHotspot;
        /// <summary>Y-координата горячей точки курсора.</summary>
        public int yHotspot;
        /// <summary>(IN) Указатель на битовую маску для курсора.
        /// Если это курсор, маска объединяет двоичные данные AND-битовую и XOR-битовую.
        /// AND-маска завершается за XOR-Mask.</summary>
        public IntPtr hbmMask;
        /// <summary>(IN) Указатель на битовую маску для курсора.
        /// Если структура удерживает на курсор, данные битовой маски состоят из двоичных данных AND-битовой, означающей карту битов цвета.
        /// Если структура содержит значок, карта битов цвета содержит дополнительную  бит-маску AND для значка.</summary>
        public IntPtr hbmColor;
    }
}

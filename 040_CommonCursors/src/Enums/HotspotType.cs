namespace Common.Cursors.Enums
{
    /// <summary>
    /// Тип иконки оверлэя центра курсора
    /// </summary>
    public enum HotspotType
    {
        /// <summary>
        /// Each value chooses which overlay mark is drawn at the centre of the round cursor.
        /// </summary>
        HorizontalSplitter,
        Plus,
        Minus,
        OuterCircleOnly
    }
}

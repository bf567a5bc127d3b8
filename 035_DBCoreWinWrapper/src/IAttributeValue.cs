namespace DBCoreWinWrapper
{
    /// <summary>
    /// A user attribute value together with the column it is written to.
    /// </summary>
    public interface IAttributeValue<T>
    {
        UserAttributeColumnNameEnum ColumnName { get; }

        T Value { get; set; }
    }
}

using System;
using dbcore;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// UserAttributeColumnNameEnum lists the columns in the native order, so a column name casts to
    /// the native column.
    /// </summary>
    public unsafe partial class DBUserImgAttribWrapper
    {
        internal DBUserImgAttribWrapper(UserAttribHandle dbAttrib)
        {
            _dbAttrib = dbAttrib;
        }

        public int Rating
        {
            get { return (int)GetValue(UserAttributeColumnNameEnum.Rating); }
        }

        public int Color
        {
            get { return (int)GetValue(UserAttributeColumnNameEnum.Color); }
        }

        public bool Trash
        {
            get { return GetValue(UserAttributeColumnNameEnum.Trash) != 0; }
        }

        public int Marker
        {
            get { return (int)GetValue(UserAttributeColumnNameEnum.Marker); }
        }

        public long TrashedDate
        {
            get { return GetValue(UserAttributeColumnNameEnum.TrashedDate); }
        }

        public bool Lost
        {
            get { return GetValue(UserAttributeColumnNameEnum.Lost) != 0; }
        }

        /// <summary>
        /// Writes the value to the column the value names, in the catalog.
        /// </summary>
        public void SetValue<T>(IAttributeValue<T> value)
        {
            _dbAttrib.op_MemberSelection()->SetValue((UserImgAttribColumn)value.ColumnName, Convert.ToInt64(value.Value));
        }

        /// <summary>
        /// The clause "the column has this image's value".
        /// </summary>
        public DBClauseWrapper GetClause(UserAttributeColumnNameEnum columnName)
        {
            return new DBClauseWrapper(new ClauseHandle(_dbAttrib.op_MemberSelection()->GetClause((UserImgAttribColumn)columnName)));
        }

        /// <summary>
        /// The clause "the column has the least value of the images queried".
        /// </summary>
        public DBClauseWrapper SelectMin(UserAttributeColumnNameEnum columnNameEnum)
        {
            return new DBClauseWrapper(new ClauseHandle(_dbAttrib.op_MemberSelection()->SelectMin((UserImgAttribColumn)columnNameEnum)));
        }

        /// <summary>
        /// The clause "the column has the greatest value of the images queried".
        /// </summary>
        public DBClauseWrapper SelectMax(UserAttributeColumnNameEnum columnNameEnum)
        {
            return new DBClauseWrapper(new ClauseHandle(_dbAttrib.op_MemberSelection()->SelectMax((UserImgAttribColumn)columnNameEnum)));
        }

        private long GetValue(UserAttributeColumnNameEnum columnName)
        {
            return _dbAttrib.op_MemberSelection()->GetValue((UserImgAttribColumn)columnName);
        }
    }
}

// Stand-in for the native catalog database (DBCore): the condition behind a DBClause. A clause
// on one attribute column is either "equals a value" or "is the least / greatest among the rows
// queried"; clauses join by AND and OR.
using System.Collections.Generic;
using System.Linq;

namespace dbcore
{
    internal class Clause
    {
        private enum Kind
        {
            Equal,
            Min,
            Max,
            And,
            Or
        }

        private readonly Kind _kind;
        private readonly UserImgAttribColumn _column;
        private readonly long _value;
        private readonly Clause _left;
        private readonly Clause _right;

        private Clause(Kind kind, UserImgAttribColumn column, long value, Clause left, Clause right)
        {
            _kind = kind;
            _column = column;
            _value = value;
            _left = left;
            _right = right;
        }

        public static Clause Equal(UserImgAttribColumn column, long value)
        {
            return new Clause(Kind.Equal, column, value, null, null);
        }

        public static Clause Min(UserImgAttribColumn column)
        {
            return new Clause(Kind.Min, column, 0, null, null);
        }

        public static Clause Max(UserImgAttribColumn column)
        {
            return new Clause(Kind.Max, column, 0, null, null);
        }

        public Clause And(Clause other)
        {
            return new Clause(Kind.And, _column, 0, this, other);
        }

        public Clause Or(Clause other)
        {
            return new Clause(Kind.Or, _column, 0, this, other);
        }

        /// <summary>
        /// Whether the row meets the clause; rows are the ones queried together, over which the
        /// least and greatest values are taken. A row without the column meets no column clause.
        /// </summary>
        public bool Matches(AttributeRecord row, ICollection<AttributeRecord> rows)
        {
            switch (_kind)
            {
                case Kind.And:
                    return _left.Matches(row, rows) && _right.Matches(row, rows);
                case Kind.Or:
                    return _left.Matches(row, rows) || _right.Matches(row, rows);
            }
            long value;
            if (!row.TryGetValue(_column, out value))
            {
                return false;
            }
            if (_kind == Kind.Equal)
            {
                return value == _value;
            }
            List<long> values = new List<long>();
            foreach (AttributeRecord other in rows)
            {
                long otherValue;
                if (other.TryGetValue(_column, out otherValue))
                {
                    values.Add(otherValue);
                }
            }
            return value == (_kind == Kind.Min ? values.Min() : values.Max());
        }
    }
}

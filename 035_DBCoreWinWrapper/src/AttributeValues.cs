/*
 * Six small value objects, each binding one fixed user-attribute column to a typed value so that a
 * column and its value travel together through IAttributeValue<T>. Rating, Color and Marker carry
 * an int, Trash and Lost carry a bool, and TrashedDate carries a long. The column is a constant
 * per class, and only the value can change after construction.
 */
namespace DBCoreWinWrapper
{
	public class RatingAttributeValue : IAttributeValue<int>
	{
		private int _value;

		public virtual UserAttributeColumnNameEnum ColumnName
		{
			get
			{
				return UserAttributeColumnNameEnum.Rating;
			}
		}

		public virtual int Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		/// <summary>
		/// Assigns through the virtual Value setter rather than the field, so a subclass that
		/// overrides Value already sees this assignment while the base constructor runs.
		/// </summary>
		public RatingAttributeValue(int value)
		{
			Value = value;
		}
	}

	public class ColorAttributeValue : IAttributeValue<int>
	{
		private int _value;

		public virtual UserAttributeColumnNameEnum ColumnName
		{
			get
			{
				return UserAttributeColumnNameEnum.Color;
			}
		}

		public virtual int Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		public ColorAttributeValue(int value)
		{
			Value = value;
		}
	}

	public class TrashAttributeValue : IAttributeValue<bool>
	{
		private bool _value;

		public virtual UserAttributeColumnNameEnum ColumnName
		{
			get
			{
				return UserAttributeColumnNameEnum.Trash;
			}
		}

		public virtual bool Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		public TrashAttributeValue(bool value)
		{
			Value = value;
		}
	}

	public class MarkerAttributeValue : IAttributeValue<int>
	{
		private int _value;

		public virtual UserAttributeColumnNameEnum ColumnName
		{
			get
			{
				return UserAttributeColumnNameEnum.Marker;
			}
		}

		public virtual int Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		public MarkerAttributeValue(int value)
		{
			Value = value;
		}
	}

	/// <summary>
	/// TrashedDate is the only long-valued attribute here, and the number is stored exactly as
	/// given with no range check.
	/// </summary>
	public class TrashedDateAttributeValue : IAttributeValue<long>
	{
		private long _value;

		public virtual UserAttributeColumnNameEnum ColumnName
		{
			get
			{
				return UserAttributeColumnNameEnum.TrashedDate;
			}
		}

		public virtual long Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		public TrashedDateAttributeValue(long value)
		{
			Value = value;
		}
	}

	public class LostAttributeValue : IAttributeValue<bool>
	{
		private bool _value;

		public virtual UserAttributeColumnNameEnum ColumnName
		{
			get
			{
				return UserAttributeColumnNameEnum.Lost;
			}
		}

		public virtual bool Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		public LostAttributeValue(bool value)
		{
			Value = value;
		}
	}
}

/*
 * Wraps an int load level (Error 0, Thumbnail 1, Quarter 2, Full 3) so it can be built from an int
 * or from the wrapper's MiplImageLoadStateEnum and compared directly with ints. Value is set only
 * through the two conversions, or stays 0 for a default-constructed instance.
 */
using System;

using MiplWrapper;

namespace Common.Core.DataModels
{
    public class ImageLoadState
    {
        public static readonly int Error = 0;
        public static readonly int Thumbnail = 1;
        public static readonly int Quarter = 2;
        public static readonly int Full = 3;

        public int Value { get; private set; }

        public ImageInfo ImageInfo { get; set; }

        public bool IsValidInitialState
        {
            // Only Quarter (2) or Full (3) count as a valid initial state; Error and Thumbnail do
            // not.
            get { return Value == Quarter | Value == Full; }
        }

        public bool Equals(ImageLoadState other)
        {
            return Value.Equals(other.Value);
        }

        public bool Equals(int other)
        {
            return Value.Equals(other);
        }

        /// <summary>
        /// Accepts a boxed int as well as another state, so state.Equals((object)2) is true when
        /// Value is 2; GetHashCode uses the int's own hash to stay consistent with that.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ImageLoadState) return Equals((ImageLoadState)obj);
            else if (obj is int) return Equals((int)obj);

            return false;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// A null state equals no int here; no operator takes two states, so == between two
        /// instances compares references and Equals must be used to compare values.
        /// </summary>
        public static bool operator ==(ImageLoadState a, int b)
        {
            return a != null && a.Equals(b);
        }

        public static bool operator !=(ImageLoadState a, int b)
        {
            return !(a != null && a.Equals(b));
        }

        public static bool operator ==(int a, ImageLoadState b)
        {
            return b != null && b.Equals(a);
        }

        public static bool operator !=(int a, ImageLoadState b)
        {
            return !(b != null && b.Equals(a));
        }

        public static explicit operator ImageLoadState(int other)
        {
            // Only 0 to 3 are accepted: (ImageLoadState)2 yields Quarter, while -1 or 4 throw
            // ArgumentOutOfRangeException.
            if (other < Error || other > Full)
                throw new ArgumentOutOfRangeException();

            return new ImageLoadState()
            {
                Value = other
            };
        }

        public static implicit operator ImageLoadState(MiplImageLoadStateEnum state)
        {
            switch(state)
            {
                case MiplImageLoadStateEnum.Error:
                    return new ImageLoadState() { Value = Error };
                case MiplImageLoadStateEnum.Thumbnail:
                    return new ImageLoadState() { Value = Thumbnail };
                case MiplImageLoadStateEnum.Quarter:
                    return new ImageLoadState() { Value = Quarter };
                // Any enum value other than Error, Thumbnail or Quarter maps to Full.
                default:
                    return new ImageLoadState() { Value = Full };
            }
        }
    }
}

/*
 * Wraps an array so that any int index, including negatives and values past the end, maps into the
 * array by modulo.
 */
namespace Rentanix.GameSDK.Util
{
    public class RingIndexer<ArrayType>
    {
        ArrayType[] ary;
        public RingIndexer(ArrayType[] array)
        {
            ary = array;
        }

        public ArrayType this[int index]
        {
            get
            {
                if (index < 0)
                {
                    // Shifts a negative index up by whole lengths to a non-negative value.
                    // Example: length 5, index -7: -7/5 is -1, so 10 is added, giving 3, and 3 % 5
                    // = 3. An empty array throws a DivideByZeroException.
                    index -= ((index / ary.Length) - 1) * ary.Length;
                }
                return ary[index % ary.Length];
            }
            set
            {
                if (index < 0)
                {
                    index -= ((index / ary.Length) - 1) * ary.Length;
                }
                ary[index % ary.Length] = value;
            }
        }

        public int Length
        {
            get
            {
                return ary.Length;
            }
        }
    }
}

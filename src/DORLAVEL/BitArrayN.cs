/*
 * Stores a fixed number of bits, packed 32 to an int, in Unity-serialized private fields hidden
 * from the Inspector. The constructor sizes the backing array once, and the indexer reads or
 * writes one bit by splitting the index into an array slot and a bit position.
 */
using System;

namespace DORLAVEL
{
	[Serializable]
	public class BitArrayN
	{
        [UnityEngine.SerializeField]
        [UnityEngine.HideInInspector]
		int _Length;

        [UnityEngine.SerializeField]
        [UnityEngine.HideInInspector]
        int[] _Data;

        const int Fraction = Int32.MaxValue - 32;

        public BitArrayN(int length)
		{
			_Length = length;

			// Rounds up to whole ints: length 70 gives 2 full ints plus a remainder of 6, so 3
			// ints; length 0 gives an empty array.
			int arrayLength = length / 32;
			if (length % 32 != 0)
				arrayLength++;

			_Data = new int[arrayLength];
		}

        public bool this[int index]
        {
            get
            {
                // Shifting right by 5 divides by 32, so index 40 reads slot 1.
                int arrayIndex = index >> 5;
                int shift = index & Fraction;
                return (_Data[arrayIndex] & (1 << shift)) != 0;
            }
            set
            {
                int arrayIndex = index >> 5;
                int shift = index & Fraction;
                if (value)
                    _Data[arrayIndex] |= 1 << shift;
                else _Data[arrayIndex] &= ~(1 << shift);
            }
        }

        /// <summary>
        /// Returns the bit count passed to the constructor, which can be less than the 32 bits per
        /// slot the array holds.
        /// </summary>
        public int Length
        {
            get { return _Length; }
        }
	}
}

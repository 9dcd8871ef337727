using System;

// BCL BitArray is size-dependant, here is a simple class which has predefined size
[Serializable]
public class BitArray32
{
    int _Data;

    /// <summary>
    /// Bit i of data is element i, for i in 0..31.
    /// </summary>
    public BitArray32(int data)
    {
        _Data = data;
    }

    public bool this[int index]
    {
        // C# masks the shift count to its low 5 bits, so index 32 reads bit 0.
        get { return (_Data & (1 << index)) != 0; }
        set
        {
            if (value)
                _Data |= 1 << index;
            else _Data &= ~(1 << index);
        }
    }

    public int Data
    {
        get { return _Data; }
        set { _Data = value; }
    }
}

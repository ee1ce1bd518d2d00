/*
 * Decodes a slot's packed int. For 0-89, the tens give the type and the ones give the subitem or
 * colour, so 47 gives type value 40 and subitem 7. Other values are used whole as the type, and
 * undefined types read as Empty.
 */
using System;
public struct SlotMetadata
{
    private readonly int _binaryData;

    public SlotMetadata(int binaryData = -1)
    {
        _binaryData = binaryData;
    }

    public SlotsItmes ItemType
    {
        get
        {
            int slotTypeInt = _binaryData;
            if (_binaryData >= 0 && _binaryData < 90)
            {
                slotTypeInt = (_binaryData / 10) * 10;
            }

            if (!Enum.IsDefined(typeof(SlotsItmes), slotTypeInt))
            {
                return SlotsItmes.Empty;
            }

            return (SlotsItmes) slotTypeInt;
        } 
    }

    public int SubitemIndex => _binaryData % 10;

    public CandyColors ItemColor => (CandyColors) SubitemIndex;
}

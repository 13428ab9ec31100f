/*
 * Reads values in sequence from a received byte array: StartRead sets the array and rewinds
 * Position, and each read or skip moves Position forward by one byte, or by two for a ushort read
 * in BitConverter's platform byte order.
 */
using System;

public class BluetoothReadPackage
{
    public int Position;
    private ushort _UShort;
    private byte _Byte;

    public byte[] Array;

    public void StartRead(byte[] _array)
    {
        Array = _array;
        Position = 0;
    }

    public ushort ReadUShort()
    {
        _UShort = BitConverter.ToUInt16(Array, Position);
        Position += 2;
        return _UShort;
    }

    public byte ReadByte()
    {
        _Byte = Array[Position];
        Position++;
        return _Byte;
    }

    public void SkipByte()
    {
        Position++;
    }

    public void SkipUShort()
    {
        Position += 2;
    }
}

/*
 * Builds an outgoing byte packet: StartPackage allocates a buffer of the size given to the
 * constructor, AddBytes appends values at Position, and EndPackage trims Array to the bytes
 * written and rewinds Position.
 */
using System;
using UnityEngine;

public class BluetoothWritePackage
{
    public int   Position;
    private int SizeOfArray;

    public byte[] Array;
    private byte[] newarr;

    public BluetoothWritePackage(int SizeOfBuffer)
    {
        SizeOfArray = SizeOfBuffer;
    }

    public void StartPackage()
    {
        Array = new byte[SizeOfArray];
        Position = 0;
    }

    public void EndPackage()
    {
        // After this, Array holds exactly Position bytes; e.g. one ushort and one byte leave a
        // 3-byte array.
        newarr = new byte[Position];
        System.Array.Copy(Array, 0, newarr, 0, Position);
        Array = newarr;
        Position = 0;
    }

    public void AddBytes(ushort Bytes)
    {
        // Writes both bytes of the ushort in the platform's byte order, as BitConverter.ToUInt16
        // in BluetoothReadPackage expects.
        System.Array.Copy(BitConverter.GetBytes(Bytes), 0, Array, Position, 2);
        Position += 2;
    }

    public void AddBytes(byte Bytes)
    {
        // Copies only the first byte of the short's bytes; on little-endian platforms that byte
        // holds the value.
        System.Array.Copy(BitConverter.GetBytes((short)Bytes), 0, Array, Position, 1);
        Position++;
    }
}

using System.Collections;

public static class BitArrayExtender
{
	/// <summary>
	/// Converts a BitArray into a Byte Array.  Bits are read as least significant to most significant.  The resulting byte array will be a multiple of bytes, with a minimum of 4 bytes.
	/// </summary>
	/// <param name="bits">Bits</param>
	/// <returns>Byte Array</returns>
	public static byte[] ToByteArray(this BitArray bits)
	{
		// Rounds up to whole bytes: 10 bits give 2, raised to the 4-byte minimum.
		int numBytes = bits.Count / 8 + (bits.Count % 8 == 0 ? 0 : 1);
		if (numBytes < 4)
			numBytes = 4;
		byte[] bytes = new byte[numBytes];
 
		for (int i = 0; i < bits.Length; i++)
		{
			int byteIndex = i % 8;
			int arrayIndex = i / 8;
			// Bit i goes to byte i/8 at position i%8, so bit 9 sets the value 2 in byte 1.
			int shift = (bits[i] ? 1 : 0) << byteIndex;
			bytes[arrayIndex] |= (byte)shift;
		}
		return bytes;
	}
}

using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// F6: BitArrayExtender.ToByteArray packs bits least significant first into at least 4 bytes.
/// </summary>
public class BitArrayExtenderTests
{
    [Theory]
    [InlineData(10, new[] { 0, 9 }, new byte[] { 1, 2, 0, 0 })]
    [InlineData(40, new[] { 7, 39 }, new byte[] { 128, 0, 0, 0, 128 })]
    public void ToByteArray_PutsBitIInByteIOver8AtPlaceIMod8(int count, int[] set, byte[] expected)
    {
        Engine.Reset();
        BitArray bits = new BitArray(count);
        foreach (int i in set)
        {
            bits[i] = true;
        }

        Assert.Equal(expected, bits.ToByteArray());
    }
}

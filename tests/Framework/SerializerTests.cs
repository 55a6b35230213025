/*
 * Tests round trips through Serializer, both as a string and as bytes, and what each read gives on
 * bad input. They also check how SerializeDictionary's Add and indexer behave and that the
 * dictionary comes back whole. Each test calls Engine.Reset first.
 */
using System;
using System.Collections.Generic;
using Galretix.Framework.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// F3 and F5: Serializer's BinaryFormatter round trips, and SerializeDictionary through it.
/// </summary>
public class SerializerTests
{
    /// <summary>
    /// Profile carries [Serializable] so the formatter accepts it, while Unmarked below lacks it
    /// and is used to make serializing throw SerializationException.
    /// </summary>
    [Serializable]
    public class Profile
    {
        public string Name;
        public int Coins;
    }

    public class Unmarked
    {
        public int Coins;
    }

    [Fact]
    public void SerializedObject_ComesBackFromTheStringAndFromTheBytes()
    {
        Engine.Reset();
        Profile profile = new Profile { Name = "Kai", Coins = 120 };

        Profile fromString = Serializer.DeserializeFromString<Profile>(Serializer.SerializeToString(profile));
        Profile fromBytes = Serializer.DeserializeFromByte<Profile>(Serializer.SerializeToByte(profile));

        // Joining the fields as "Name Coins" checks both fields in one assert; both the string and
        // the byte paths must give "Kai 120".
        Assert.Equal("Kai 120", fromString.Name + " " + fromString.Coins);
        Assert.Equal("Kai 120", fromBytes.Name + " " + fromBytes.Coins);
    }

    [Fact]
    public void BadData_GivesDefault_ButTextThatIsNotBase64OrAnUnmarkedTypeThrows()
    {
        Engine.Reset();

        // Bad bytes do not throw: three arbitrary bytes give null for a class, and an empty array
        // gives 0, the default of int. A valid string holding another type also comes back as
        // null.
        Assert.Null(Serializer.DeserializeFromByte<Profile>(new byte[] { 1, 2, 3 }));
        Assert.Equal(0, Serializer.DeserializeFromByte<int>(new byte[0]));
        Assert.Null(Serializer.DeserializeFromString<Profile>(Serializer.SerializeToString("another type")));
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => Serializer.SerializeToString(new Unmarked()));
        // Unlike bad bytes, text that is not Base64 lets a FormatException reach the caller.
        Assert.Throws<FormatException>(() => Serializer.DeserializeFromString<Profile>("not base64!"));
    }

    [Fact]
    public void SerializeDictionary_SurvivesSerializer_WithTheSetterReplacingWhereAddThrows()
    {
        Engine.Reset();
        SerializeDictionary<string, int> coins = new SerializeDictionary<string, int>();
        coins.Add("Kai", 120);
        // The indexer replaces 120 with 150 and adds "Nok", but Add on an existing key throws
        // ArgumentException, so two entries remain.
        coins["Kai"] = 150;
        coins["Nok"] = 3;
        Assert.Throws<ArgumentException>(() => coins.Add("Nok", 4));

        SerializeDictionary<string, int> back = Serializer.DeserializeFromString<SerializeDictionary<string, int>>(Serializer.SerializeToString(coins));

        Assert.Equal(2, back.Count);
        Assert.Equal(150, back["Kai"]);
        Assert.Equal(3, back["Nok"]);
    }
}

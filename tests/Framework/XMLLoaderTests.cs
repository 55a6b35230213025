/*
 * Checks that XMLLoader.Load returns lang.xml's entries for English even when given another path,
 * and an empty table for an unknown language.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// F4: XMLLoader reads the key/value table Resources/XML/lang.xml.
/// </summary>
public class XMLLoaderTests
{
    [Fact]
    public void Load_ReadsLangXmlWhateverPathIsGiven_SkippingComments()
    {
        Engine.Reset();

        Dictionary<string, string> table = XMLLoader.Load("XML/none", "English", false);

        Assert.Equal(7, table.Count);
        Assert.Equal("Story Mode", table["story_mode"]);
        Assert.Empty(XMLLoader.Load("XML/lang", "Klingon"));
    }
}

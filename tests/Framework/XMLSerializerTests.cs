/*
 * Tests save Roster objects as XML under Application.streamingAssetsPath with SaveXML, then read
 * them back with LoadByStreamingAsset. One test uses a path containing "://". Another checks that
 * an empty file, a wrong root element and a missing resource each throw.
 */
using System.Collections.Generic;
using System.IO;
using Galretix.Framework.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// F2: XMLSerializer saves containers as XML and loads them back.
/// </summary>
public class XMLSerializerTests
{
    public class Roster
    {
        public string Team;
        public List<int> Players = new List<int>();
    }

    [Fact]
    public void SaveXML_ThenLoadByStreamingAsset_GivesTheContainerBack()
    {
        Engine.Reset();
        // The folder must exist before SaveXML writes into it.
        Directory.CreateDirectory(Application.streamingAssetsPath);

        XMLSerializer.SaveXML("roster.xml", new Roster { Team = "Tigers", Players = { 4, 7 } });
        Roster back = XMLSerializer.LoadByStreamingAsset<Roster>("roster.xml");

        Assert.Equal("Tigers", back.Team);
        Assert.Equal(new[] { 4, 7 }, back.Players);
    }

    [Fact]
    public void LoadByStreamingAsset_OnAPathWithASchemeSeparator_ParsesThatFileOnceItsRequestIsDone()
    {
        Engine.Reset();
        // The "net:" subfolder makes "net:/lineup.xml" a real file. The two files hold different
        // teams, so each assert shows which file its path reached.
        Directory.CreateDirectory(Path.Combine(Application.streamingAssetsPath, "net:"));
        XMLSerializer.SaveXML("lineup.xml", new Roster { Team = "Tigers" });
        XMLSerializer.SaveXML("net:/lineup.xml", new Roster { Team = "Lions" });

        Assert.Equal("Tigers", XMLSerializer.LoadByStreamingAsset<Roster>("lineup.xml").Team);
        Assert.Equal("Lions", XMLSerializer.LoadByStreamingAsset<Roster>("net://lineup.xml").Team);
    }

    [Fact]
    public void SavingNull_EmptiesTheFile_AndEmptyOrForeignXmlOrAMissingResourceThrows()
    {
        Engine.Reset();
        Directory.CreateDirectory(Application.streamingAssetsPath);
        string path = Path.Combine(Application.streamingAssetsPath, "roster.xml");
        File.WriteAllText(path, "<Roster />");

        // Saving null leaves a zero-length file. Reading that empty file throws
        // InvalidOperationException.
        XMLSerializer.SaveXML<Roster>("roster.xml", null);
        Assert.Equal(0, new FileInfo(path).Length);
        Assert.Throws<System.InvalidOperationException>(() => XMLSerializer.LoadByStreamingAsset<Roster>("roster.xml"));
        // A root element other than Roster also throws InvalidOperationException.
        File.WriteAllText(path, "<Team />");
        Assert.Throws<System.InvalidOperationException>(() => XMLSerializer.LoadByStreamingAsset<Roster>("roster.xml"));
        // A resource path that loads nothing ends in NullReferenceException rather than a default
        // value.
        Assert.Throws<System.NullReferenceException>(() => XMLSerializer.LoadByResources<Roster>("XML/none"));
    }
}

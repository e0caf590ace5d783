using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The rules the jobs rest on: the simulation's random source and the localization file format.
public class RulesTests
{
    public RulesTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void RandomMTKeepsRangeBoundsAndDiffersBySeed()
    {
        Assert.NotEqual(new RandomMT(1).Range(0, 1000000), new RandomMT(2).Range(0, 1000000));

        RandomMT r = new RandomMT(7);
        bool sawMin = false;
        for (int i = 0; i < 2000; i++)
        {
            int v = r.Range(3, 6);
            Assert.InRange(v, 3, 5);
            sawMin |= v == 3;
            float f = r.Value();
            Assert.True(f >= 0f && f < 1f);
        }
        Assert.True(sawMin);
        Assert.Equal(4, r.Range(4, 4));
    }

    [Fact]
    public void CSVManagerReadsTheLocalizationFormat()
    {
        CSVManager csv = new GameObject("Manager").AddComponent<CSVManager>();
        string path = Path.Combine(Path.GetTempPath(), "loc_" + System.Guid.NewGuid() + ".csv");
        csv.WriteLines(path, new List<string> { "Language name: English,language_name", "\",other_score\",\"10\",\"Score, total\"" });
        List<string> lines = csv.ReadLines(path);
        File.Delete(path);

        Assert.Equal(2, lines.Count);
        Assert.True(csv.SplitLine(lines[0]).Length >= 2);
        string[] columns = csv.SplitLine(lines[1]);
        Assert.Equal("other_score", columns[1]);
        Assert.Equal("Score, total", columns[3]);
    }
}

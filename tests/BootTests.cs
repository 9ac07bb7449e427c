using System;
using System.IO;
using System.Linq;
using Quabetro.Middleware;
using UnityEngine;
using Xunit;

// The host's boot (GameScene.Start, the scene host/ builds) reaches the home map, and F2 adds item 1003.
[Collection("Engine")]
public class BootTests
{
    [Fact]
    public void BootCompletesTheHomeMapAndF2AddsItem1003()
    {
        Play.Home();

        Assert.True(GameMaster.ReadField.Map.Completed.Value);
        Assert.Equal(10999, GameMaster.ReadField.Map.TemplateId);
        Assert.Equal(100001, GameMaster.ReadField.Player.TemplateId);

        int count() => GameMaster.ReadField.Player.Inventory.ItemBox.Items.Where(v => v.TemplateId == 1003).Sum(v => v.Count);
        var before = count();
        Input.Press(KeyCode.F2);
        EngineLoop.RunFrames(2);
        Assert.Equal(before + 1, count());
    }
}

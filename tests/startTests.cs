using UnityEngine;
using Xunit;

public class startTests : gameTest
{
    [Fact]
    public void FirstRunWritesTheSaveAndShowsTheChoiceThenALaterRunLoadsIt()
    {
        Start();
        Assert.True(ES3.FileExists("player.es3"));
        Assert.Equal(20f, ES3.Load<float>("money", "player.es3"));
        var select = Get<characterSelect>();
        Assert.True(select.root.activeSelf);
        Assert.False(manager.menu.mainRoot.activeSelf);

        game.Axis(1);
        game.Press("characterSelect", "ConfirmSelection");
        manager.money = 33;
        manager.save.SaveMoney();

        Start();
        select = Get<characterSelect>();
        Assert.False(select.root.activeSelf);
        Assert.True(manager.menu.mainRoot.activeSelf);
        Assert.Equal(33f, manager.money);
        Assert.Equal("Mia", manager.playerName);
    }
}

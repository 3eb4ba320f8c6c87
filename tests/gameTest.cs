using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays in a fresh save folder, against one server stand-in on 127.0.0.1, through the
/// example's scene and the host's commands.
/// </summary>
public class gameTest : IDisposable
{
    protected static readonly gameServer server = gameServer.Start(Path.Combine(Path.GetTempPath(), "coffeeStandServer" + Guid.NewGuid().ToString("N")));
    protected readonly string data = Path.Combine(Path.GetTempPath(), "coffeeStand" + Guid.NewGuid().ToString("N"));
    protected host game;

    protected globalManager manager { get { return game.manager; } }

    /// <summary>Starts the game, a first run or a later one on the same folder.</summary>
    protected host Start()
    {
        game = new host(data, server.url);
        return game;
    }

    /// <summary>A first run: choose a character, skip the opening cinematic and close the welcome page.</summary>
    protected host NewGame(int character = 0)
    {
        Start();
        game.Axis(character == 0 ? -1 : 1);
        game.Press("characterSelect", "ConfirmSelection");
        game.Hold(2);
        game.Wait(11);
        game.Click();
        return game;
    }

    /// <summary>Buys stock, sets a recipe customers like and turns in the day.</summary>
    protected void OpenDay()
    {
        game.Press("manager", "OpenPlay");
        game.Press("manager", "Shop");
        for (int i = 0; i < 3; i++)
        {
            game.Press("shopHandler", "AddMilk", "1");
            game.Press("shopHandler", "AddCoffee", "1");
            game.Press("recipeHandler", "AddMilk", "1");
            game.Press("recipeHandler", "AddCoffee", "1");
        }
        game.Press("shopHandler", "AddSpice", "1");
        game.Press("shopHandler", "Checkout");
        game.Press("manager", "Prep");
        game.Press("recipeHandler", "AddSpice", "1");
        game.Slide("saveManager", "recipeTempSlider", 0.5f);
        game.Press("manager", "TurnIn");
        game.Wait(3);
    }

    /// <summary>The first script of that class in the scene.</summary>
    protected T Get<T>() where T : Component
    {
        foreach (GameObject go in game.scene.objects)
            if (go && go.GetComponent<T>() != null) return go.GetComponent<T>();
        return null;
    }

    /// <summary>Live scripts of a class, clones included.</summary>
    protected static IEnumerable<T> Live<T>()
    {
        var all = (List<Component>)typeof(Loop).GetField("all", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return all.OfType<T>();
    }

    public void Dispose()
    {
        Assert.Empty(Loop.errors);
        Loop.Clear();
        Directory.Delete(data, true);
    }
}

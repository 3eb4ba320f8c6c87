/*
 * Tests what the save keeps across restarts: settings levels and depth of field, the recipe
 * temperature, and a full list of game state before and after a restart. Each test plays a new
 * game, changes state through host commands, lets the save run, then calls Start on the same data
 * folder and reads the reloaded values. Parts gathers the state into one array, so a single
 * Assert.Equal compares every field in order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class saveTests : gameTest
{
    [Fact]
    public void SettingsClampTheLevelsSaveOnCloseAndComeBackAfterARestart()
    {
        NewGame();
        settings set = settings.handler;
        game.Press("settings", "Open");
        Assert.True(set.root.activeSelf);
        // Three BGM presses down and two SFX presses up stop at 0 and 3; level 0 hides the first
        // bar and gives volume 0, and level 3 gives volume 1.
        for (int i = 0; i < 3; i++) game.Press("settings", "BGM", "-1");
        for (int i = 0; i < 2; i++) game.Press("settings", "SFX", "1");
        Assert.Equal(0f, set.bgmLevel);
        Assert.Equal(0f, settings.bgmVolume);
        Assert.False(set.bgmLevels[0].gameObject.activeSelf);
        Assert.Equal(3f, set.sfxLevel);
        Assert.Equal(1f, settings.sfxVolume);
        // A depth-of-field slider value of 60 sets intensity 0.6 at once, while BlurBias starts at
        // 0 and rises over the next two seconds.
        game.Slide("settings", "dofSlider", 60);
        Assert.Equal(0.6f, Shader.GetGlobalFloat("dofIntensity"), 4);
        Assert.Equal(0f, Shader.GetGlobalFloat("BlurBias"));
        game.Wait(2);
        Assert.True(Shader.GetGlobalFloat("BlurBias") > 0);
        // Closing settings saves the levels; the changes made after closing are not saved, so the
        // restart still reads 0 and 3.
        game.Press("settings", "Open");
        Assert.False(set.root.activeSelf);
        Assert.Equal(0f, ES3.Load<float>("bgmVolume", "player.es3"));
        game.Press("settings", "BGM", "1");
        game.Press("settings", "SFX", "-2");

        Start();
        set = settings.handler;
        Assert.Equal(0f, set.bgmLevel);
        Assert.Equal(3f, set.sfxLevel);
        Assert.Equal(0f, settings.bgmVolume);
        Assert.Equal(1f, settings.sfxVolume);
        Assert.Equal(0f, manager.menu.aud.volume);
        Assert.Equal(60f, set.dofSlider.value);
        Assert.Equal(0.6f, Shader.GetGlobalFloat("dofIntensity"), 4);
        // These volumes are static and outlive the host, so they are reset to keep later tests
        // from starting muted.
        settings.bgmVolume = settings.sfxVolume = 1;
    }

    [Fact]
    public void DepthOfFieldStaysThroughTheIdleCinematic()
    {
        NewGame();
        game.Slide("settings", "dofSlider", 60);
        // After 55 idle seconds the opening cinematic is active, and depth of field must keep its
        // value through it.
        game.Wait(55);
        Assert.True(Get<openingCinematic>().gameObject.activeSelf);
        Assert.Equal(0.6f, Shader.GetGlobalFloat("dofIntensity"), 4);
    }

    [Fact]
    public void TheSavedTemperatureIsTheRecipesFromTheStartOfARestart()
    {
        NewGame();
        game.Press("manager", "OpenPlay");
        game.Press("manager", "Prep");
        // Slider 0.5 gives 200°, which the restart reads back after the day ends and the save has
        // run.
        game.Slide("saveManager", "recipeTempSlider", 0.5f);
        game.Press("manager", "EndDay");
        game.Wait(3);
        Start();
        Assert.Equal(200f, manager.recipe.temp);
    }

    object[] Parts()
    {
        menuHandler menu = manager.menu;
        recipeHandler r = manager.recipe;
        // Lists are joined into strings so they compare by content rather than by reference.
        return new object[]
        {
            manager.money, manager.totalRevenue, manager.goodsCost, manager.curDay, manager.prevDailyProfit,
            manager.popularityBuffer, manager.prevPopularity, manager.milk, manager.spice, manager.coffee,
            manager.cupCost, r.milkAmount, r.spiceAmount, r.coffeeAmount, manager.save.recipeTempSlider.value,
            string.Join(",", manager.forecast), manager.curWeather, menu.counters[0].level, menu.counters[1].level,
            menu.counters[1].gameObject.activeSelf, r.refillOpen, menu.canopy.activeSelf, menu.heater.activeSelf,
            string.Join(",", manager.repairs.houseUpgrades), string.Join(",", manager.delivery.curUpgrades),
            menu.counters[0].rend.sprite.name, manager.repairs.houseRends[0].sprite.name, manager.delivery.cars[1].sideDecal.activeSelf,
            manager.dialogue.dialogueList[0].hasPlayed, string.Join(",", Get<tutorial>().tutorials.Select(t => t.hasPlayed)),
            manager.playerName
        };
    }

    [Fact]
    public void EveryPartIsSavedAndLoadedAfterADayWithFractionalSums()
    {
        NewGame(1);
        // Money 1000 pays for the counter level, the second counter, gear, a repair and a delivery
        // upgrade.
        manager.money = 1000;
        game.Press("counter1", "OpenLevelUp");
        game.Press("counter1", "ChooseLevel", "2");
        game.Press("counter1", "ConfirmLevel");
        game.Press("counter1", "AddSecondary");
        game.Press("manager", "SelectGear", "0");
        game.Press("manager", "InstallGear", "false");
        game.Press("house", "SelectRepairs", "0");
        game.Press("house", "ConfirmRepair");
        game.Press("delivery", "SelectUpgrade", "0");
        game.Press("delivery", "Upgrade");
        game.Press("shopHandler", "AddSpice", "1");
        game.Press("recipeHandler", "AddCost", "1");
        OpenDay();
        for (int i = 0; i < 4; i++) game.Click();
        game.Press("recipeHandler", "Prep", "0");
        game.Press("recipeHandler", "Prep", "1");
        // Waits up to 90 s for the stat display that marks the closed day.
        for (int i = 0; i < 90 && !manager.statDisplay.activeSelf; i++) game.Wait(1);
        manager.dialogue.dialogueList[0].hasPlayed = true;
        game.Press("manager", "EndDay");
        game.Wait(5);
        // The gross profit is saved as text containing a decimal point, showing that fractional
        // sums reach the save.
        Assert.Contains(".", ES3.Load<string>("grossProfit", "player.es3"));
        object[] parts = Parts();

        Start();
        Assert.Equal(parts, Parts());
    }
}

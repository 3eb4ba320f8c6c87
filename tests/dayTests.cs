/*
 * Tests a shop day from turning in the recipe through filling gallons, customers buying, closing
 * and ending the day, plus how weather and gear set the spawn rate and the look. Each test starts
 * a new game through the shared base, usually calls OpenDay to stock and turn in a recipe, then
 * advances simulated time with game.Wait and checks fields on the manager and its menus. Customers
 * lists active customer scripts, spawned clones included. WaitFor steps time in 0.1 s frames until
 * a condition holds or its budget runs out, and leaves the verdict to the test's own assertions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class dayTests : gameTest
{
    static List<npcBehaviour> Customers()
    {
        // The bool check skips destroyed Unity objects, and inactive customers are dropped as
        // well.
        return Live<npcBehaviour>().Where(c => c && c.gameObject.activeInHierarchy).ToList();
    }

    void WaitFor(System.Func<bool> done, float seconds)
    {
        // Unlike Until in the account tests, this never asserts, so callers check the result
        // afterwards.
        for (float t = 0; t < seconds && !done(); t += 0.1f) game.Wait(0.1f);
    }

    [Fact]
    public void TurnInIsRefusedShortOfIngredientsElseFadesIntoTheOpenDayWithTomorrowsWeather()
    {
        NewGame();
        game.Press("manager", "OpenPlay");
        // Turning in with no recipe is refused with a message.
        game.Press("manager", "TurnIn");
        Assert.Contains("Not enough ingredients!", game.messages);
        for (int i = 0; i < 3; i++) game.Press("recipeHandler", "AddMilk", "1");
        game.Press("manager", "Shop");
        game.Press("shopHandler", "AddMilk", "1");
        game.Press("shopHandler", "Checkout");
        game.Press("manager", "TurnIn");
        // Three milk in the recipe is still too much for the stock bought, so no fade starts and
        // the prep menu stays open; one milk less (182) is enough.
        Assert.False(manager.fade);
        Assert.True(manager.menu.prepMenu.activeSelf && !manager.menu.uiAnims[0].close);

        game.Press("recipeHandler", "AddMilk", "-1");
        // forecast[1] is tomorrow, and turning in makes it the current weather.
        manager.forecast[1] = globalManager.Weather.Rain;
        game.Press("manager", "TurnIn");
        Assert.True(manager.fade && manager.fadeDir == 1);
        // The start money of 19.5 and the "Day -1-" label are already set the moment the fade
        // begins, before the stand opens.
        Assert.Equal((19.5f, globalManager.Weather.Rain, "Day -1-"), (manager.startMoney, manager.curWeather, manager.menu.dayText.text));
        Assert.False(manager.isOpen);
        // About two seconds of fade pass before the stand opens; fadeDir then flips to -1, and
        // after two more seconds the screen is fully transparent.
        game.Wait(2.1f);
        Assert.True(manager.isOpen && manager.spawners.activeSelf && manager.menu.gameUI.activeSelf && manager.dayNightScript.active);
        Assert.Equal(-1, manager.fadeDir);
        // Rain gives a rain boost of 0.15, the medium rain clip and a global weatherIntensity of
        // 0.9.
        Assert.Equal(0.15f, manager.rainBoost);
        Assert.True(manager.environment.aud.enabled);
        Assert.Same(manager.environment.medRain, manager.environment.aud.clip);
        Assert.Equal(0.9f, Shader.GetGlobalFloat("weatherIntensity"), 4);
        game.Wait(2.1f);
        Assert.False(manager.fade);
        Assert.Equal(0f, manager.fadeScreen.color.a);
    }

    [Fact]
    public void PrepFillsAnEmptyGallonOnceTheRefillIsDoneAndStopsWhenStockRunsOut()
    {
        NewGame();
        OpenDay();
        manager.spawners.SetActive(false);
        recipeHandler recipe = manager.recipe;
        // Prep starts the refill animation, but the gallon stays at 0 until the fill completes.
        game.Press("recipeHandler", "Prep", "0");
        Assert.True(recipe.refills[0].filling && recipe.refills[0].anim.enabled);
        Assert.Equal((0, 3f), (recipe.gallonValue[0], manager.milk));
        game.Wait(3);
        // One fill of twelve cups takes milk from 3 down to 1.5, leaving stock for exactly one
        // more fill.
        Assert.Equal((12, 1.5f, 0.5f, 1.5f), (recipe.gallonValue[0], manager.milk, manager.spice, manager.coffee));
        Assert.False(recipe.refills[0].filling);
        // Prep on a full gallon starts no refill.
        game.Press("recipeHandler", "Prep", "0");
        Assert.False(recipe.refills[0].filling);

        // A waiting gallon cools from the recipe's 201° and shows it
        recipe.gallonValue[0] = 3;
        game.Slide("counters", "tempSlider", 0.55f);
        game.Press("recipeHandler", "Prep", "0");
        // With spawners off, nobody buys, so the three cups stay for twelve seconds while the icon
        // moves to the second temperature sprite.
        game.Wait(12);
        Assert.Equal(3, recipe.gallonValue[0]);
        Assert.Equal(recipe.tempSprites[1], recipe.refills[0].tempIcon.sprite);
        Assert.DoesNotContain("No more ingredients!", game.messages);
        // The Prep pressed while cups were left takes effect once the gallon hits zero: it fills
        // to 12 within a frame, uses up the last stock and raises the message.
        recipe.gallonValue[0] = 0;
        game.Wait(0.02f);
        Assert.Equal((12, 0f, 0f, 0f), (recipe.gallonValue[0], manager.milk, manager.spice, manager.coffee));
        Assert.Contains("No more ingredients!", game.messages);

        recipe.gallonValue[0] = 0;
        // With no stock left, Prep starts no refill.
        game.Press("recipeHandler", "Prep", "0");
        Assert.False(recipe.refills[0].filling);
        Assert.Equal(10f, Time.timeScale);
    }

    [Fact]
    public void CustomersBuyCupsRaisingMoneyAndRevenueAndOneWhoCantPayComplains()
    {
        NewGame();
        game.Press("manager", "OpenPlay");
        game.Press("manager", "Prep");
        OpenDay();
        game.Press("recipeHandler", "Prep", "0");
        recipeHandler recipe = manager.recipe;
        float money = manager.money;
        // Waits up to 30 s for the first sale.
        WaitFor(() => manager.money > money, 30);
        // The gallon began at 12, so the missing cups are the ones sold; at the starting price
        // each cup adds 1 to both money and revenue.
        int sold = 12 - recipe.gallonValue[0];
        Assert.InRange(sold, 1, 4);
        Assert.Equal(money + sold, manager.money);
        Assert.Equal(sold, manager.totalRevenue);
        Assert.True(manager.popularityBuffer > 0);

        // At a price of 5, a customer gets the cup count shown but no cup, shows emote 7, and
        // neither money nor the gallon changes.
        manager.cupCost = 5;
        money = manager.money;
        int left = recipe.gallonValue[0];
        npcBehaviour customer = null;
        WaitFor(() => (customer = Customers().FirstOrDefault(c => c.cupCountAnim.gameObject.activeSelf && !c.cupObj.activeSelf)) != null, 30);
        Assert.Same(customer.emotes[7], customer.emoteIcon.sprite);
        Assert.Equal((money, left), (manager.money, recipe.gallonValue[0]));
    }

    [Fact]
    public void CustomersBuyFromTheStockedGallonOfTheSecondCounter()
    {
        NewGame();
        OpenDay();
        // Counter 1 is switched on and its gallon stocked directly with 5 cups; customers buy from
        // it while counter 0's empty gallon stays at 0.
        manager.menu.counters[1].gameObject.SetActive(true);
        int[] gallons = manager.recipe.gallonValue;
        gallons[1] = 5;
        WaitFor(() => gallons[1] < 5, 40);
        Assert.InRange(gallons[1], 0, 4);
        Assert.Equal(0, gallons[0]);
    }

    [Fact]
    public void TheDayClosesWithTheCycleAndEndDaySavesShiftsTheForecastAndMovesOn()
    {
        NewGame();
        OpenDay();
        game.Press("recipeHandler", "Prep", "0");
        game.Press("manager", "FastForward");
        // The forecast is copied before the day ends so the shift can be compared afterwards.
        var forecast = (globalManager.Weather[])manager.forecast.Clone();
        WaitFor(() => !manager.isOpen, 30);
        Assert.False(manager.isOpen);
        Assert.False(manager.dayNightScript.active);
        // Closing leaves the day-night cycle on colour 5, the stat display on, the spawners off
        // and time back at normal speed.
        Assert.Equal(5, manager.dayNightScript.activeColor);
        Assert.True(manager.statDisplay.activeSelf && !manager.spawners.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(manager.money - manager.startMoney, manager.dailyProfit);
        Assert.Equal(manager.popularity, manager.dailyPopularity, 2);

        game.Press("manager", "EndDay");
        Assert.Equal((1, manager.dailyProfit, manager.dailyPopularity), (manager.curDay, manager.prevDailyProfit, manager.prevPopularity));
        Assert.Equal((1, manager.dailyProfit), (ES3.Load<int>("curDay", "player.es3"), ES3.Load<float>("prevProfit", "player.es3")));
        // EndDay drops today's entry and moves the next four forward one place; forecast0 is only
        // found in the save after the 3 s wait.
        Assert.Equal(forecast.Skip(1).Take(4), manager.forecast.Take(4));
        game.Wait(3);
        Assert.Equal((int)forecast[1], ES3.Load<int>("forecast0", "player.es3"));
        Assert.False(manager.statDisplay.activeSelf);
        // On day 1, worldProgress reads 1/90.
        Assert.Equal(1 / 90f, Shader.GetGlobalFloat("worldProgress"));

        // From day 6, EndDay keeps the day at 6 both in memory and in the save.
        manager.curDay = 6;
        game.Press("manager", "EndDay");
        Assert.Equal((6, 6), (manager.curDay, ES3.Load<int>("curDay", "player.es3")));
    }

    [Fact]
    public void WeatherAndGearSetTheSpawnRateAndTheLook()
    {
        NewGame();
        manager.forecast[1] = globalManager.Weather.Storm;
        OpenDay();
        // A storm uses the heavy rain clip and darkens the sky so red, green and blue each equal a
        // quarter of alpha.
        Assert.Same(manager.environment.heavyRain, manager.environment.aud.clip);
        Color sky = manager.dayNightScript.curColor;
        Assert.Equal((sky.a * 0.25f, sky.a * 0.25f, sky.a * 0.25f), (sky.r, sky.g, sky.b));

        var spawner = Get<npcSpawner>();
        FieldInfo buffer = typeof(npcSpawner).GetField("spawnBuffer", BindingFlags.NonPublic | BindingFlags.Instance);
        // Zeroes the private spawnBuffer, runs one second and reads how far it fell; dividing by
        // 0.2 gives the rate, so a drop of 0.26 reads as 1.3.
        System.Func<float> rate = () => { buffer.SetValue(spawner, 0f); game.Wait(1); return -(float)buffer.GetValue(spawner) / 0.2f; };
        manager.popularity = manager.popularityBuffer = 1;
        menuHandler menu = manager.menu;
        // With popularity 1 and the storm's rain boost the rate is 1.3; the canopy adds 0.35,
        // swapping rain for a 0.15 snow boost gives 1.7, the heater adds 0.15 and decorations add
        // 1.
        Assert.Equal(1.3f, rate(), 3);
        menu.canopy.SetActive(true);
        Assert.Equal(1.65f, rate(), 3);
        manager.rainBoost = 0;
        manager.snowBoost = 0.15f;
        Assert.Equal(1.7f, rate(), 3);
        menu.heater.SetActive(true);
        Assert.Equal(1.85f, rate(), 3);
        menu.decorations.SetActive(true);
        Assert.Equal(2.85f, rate(), 3);

        manager.rainBoost = 0.35f;
        game.Press("recipeHandler", "Prep", "0");
        npcBehaviour customer = null;
        WaitFor(() => (customer = Customers().FirstOrDefault()) != null, 30);
        game.Wait(0.1f);
        // With rain and snow boosts both set, a customer carries an umbrella and shows breath;
        // clearing the snow boost hides the breath in the next frame.
        Assert.True(customer.umbrellaObj.activeSelf && customer.breathCloud.activeSelf);
        manager.snowBoost = 0;
        game.Wait(0.02f);
        Assert.False(customer.breathCloud.activeSelf);
    }

    [Fact]
    public void DepthRendererPutsAZTintedCopyUnderEachHousePieceAndKeepsItsSprite()
    {
        Start();
        houseRestoration house = manager.repairs;
        SpriteRenderer piece = house.houseRends[2];
        // The first child of each house piece is the copy, on layer 9 with the "depth" material
        // and red at 0.5.
        SpriteRenderer copy = piece.transform.GetChild(0).GetComponent<SpriteRenderer>();
        Assert.Equal((9, "depth"), (copy.gameObject.layer, copy.material.name));
        Assert.Equal(0.5f, copy.color.r, 3);
        Assert.Same(piece.sprite, copy.sprite);
        piece.sprite = house.repairedPieces[2];
        // After the piece's sprite is swapped, the copy shows the same sprite 7.1 s later.
        game.Wait(7.1f);
        Assert.Same(piece.sprite, copy.sprite);
    }
}

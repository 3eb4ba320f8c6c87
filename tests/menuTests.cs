/*
 * Tests menu switching, shop buying and selling, recipe limits and the game speed controls by
 * pressing host commands on the manager, shopHandler and recipeHandler after a new game, then
 * reading panels and fields. Play must be opened before the play-side panels, and panels slide out
 * over about two seconds, so tests wait before checking that a panel is inactive.
 */
using UnityEngine;
using Xunit;

public class menuTests : gameTest
{
    [Fact]
    public void EachMenuClosesTheOthersAndTheMoneyShowsOffTheMainMenu()
    {
        NewGame();
        menuHandler menu = manager.menu;
        Assert.False(menu.moneyDisplay.activeSelf);
        game.Press("manager", "OpenPlay");
        Assert.False(menu.mainRoot.activeSelf);
        Assert.True(menu.prepMenu.activeSelf && !menu.uiAnims[0].close);
        Assert.True(menu.moneyDisplay.activeSelf);

        // For each panel the other roots are switched on first, so the assertion proves that
        // opening the panel itself turns them off.
        foreach (var (method, panel) in new[] { ("Forecast", menu.forecast), ("Gear", menu.gear), ("Shop", menu.shop), ("Prep", menu.prep) })
        {
            foreach (GameObject other in new[] { menu.mainRoot, menu.gameUI, manager.statDisplay, manager.deliveryRoot })
                other.SetActive(true);
            game.Press("manager", method);
            Assert.True(panel.activeSelf);
            Assert.False(menu.mainRoot.activeSelf || menu.gameUI.activeSelf || manager.statDisplay.activeSelf || manager.deliveryRoot.activeSelf);
            // Opening a panel starts the prep menu's slide-out, and two seconds later that menu is
            // inactive.
            Assert.True(menu.uiAnims[0].close);
        }
        game.Wait(2);
        Assert.False(menu.prepMenu.activeSelf);

        // The clip is set to the game music first, so the switch back to mainBGM on OpenMain can
        // be seen.
        menu.aud.clip = menu.gameBGM;
        game.Press("manager", "OpenMain");
        Assert.True(menu.mainRoot.activeSelf);
        Assert.Same(menu.mainBGM, menu.aud.clip);
        Assert.True(menu.aud.isPlaying);
        Assert.False(menu.moneyDisplay.activeSelf);
    }

    [Fact]
    public void ForecastGearShopAndPrepPanelsSlideOutWhenAnotherMenuOpensAndInAgainLater()
    {
        NewGame();
        menuHandler menu = manager.menu;
        game.Press("manager", "OpenPlay");
        // Opening all four panels in turn and then the main menu leaves none of them active after
        // the slide; Gear opens again later.
        foreach (string method in new[] { "Prep", "Forecast", "Gear", "Shop" }) game.Press("manager", method);
        game.Press("manager", "OpenMain");
        game.Wait(2);
        Assert.False(menu.forecast.activeSelf || menu.gear.activeSelf || menu.shop.activeSelf || menu.prep.activeSelf);
        game.Press("manager", "OpenPlay");
        game.Press("manager", "Gear");
        game.Wait(2);
        Assert.True(menu.gear.activeSelf);
    }

    [Fact]
    public void ShopBuysWithinTheMoneySellsOnlyWholeStockAndChecksOut()
    {
        NewGame();
        game.Press("manager", "OpenPlay");
        game.Press("manager", "Shop");
        manager.money = 1;
        // Each milk costs 0.5 here, so with money 1 the third press is refused; coffee is refused
        // once the total uses all the money, and spice can't drop below zero stock.
        for (int i = 0; i < 3; i++) game.Press("shopHandler", "AddMilk", "1");
        game.Press("shopHandler", "AddCoffee", "1");
        game.Press("shopHandler", "AddSpice", "-1");
        var shop = Get<shopHandler>();
        Assert.Equal((2, 0, 0), (shop.milkQty, shop.coffeeQty, shop.spiceQty));
        Assert.Equal("-$1.00", shop.totalText.text);
        game.Press("shopHandler", "Checkout");
        Assert.Equal((0f, 2f, 1f, 0), (manager.money, manager.milk, manager.goodsCost, shop.milkQty));

        // Selling stops at the two units held, returns their 1.00 and brings goodsCost back to 0.
        for (int i = 0; i < 3; i++) game.Press("shopHandler", "AddMilk", "-1");
        Assert.Equal(-2, shop.milkQty);
        Assert.Equal("+$1.00", shop.totalText.text);
        game.Press("shopHandler", "Checkout");
        Assert.Equal((1f, 0f, 0f), (manager.money, manager.milk, manager.goodsCost));

        // Doubling costMult makes milk cost 1, so only one fits in money 1.
        manager.costMult = 2;
        game.Press("shopHandler", "AddMilk", "1");
        game.Press("shopHandler", "AddMilk", "1");
        Assert.Equal(1, shop.milkQty);
    }

    [Fact]
    public void RecipeAmountsAndPriceStepWithinBoundsAndSetTheTastes()
    {
        NewGame();
        game.Press("manager", "OpenPlay");
        game.Press("manager", "Prep");
        recipeHandler recipe = manager.recipe;
        // Eleven presses either way stop the milk at 5 and at 0; the price likewise stops at 5 and
        // 0.
        for (int i = 0; i < 11; i++) game.Press("recipeHandler", "AddMilk", "1");
        Assert.Equal(5f, recipe.milkAmount);
        for (int i = 0; i < 11; i++) game.Press("recipeHandler", "AddMilk", "-1");
        Assert.Equal(0f, recipe.milkAmount);
        for (int i = 0; i < 17; i++) game.Press("recipeHandler", "AddCost", "1");
        Assert.Equal(5f, manager.cupCost);
        for (int i = 0; i < 21; i++) game.Press("recipeHandler", "AddCost", "-1");
        Assert.Equal(0f, manager.cupCost);
        // The slider at 1 gives 210°, shown with the degree sign; at 0.5 it gives 200°.
        game.Slide("counters", "tempSlider", 1);
        game.Wait(0.02f);
        Assert.Equal((210f, "210°"), (recipe.temp, recipe.tempText.text));

        // Two milk, two spice and three coffee give sweetness 0.1, hotness 0.5 and caffeine 0.2;
        // the rain boost of 0.15 raises caffeine to 0.3 in the next frame.
        foreach (string add in new[] { "AddMilk", "AddMilk", "AddSpice", "AddSpice", "AddCoffee", "AddCoffee", "AddCoffee" })
            game.Press("recipeHandler", add, "1");
        game.Slide("counters", "tempSlider", 0.5f);
        game.Wait(0.02f);
        Assert.Equal((200f, 0.1f, 0.5f, 0.2f), (recipe.temp, recipe.sweetness, recipe.hotness, recipe.caffeine));
        manager.rainBoost = 0.15f;
        game.Wait(0.02f);
        Assert.Equal(0.3f, recipe.caffeine);
    }

    [Fact]
    public void PlayPauseAndFastForwardCycleTheGameSpeed()
    {
        NewGame();
        OpenDay();
        menuHandler menu = manager.menu;
        // Pausing sets scale 0 and sprite 0, so timeOfDay stays put through a one-second wait.
        game.Press("manager", "PlayPause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Same(menu.timeSprites[0], menu.playPauseButton.sprite);
        float time = manager.timeOfDay;
        game.Wait(1);
        Assert.Equal(time, manager.timeOfDay);
        game.Press("manager", "PlayPause");
        Assert.Equal(1f, Time.timeScale);
        Assert.Same(menu.timeSprites[1], menu.playPauseButton.sprite);

        // Fast forward sets scale 2.5 and dims the button's red to 0.5, so one second advances
        // timeOfDay by 2.5.
        game.Press("manager", "FastForward");
        Assert.Equal(2.5f, Time.timeScale);
        Assert.Equal(0.5f, menu.fastForwardButton.color.r);
        time = manager.timeOfDay;
        game.Wait(1);
        Assert.Equal(time + 2.5f, manager.timeOfDay, 3);
        // PlayPause from fast forward returns to speed 1 and restores red 0.8; a second
        // FastForward press also toggles back to 1.
        game.Press("manager", "PlayPause");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.8f, menu.fastForwardButton.color.r);
        game.Press("manager", "PlayPause");
        game.Press("manager", "FastForward");
        Assert.Equal(2.5f, Time.timeScale);
        game.Press("manager", "FastForward");
        Assert.Equal(1f, Time.timeScale);
    }
}

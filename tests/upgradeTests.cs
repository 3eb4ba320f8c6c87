/*
 * Tests the purchase paths: counter levels and the second counter, gear, house repairs, the final
 * shop and delivery car upgrades, plus delivery orders. Each test sets manager.money just below or
 * at a price. It then checks that a short balance changes nothing, while enough money is charged
 * exactly, shows the bought pieces and saves the result to player.es3. Up and Open are helpers for
 * the counter tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class upgradeTests : gameTest
{
    /// <summary>
    /// Runs one full counter purchase: open the level-up panel, pick the level, confirm.
    /// </summary>
    void Up(string counter, int level)
    {
        game.Press(counter, "OpenLevelUp");
        game.Press(counter, "ChooseLevel", level.ToString());
        game.Press(counter, "ConfirmLevel");
    }

    /// <summary>
    /// Builds one digit per level-up button, 1 where it can be pressed. For example, "0100" means
    /// only the level 2 button is open.
    /// </summary>
    string Open()
    {
        return string.Concat(manager.menu.levelUpButtons.Select(b => b.interactable ? 1 : 0));
    }

    [Fact]
    public void CounterUpgradesOpenOnlyTheNextLevelChargeItAndBuildTheSecondCounter()
    {
        NewGame();
        menuHandler menu = manager.menu;
        counterBehaviour c1 = menu.counters[0], c2 = menu.counters[1];
        game.Press("counter1", "OpenLevelUp");
        // A counter at level 1 opens only level 2, which costs $100.
        Assert.Equal("0100", Open());
        game.Press("counter1", "ChooseLevel", "2");
        Assert.Equal("$100", menu.upgradeCostText.text);
        // With 99 the confirm does nothing. With 1699 it charges 100, raises the level to 2, shows
        // the second level sprite and saves counter1Level.
        manager.money = 99;
        game.Press("counter1", "ConfirmLevel");
        Assert.Equal(1, c1.level);
        Assert.Equal(99f, manager.money);
        manager.money = 1699;
        game.Press("counter1", "ConfirmLevel");
        Assert.Equal(2, c1.level);
        Assert.Equal(1599f, manager.money);
        Assert.Same(c1.levelSprites[1], c1.rend.sprite);
        Assert.Equal(2, ES3.Load<int>("counter1Level", "player.es3"));

        // Level 2 shows the add-secondary button. The second counter costs 600 (599 fails, and
        // 1599 leaves 999) and opens a second refill slot.
        Assert.True(c1.addSecondary.activeSelf);
        manager.money = 599;
        game.Press("counter1", "AddSecondary");
        Assert.False(c2.gameObject.activeSelf);
        manager.money = 1599;
        game.Press("counter1", "AddSecondary");
        Assert.True(c2.gameObject.activeSelf);
        Assert.Equal(999f, manager.money);
        Assert.Equal(2, menu.recipe.refillOpen);
        Assert.True(menu.recipe.refills[1].button.gameObject.activeSelf);

        // Level 3 costs 200 (999 to 799) and raises the first gallon's cup limit to 20.
        game.Press("counter1", "OpenLevelUp");
        Assert.Equal("0010", Open());
        Up("counter1", 3);
        Assert.Equal(799f, manager.money);
        Assert.Equal(20, menu.recipe.maxCups[0]);
        // Level 4 stays shut, with all buttons at 0, until the second counter also reaches level
        // 3. Then only level 4 opens.
        game.Press("counter1", "OpenLevelUp");
        Assert.Equal("0000", Open());
        Up("counter2", 2);
        Up("counter2", 3);
        game.Press("counter1", "OpenLevelUp");
        Assert.Equal("0001", Open());
        game.Press("counter1", "ChooseLevel", "4");
        // The two counter2 upgrades and the final level together spend 700, from 799 to 99. The
        // final level swaps the counter sprite for the single unit, opens a third refill, hides
        // both upgraders and sets the second counter to level 4 as well.
        game.Press("counter1", "ConfirmLevel");
        Assert.Equal(99f, manager.money);
        Assert.True(c1.singleUnit.activeSelf);
        Assert.False(c1.rend.enabled);
        Assert.Equal(3, menu.recipe.refillOpen);
        Assert.True(menu.recipe.refills[2].button.gameObject.activeSelf);
        Assert.False(menu.counterUpgraders[0].activeSelf || menu.counterUpgraders[1].activeSelf);
        Assert.Equal(4, c2.level);
    }

    [Fact]
    public void LevelUpShowsEachLevelsSpriteThenTheSingleUnit()
    {
        NewGame();
        counterBehaviour c = manager.menu.counters[0];
        for (int level = 2; level <= 3; level++)
        {
            // LevelUp raises the level without the purchase panel, each step showing
            // levelSprites[level - 1]. The fourth step hides the sprite and shows the single unit.
            game.Press("counter1", "LevelUp");
            Assert.Same(c.levelSprites[level - 1], c.rend.sprite);
        }
        game.Press("counter1", "LevelUp");
        Assert.Equal(4, c.level);
        Assert.False(c.rend.enabled);
        Assert.True(c.singleUnit.activeSelf);
    }

    [Fact]
    public void AFinalStandLoadsWithTheLargeGallons()
    {
        NewGame();
        // Three LevelUp calls from level 1 reach the final stand. After a restart, level 4 and the
        // 20-cup limit are loaded back.
        for (int i = 0; i < 3; i++) game.Press("counter1", "LevelUp");
        Start();
        Assert.Equal(4, manager.menu.counters[0].level);
        Assert.Equal(20, manager.recipe.maxCups[0]);
    }

    [Fact]
    public void GearInstallsForItsCostAndChoosingItAgainRefundsIt()
    {
        NewGame();
        menuHandler menu = manager.menu;
        manager.money = 100;
        // Gear 0, the canopy, costs $40.00, shown with cents. Installing it takes 100 to 60, and
        // selecting an installed piece again removes it and refunds the 40.
        game.Press("manager", "Gear");
        game.Press("manager", "SelectGear", "0");
        Assert.True(menu.gearConfirm.activeSelf);
        Assert.Equal("Canopy $40.00", menu.gearText.text + " " + menu.gearCostText.text);
        game.Press("manager", "InstallGear", "false");
        Assert.True(menu.canopy.activeSelf);
        Assert.Equal(60f, manager.money);
        game.Press("manager", "SelectGear", "0");
        Assert.False(menu.canopy.activeSelf);
        Assert.Equal(100f, manager.money);

        // 79 is not enough for gear 2, so the install is refused and money stays the same.
        manager.money = 79;
        game.Press("manager", "SelectGear", "2");
        game.Press("manager", "InstallGear", "false");
        Assert.False(menu.decorations.activeSelf);
        Assert.Equal(79f, manager.money);
    }

    [Fact]
    public void RepairsChargeAndShowTheirPieceAndAllFourOpenTheStandardUpgrades()
    {
        NewGame();
        houseRestoration house = manager.repairs;
        // The repairs panel is available at prep time. A $30 roof repair is refused at 29, leaving
        // the money unchanged.
        game.Press("manager", "OpenPlay");
        Assert.True(house.repairsRoot.activeSelf);
        game.Press("house", "OpenRepairs");
        Assert.True(house.upgradeRoot.activeSelf);
        manager.money = 29;
        game.Press("house", "SelectRepairs", "0");
        Assert.Equal("Roof $30.00", house.upgradeText.text + " " + house.costText.text);
        game.Press("house", "ConfirmRepair");
        Assert.False(house.houseUpgrades[0]);
        Assert.Equal(29f, manager.money);
        manager.money = 300;
        // Each repair is confirmed twice, and from 300 the four leave exactly 0. Each shows its
        // repaired sprite and locks its button, and the last saves houseRepair3.
        for (int i = 0; i < 4; i++)
        {
            game.Press("house", "SelectRepairs", i.ToString());
            game.Press("house", "ConfirmRepair");
            game.Press("house", "ConfirmRepair");
            Assert.Same(house.repairedPieces[i], house.houseRends[i].sprite);
            Assert.False(house.buttons[i].interactable);
        }
        Assert.Equal(0f, manager.money);
        Assert.True(ES3.Load<bool>("houseRepair3", "player.es3"));
        // With all four repairs done, the standard upgrades open, both repair panels close and
        // tutorial 5 announces it.
        Assert.True(house.standardUpgrades.activeSelf);
        Assert.False(house.repairsRoot.activeSelf || house.upgradeRoot.activeSelf);
        Assert.Equal("The house is restored: new upgrades are open.", Get<tutorial>().tutorials[5].rootPanel.text.text);
    }

    [Fact]
    public void FinalShopNeedsTheAtriumBeforeTheGardenAndAutoBrewPrepsByItself()
    {
        NewGame();
        for (int i = 0; i < 3; i++) game.Press("counter1", "LevelUp");
        finalShop shop = Get<finalShop>();
        manager.money = 449;
        game.Press("finalShop", "OpenUpgrade");
        Assert.True(shop.upgradeRoot.activeSelf);
        // Upgrade 2 needs upgrade 3 (the atrium) first. Without it, the confirm only shows a
        // message.
        game.Press("finalShop", "SetUpgrade", "2");
        game.Press("finalShop", "ConfirmUpgrade");
        Assert.Contains("You Must Install Atrium!", game.messages);
        Assert.False(shop.upgrade[2]);
        // Upgrades 3 and 2 together cost 350, from 449 to 99, and 99 is not enough for upgrade 0.
        // The bought ones show their pieces and lock their buttons.
        foreach (string id in new[] { "3", "2", "0" })
        {
            game.Press("finalShop", "SetUpgrade", id);
            game.Press("finalShop", "ConfirmUpgrade");
        }
        Assert.True(shop.upgradePiece[3].activeSelf && shop.upgradePiece[2].activeSelf);
        Assert.False(shop.buttons[2].interactable);
        Assert.False(shop.upgrade[0]);
        Assert.Equal(99f, manager.money);
        Assert.True(ES3.Load<bool>("finalUpgrade2", "player.es3"));

        // Confirm repeats the last set upgrade: 320 buys upgrade 0, and a second confirm on an
        // owned upgrade charges nothing. With it, the first gallon holds 12 cups three seconds
        // into the day.
        manager.money = 320;
        game.Press("finalShop", "ConfirmUpgrade");
        Assert.True(shop.upgrade[0]);
        manager.money = 320;
        game.Press("finalShop", "ConfirmUpgrade");
        Assert.Equal(320f, manager.money);
        OpenDay();
        game.Wait(3);
        Assert.Equal(12, manager.recipe.gallonValue[0]);
    }

    [Fact]
    public void WithAllFourFinalUpgradesTheButtonStaysHiddenAndAutoBrewGoesOn()
    {
        NewGame();
        // 2400 covers the whole counter chain, the second counter and final upgrades 3, 2 and 0.
        // Stock is filled before the day opens.
        manager.money = 2400;
        Up("counter1", 2);
        game.Press("counter1", "AddSecondary");
        Up("counter1", 3);
        Up("counter2", 2);
        Up("counter2", 3);
        Up("counter1", 4);
        finalShop shop = Get<finalShop>();
        foreach (string id in new[] { "3", "2", "0" })
        {
            game.Press("finalShop", "SetUpgrade", id);
            game.Press("finalShop", "ConfirmUpgrade");
        }
        manager.milk = manager.spice = manager.coffee = 100;
        OpenDay();
        // Spawners are off, so no customer drinks. After upgrade 1, an emptied first gallon is
        // back at 20 within 4 seconds.
        manager.spawners.SetActive(false);
        game.Press("finalShop", "SetUpgrade", "1");
        game.Press("finalShop", "ConfirmUpgrade");
        manager.recipe.gallonValue[0] = 0;
        game.Wait(4);
        Assert.Equal(20, manager.recipe.gallonValue[0]);
        // With all four final upgrades owned, the main menu keeps the shop button hidden.
        game.Press("manager", "OpenMain");
        Assert.False(shop.upgradeButton.gameObject.activeSelf);
    }

    [Fact]
    public void DeliveryCarUpgradesChargeAndShowOnEveryCar()
    {
        NewGame();
        deliveryManager delivery = manager.delivery;
        // The side decal, upgrade 0, costs $50 and shows on every car and the display car. Buying
        // it again charges nothing and its button is locked.
        manager.money = 100;
        game.Press("delivery", "OpenUpgrade");
        Assert.True(delivery.displayCar.gameObject.activeSelf && delivery.upgradeRoot.activeSelf);
        game.Press("delivery", "SelectUpgrade", "0");
        Assert.Equal("Side Decal $50", delivery.upgradeText.text + " " + delivery.costText.text);
        game.Press("delivery", "Upgrade");
        Assert.Equal(50f, manager.money);
        Assert.True(delivery.cars.All(c => c.sideDecal.activeSelf) && delivery.displayCar.sideDecal.activeSelf);
        Assert.False(delivery.upgradeButtons[0].interactable);
        game.Press("delivery", "Upgrade");
        Assert.Equal(50f, manager.money);
        // Upgrade 2 is refused at 50, leaving drivingSkills at 1. At 225, upgrade 2 and then
        // upgrade 1 spend it all, giving every car 1.75 driving skill and a topper.
        game.Press("delivery", "SelectUpgrade", "2");
        game.Press("delivery", "Upgrade");
        Assert.Equal(1f, delivery.cars[0].drivingSkills);
        Assert.Equal(50f, manager.money);
        manager.money = 225;
        game.Press("delivery", "Upgrade");
        game.Press("delivery", "SelectUpgrade", "1");
        game.Press("delivery", "Upgrade");
        Assert.True(delivery.cars.All(c => c.drivingSkills == 1.75f && c.topper.activeSelf));
        Assert.Equal(0f, manager.money);
        Assert.True(ES3.Load<bool>("deliveryUpgrade2", "player.es3"));
        // Once all three are bought, the upgrade button hides and upgrade 2 is saved.
        Assert.False(delivery.upgradeButton.gameObject.activeSelf);
    }

    [Fact]
    public void DeliveryOrderIsCappedByStockTakesCupsThenPaysForThoseTaken()
    {
        NewGame();
        OpenDay();
        manager.spawners.SetActive(false);
        deliveryManager delivery = manager.delivery;
        int[] gallons = manager.recipe.gallonValue;
        // The order text counts the cups the stock allows, so one cup in the first gallon gives "1
        // Cups". Declining hides the confirm and clears the text.
        gallons[0] = 1;
        game.Press("delivery", "OpenDelivery");
        Assert.Equal("1 Cups", manager.orderText.text);
        game.Press("delivery", "DeclineDelivery");
        Assert.False(delivery.deliveryConfirm.activeSelf);
        Assert.Equal("", manager.orderText.text);
        game.Press("delivery", "OpenDelivery");
        // Calling the car once the stock has dropped to zero only shows a message.
        gallons[0] = 0;
        game.Press("delivery", "CallCar");
        Assert.Contains("Not enough coffee!", game.messages);

        gallons[0] = 1;
        gallons[1] = 5;
        // The order size varies between openings, so the test reopens until it is 4, with 6 cups
        // in stock.
        for (int i = 0; i < 50 && manager.curOrder < 4; i++)
        {
            game.Press("delivery", "DeclineDelivery");
            game.Press("delivery", "OpenDelivery");
        }
        Assert.Equal(4, manager.curOrder);
        game.Press("delivery", "CallCar");
        Assert.Contains("Car is on the way!", game.messages);
        // Customers bought all but two cups while the car drove in: the two spill over both gallons
        gallons[1] = 1;
        deliveryCar car = delivery.cars[0];
        for (int i = 0; i < 50 && !car.deliveryButton.activeSelf; i++) game.Wait(0.1f);
        game.Press("car0", "Delivery");
        // The two remaining cups are taken across both gallons, emptying them. On the car's next
        // arrival it pays for those two cups, not the four ordered.
        Assert.Equal((0, 0), (gallons[0], gallons[1]));
        float money = manager.money;
        for (int i = 0; i < 300 && !car.deliveryButton.activeSelf; i++) game.Wait(0.1f);
        game.Press("car0", "Delivery");
        Assert.Equal(2 * manager.cupCost, manager.money - money);
    }
}

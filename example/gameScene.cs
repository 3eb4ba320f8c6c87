/*
 * Assembles the game's whole object graph in code: Build makes an empty gameScene and Create fills
 * it block by block, and every object is made through Obj, so each one lands in the objects list
 * in creation order. The small helpers stack components on top of Obj, while Art, Arts and Clip
 * hand out named placeholder sprites and audio clips. Most scripts are wired back to the single
 * globalManager kept in manager, which in turn is given the recipe, save, delivery, dialogue and
 * other scripts made here. Several objects are handed to more than one script, such as the fade
 * image, the temperature slider and the menu's audio source, so replacing one of them changes what
 * each of those scripts sees.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The game's scene, built in code as the engine would load it: every object the game uses, each
/// script's fields wired as the inspector would, short placeholder data and blank art. Scripts are
/// added in an order that lets each Start find what it reads.
/// </summary>
public class gameScene
{
    /// <summary>
    /// The hub script. Create sets it, and nearly every script built afterwards gets a reference
    /// back to it.
    /// </summary>
    public globalManager manager;
    /// <summary>
    /// Holds every GameObject created by Obj, including the inactive prefab templates, in creation
    /// order. Adding a component never adds an entry here.
    /// </summary>
    public List<GameObject> objects = new List<GameObject>();
    /// <summary>
    /// Pairs a slider with the method its change should run. Within this class, only the
    /// depth-of-field slider is entered, bound to that settings instance's UpdateDOF.
    /// </summary>
    public Dictionary<Slider, System.Action> sliderEvents = new Dictionary<Slider, System.Action>();
    /// <summary>
    /// A parentless root that is created inactive and made first. The template objects for actor
    /// bodies, the customer, the bird, the one-shot sound player, the downloader and the score row
    /// are placed under it.
    /// </summary>
    GameObject prefabs;

    /// <summary>
    /// Every object gets a RectTransform at creation, even world objects such as the house and the
    /// cars. A null parent leaves the object at the top level, and the active flag is set before
    /// the object is recorded.
    /// </summary>
    GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent);
        go.SetActive(active);
        objects.Add(go);
        return go;
    }

    Image Img(string name, Transform parent, bool active = true)
    {
        return Obj(name, parent, active).AddComponent<Image>();
    }

    TextMeshProUGUI Label(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Puts an Image and a Button on the same new object, adding the Image first.
    /// </summary>
    Button Btn(string name, Transform parent, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    /// <summary>
    /// The placeholder sprite is named after the object. Some callers, such as the house pieces,
    /// replace it straight away.
    /// </summary>
    SpriteRenderer Rend(string name, Transform parent, bool active = true)
    {
        SpriteRenderer r = Obj(name, parent, active).AddComponent<SpriteRenderer>();
        r.sprite = Art(name);
        return r;
    }

    /// <summary>
    /// Each call adds a new AudioSource, so an object that is passed in twice ends up with two
    /// sources.
    /// </summary>
    AudioSource Aud(GameObject go)
    {
        return go.AddComponent<AudioSource>();
    }

    // A panel that slides up into place when opened and turns off once it has slid out
    uiAnimator Anim(GameObject root, Transform target)
    {
        // Every panel gets the same settings: speed 5, distance 50 and an upward direction. Each
        // call also adds an AudioSource to the root and makes its own pair of whoosh clips.
        uiAnimator anim = root.AddComponent<uiAnimator>();
        anim.aud = Aud(root);
        anim.root = root;
        anim.target = target;
        anim.animSpeed = 5;
        anim.animDistance = 50;
        anim.direction = uiAnimator.Direction.Up;
        anim.disableOnEnd = true;
        anim.whooshIn = Clip("whooshIn");
        anim.whooshOut = Clip("whooshOut");
        return anim;
    }

    static AudioClip Clip(string name, float length = 1)
    {
        // The length defaults to 1. For example, Clip("mainBGM", 60) gives a clip of length 60.
        return new AudioClip { name = name, length = length };
    }

    static Sprite Art(string name, string texture = "blank")
    {
        // Each call makes a new 1x1 texture, so no two sprites share a texture object, even when
        // their names match.
        return new Sprite { name = name, texture = new Texture2D(1, 1) { name = texture } };
    }

    static Sprite[] Arts(string name, int count)
    {
        // Each sprite and its texture share a numbered name. For example, Arts("counterLevel", 3)
        // gives sprites counterLevel0, counterLevel1 and counterLevel2 on textures with those same
        // names.
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Art(name + i, name + i);
        return sprites;
    }

    public static gameScene Build(string serverUrl)
    {
        // A null serverUrl builds the full scene but leaves the database and sync URLs unset.
        var scene = new gameScene();
        scene.Create(serverUrl);
        return scene;
    }

    void Create(string serverUrl)
    {
        // Made before anything else, so it can serve as the parent for every template created
        // later.
        prefabs = Obj("prefabs", null, false);

        // Resources: the outfit sheets outfitAnimator loads by the texture name of each part
        foreach (string part in new[] { "Hair", "Tops", "Bottoms", "Shoes" })
            for (int i = 0; i < 2; i++)
                Resources.Register(part + "/" + part.ToLower() + i, Art("0", part.ToLower() + i), Art("1", part.ToLower() + i));

        // Hub: globalManager and menuHandler share one object
        GameObject managerObj = Obj("manager");
        // The two scripts share one object and reference each other, so neither has to look the
        // other up. The menu's AudioSource is later handed to settings as its music player.
        manager = managerObj.AddComponent<globalManager>();
        menuHandler menu = managerObj.AddComponent<menuHandler>();
        manager.menu = menu;
        menu.manager = manager;
        menu.aud = Aud(managerObj);
        menu.mainBGM = Clip("mainBGM", 60);
        menu.gameBGM = Clip("gameBGM", 60);
        // A fixed five-entry forecast. Nothing in this class changes it between runs.
        manager.forecast = new[] { globalManager.Weather.Sunny, globalManager.Weather.Sunny, globalManager.Weather.Cloudy, globalManager.Weather.Rain, globalManager.Weather.Snow };

        GameObject camRoot = Obj("camRoot");
        // The main camera sits under camRoot. The opening cinematic is later given that same root.
        Camera mainCam = Obj("mainCamera", camRoot.transform).AddComponent<Camera>();
        mainCam.gameObject.AddComponent<PostEffect>().effect = new Material { name = "post" };

        GameObject ui = Obj("ui");
        // Most menu objects are parented under this canvas object. The opening cinematic is also
        // given it as uiRoot.
        ui.AddComponent<Canvas>();
        // Created with no parent, so it is not under ui. It starts as black with alpha 0, and the
        // fade transition script is later given this same Image.
        manager.fadeScreen = Img("fadeScreen", null);
        manager.fadeScreen.color = new Color(0, 0, 0, 0);
        manager.messageText = Label("message", ui.transform);
        manager.orderText = Label("orderText", ui.transform);
        manager.moneyAnim = Obj("moneyAnim", ui.transform).AddComponent<Animator>();

        // Settings come before the save, which reads settings.handler; the script sits outside ui,
        // which the opening cinematic turns off, and its panel under it
        GameObject settingsObj = Obj("settings");
        // The panel and its close object are inactive children of ui. The music and sound levels
        // get three images each.
        settings set = settingsObj.AddComponent<settings>();
        set.manager = manager;
        set.root = Obj("settingsPanel", ui.transform, false);
        set.close = Obj("settingsClose", ui.transform, false);
        set.bgmLevels = new[] { Img("bgm0", set.root.transform), Img("bgm1", set.root.transform), Img("bgm2", set.root.transform) };
        set.sfxLevels = new[] { Img("sfx0", set.root.transform), Img("sfx1", set.root.transform), Img("sfx2", set.root.transform) };
        // The slider's range runs from 0 to 100, and it starts at 25.
        set.dofSlider = Obj("dofSlider", set.root.transform).AddComponent<Slider>();
        set.dofSlider.maxValue = 100;
        set.dofSlider.value = 25;
        // This is the same AudioSource the menu plays its music through.
        set.bgmPlayer = menu.aud;
        // The method group binds UpdateDOF to this particular settings instance.
        sliderEvents[set.dofSlider] = set.UpdateDOF;

        // Menus
        menu.mainRoot = Obj("mainRoot", ui.transform);
        // The main menu pops in: its clip scales it up from nothing over a quarter second
        menu.mainRoot.transform.localScale = Vector3.zero;
        Animator pop = menu.mainRoot.AddComponent<Animator>();
        pop.length = 0.25f;
        // The lambda reads pop.length on every call, so changing the length reshapes the curve.
        // For example, at t = 0.125 the scale is 0.5, and any t of 0.25 or more is clamped to 1.
        pop.clip = t => menu.mainRoot.transform.localScale = Vector3.one * Mathf.Clamp01(t / pop.length);
        // Only the play menu starts active. The high score, options, upgrade, money, game, day,
        // prep and panel menus are all created inactive.
        menu.playMenu = Obj("playMenu", ui.transform);
        menu.highscoreMenu = Obj("highscoreMenu", ui.transform, false);
        menu.optionsMenu = Obj("optionsMenu", ui.transform, false);
        menu.upgradeDisplay = Obj("upgradeDisplay", ui.transform, false);
        menu.moneyDisplay = Obj("moneyDisplay", ui.transform, false);
        menu.gameUI = Obj("gameUI", ui.transform, false);
        menu.curDayUI = Obj("curDayUI", ui.transform, false);
        menu.dayText = Label("dayText", menu.curDayUI.transform);
        menu.playPauseButton = Img("playPause", menu.gameUI.transform);
        menu.fastForwardButton = Img("fastForward", menu.gameUI.transform);
        // The order is play first, then pause.
        menu.timeSprites = new[] { Art("play"), Art("pause") };
        menu.prepMenu = Obj("prepMenu", ui.transform, false);
        // This panel slides a child named prepPanel, while the other four slide their own root.
        // Its close button sits under ui rather than inside the prep menu.
        uiAnimator prepAnim = Anim(menu.prepMenu, Obj("prepPanel", menu.prepMenu.transform).transform);
        prepAnim.closeButton = Obj("prepClose", ui.transform, false);
        menu.forecast = Obj("forecast", ui.transform, false);
        menu.gear = Obj("gear", ui.transform, false);
        menu.shop = Obj("shop", ui.transform, false);
        menu.prep = Obj("prep", ui.transform, false);
        // There are five animators, in this order: prep, forecast, gear, shop and prep contents.
        menu.uiAnims = new[] { prepAnim, Anim(menu.forecast, menu.forecast.transform), Anim(menu.gear, menu.gear.transform), Anim(menu.shop, menu.shop.transform), Anim(menu.prep, menu.prep.transform) };
        menu.milkBacker = Img("milkBacker", menu.prep.transform);
        menu.spiceBacker = Img("spiceBacker", menu.prep.transform);
        menu.coffeeBacker = Img("coffeeBacker", menu.prep.transform);
        // Both arrays hold three entries, so an index that is valid in one is valid in the other.
        // For example, index 1 gives "Heater" and 60.
        menu.gearNames = new[] { "Canopy", "Heater", "Decorations" };
        menu.gearCosts = new[] { 40, 60, 80 };
        menu.gearText = Label("gearText", menu.gear.transform);
        menu.gearCostText = Label("gearCostText", menu.gear.transform);
        menu.gearConfirm = Obj("gearConfirm", menu.gear.transform, false);
        // Four values, each double the one before. There are also four level-up buttons.
        menu.costs = new float[] { 50, 100, 200, 400 };
        menu.upgradeCostText = Label("upgradeCostText", ui.transform);
        menu.levelUpButtons = new[] { Btn("level1", ui.transform), Btn("level2", ui.transform), Btn("level3", ui.transform), Btn("level4", ui.transform) };
        // Only the first counter upgrader starts active.
        menu.counterUpgraders = new[] { Obj("counterUpgrader1", ui.transform), Obj("counterUpgrader2", ui.transform, false) };
        manager.statDisplay = Obj("statDisplay", ui.transform, false);
        manager.deliveryRoot = Obj("deliveryRoot", ui.transform, false);
        manager.homeUpgradeUI = Obj("homeUpgradeUI", ui.transform);
        // Five upgrade objects are made at the top level and start inactive. Their five buttons
        // are made under homeUpgradeUI, and the two share an index through their names.
        manager.homeUpgrades = new GameObject[5];
        manager.homeUpgradeButtons = new Button[5];
        for (int i = 0; i < 5; i++)
        {
            manager.homeUpgrades[i] = Obj("homeUpgrade" + i, null, false);
            manager.homeUpgradeButtons[i] = Btn("homeUpgradeButton" + i, manager.homeUpgradeUI.transform);
        }

        GameObject sfxObj = Obj("menuSFX");
        menu.sfx = sfxObj.AddComponent<menuSFXPlayer>();
        menu.sfx.aud = Aud(sfxObj);
        menu.sfx.confirm = Clip("confirm");
        menu.sfx.cancel = Clip("cancel");
        menu.sfx.turnIn = Clip("turnIn");
        menu.sfx.nextBeep = Clip("next");

        // The stand's gear
        GameObject stand = Obj("stand");
        menu.canopy = Obj("canopy", stand.transform, false);
        menu.heater = Obj("heater", stand.transform, false);
        menu.decorations = Obj("decorations", stand.transform, false);
        GameObject sign = Obj("closedSign", stand.transform);
        // The sign starts active, while its target, the game UI, starts inactive.
        mirrorActive mirror = sign.AddComponent<mirrorActive>();
        mirror.main = sign;
        mirror.target = menu.gameUI;

        // Tutorials come before the save, since parsing them resets hasPlayed
        GameObject tutorialObj = Obj("tutorial", ui.transform);
        // The tutorial script is given the hub, the main camera and a 1x1 pointer texture. Its
        // root, backer and crosshair all start inactive.
        tutorial tut = tutorialObj.AddComponent<tutorial>();
        tut.manager = manager;
        tut.tutorialRoot = Obj("tutorialRoot", tutorialObj.transform, false);
        tut.backer = Obj("tutorialBacker", tutorialObj.transform, false);
        tut.targetCrosshair = Obj("crosshair", tutorialObj.transform, false).transform;
        tut.point = new Texture2D(1, 1);
        tut.mainCam = mainCam;
        // One panel object, with four corner pivots, is shared by every page of every tutorial.
        var panel = new tutorial.TutorialPanel();
        panel.panel = (RectTransform)Obj("tutorialPanel", tut.tutorialRoot.transform, false).transform;
        panel.text = Label("tutorialText", panel.panel);
        panel.tLeftPivot = Obj("tLeft", panel.panel).transform;
        panel.tRightPivot = Obj("tRight", panel.panel).transform;
        panel.bLeftPivot = Obj("bLeft", panel.panel).transform;
        panel.bRightPivot = Obj("bRight", panel.panel).transform;
        string[][] tutorialTexts =
        {
            new[] { "Welcome to your coffee stand." },
            new[] { "This is the prep menu. Set a recipe, buy stock and open the stand for the day when you are ready.", "Good luck!" },
            new[] { "Buy milk, spice and coffee here." },
            new[] { "Set the amounts and the price of a cup." },
            new[] { "Gear helps in bad weather." },
            new[] { "The house is restored: new upgrades are open." },
            new[] { "The final stand brews by itself." },
        };
        // Each tutorial gets as many pages as it has strings. For example, the second tutorial has
        // two strings, so it gets two pages.
        tut.tutorials = new tutorial.TutorialPage[tutorialTexts.Length];
        for (int i = 0; i < tutorialTexts.Length; i++)
        {
            tut.tutorials[i] = new tutorial.TutorialPage { name = "tutorial" + i, rootPanel = panel, pages = new tutorial.Tutorial[tutorialTexts[i].Length] };
            for (int p = 0; p < tutorialTexts[i].Length; p++)
                tut.tutorials[i].pages[p] = new tutorial.Tutorial { information = tutorialTexts[i][p], target = i == 2 ? menu.shop : null };
        }

        // Recipe, counters and the refills
        GameObject counters = Obj("counters");
        // One recipe script lives on the counters object. The manager and the menu both get it.
        recipeHandler recipe = counters.AddComponent<recipeHandler>();
        manager.recipe = recipe;
        menu.recipe = recipe;
        recipe.manager = manager;
        recipe.costText = Label("costText", menu.prep.transform);
        recipe.milkText = Label("milkText", menu.prep.transform);
        recipe.spiceText = Label("spiceText", menu.prep.transform);
        recipe.coffeeText = Label("coffeeText", menu.prep.transform);
        recipe.tempText = Label("tempText", menu.prep.transform);
        recipe.tempKnob = Obj("tempKnob", menu.prep.transform).transform;
        // The second counter's spot has the same x, 0.25, as the second counter, but sits 0.05
        // higher. The player's root has the same x, -0.2, as the first counter.
        recipe.secondCounter = Obj("secondCounterSpot", counters.transform).transform;
        recipe.secondCounter.position = new Vector3(0.25f, -0.25f, 0);
        recipe.actor1 = Obj("playerCounterRoot", counters.transform).transform;
        recipe.actor1.position = new Vector3(-0.2f, -0.25f, 0);
        // The order is hot, warm, cool.
        recipe.tempSprites = new[] { Art("hot"), Art("warm"), Art("cool") };
        recipe.coffeePot = Art("coffeePot");
        recipe.brewAud = Aud(counters);
        recipe.brewAud.clip = Clip("brew", 2);
        recipe.refillRoot = Obj("refills", ui.transform);
        // All three arrays are sized for three refills. gallonValue stays all zero here, while the
        // other two are filled in the loop below.
        recipe.gallonValue = new int[3];
        recipe.cupCountText = new TextMeshProUGUI[3];
        recipe.refills = new recipeHandler.RefillContainer[3];
        for (int i = 0; i < 3; i++)
        {
            // Only refill 0 and its remaining-count object start active. Each button starts fully
            // transparent.
            Image button = Img("refill" + i, recipe.refillRoot.transform, i == 0);
            button.color = new Color(1, 1, 1, 0);
            Img("refillIcon" + i, button.transform);
            Animator anim = button.gameObject.AddComponent<Animator>();
            // The animator starts disabled, so the button stays at alpha 0 until something enables
            // it.
            anim.enabled = false;
            anim.length = 3;
            // The refill clip raises the button's alpha to 1 over three seconds
            anim.clip = t => button.color = new Color(button.color.r, button.color.g, button.color.b, Mathf.Clamp01(t / 3));
            recipe.refills[i] = new recipeHandler.RefillContainer { button = button, anim = anim, tempIcon = Img("tempIcon" + i, button.transform), remainingText = Obj("remaining" + i, recipe.refillRoot.transform, i == 0) };
            // The cup count labels are all active, even for refills 1 and 2, whose buttons start
            // inactive.
            recipe.cupCountText[i] = Label("cupCount" + i, recipe.refillRoot.transform);
        }
        // The slider sits on the prep panel; its knob script runs from the start, so a loaded
        // temperature is the recipe's before the panel is first opened
        Slider slider = Obj("tempSlider", menu.prep.transform).AddComponent<Slider>();
        // The knob uses the same recipe and slider that the save script is later given.
        tempKnob knob = counters.AddComponent<tempKnob>();
        knob.main = recipe;
        knob.tempSlider = slider;

        // The final shop is the single unit both counters turn into at level 4
        GameObject singleUnit = Obj("finalShop", counters.transform, false);
        // The single unit starts inactive under counters. Both counters get it as their
        // singleUnit.
        finalShop shop3 = singleUnit.AddComponent<finalShop>();
        shop3.manager = manager;
        shop3.upgradeRoot = Obj("finalUpgrades", ui.transform, false);
        shop3.upgradeConfirm = Obj("finalConfirm", shop3.upgradeRoot.transform, false);
        shop3.upgradeButton = Btn("finalUpgradeButton", ui.transform, false);
        shop3.buttons = new[] { Btn("final0", shop3.upgradeRoot.transform), Btn("final1", shop3.upgradeRoot.transform), Btn("final2", shop3.upgradeRoot.transform), Btn("final3", shop3.upgradeRoot.transform) };
        shop3.upgrade = new bool[4];
        // The names, costs, buttons, flags and pieces are four parallel entries. Index 0, "Auto
        // Brew", has no piece object.
        shop3.upgradePiece = new[] { null, Obj("sign", singleUnit.transform, false), Obj("garden", singleUnit.transform, false), Obj("atrium", singleUnit.transform, false) };
        shop3.upgradeNames = new[] { "Auto Brew", "Sign", "Garden", "Atrium" };
        shop3.upgradeCosts = new[] { 300, 100, 150, 200 };
        shop3.nameText = Label("finalName", shop3.upgradeRoot.transform);
        shop3.costText = Label("finalCost", shop3.upgradeRoot.transform);

        menu.counters = new counterBehaviour[2];
        for (int i = 0; i < 2; i++)
        {
            // Only the first counter starts active. The first counter sits at x -0.2 and the
            // second at x 0.25, both at y -0.3.
            GameObject counterObj = Obj("counter" + (i + 1), counters.transform, i == 0);
            counterObj.transform.position = new Vector3(i == 0 ? -0.2f : 0.25f, -0.3f, 0);
            counterBehaviour counter = counterObj.AddComponent<counterBehaviour>();
            counter.id = i;
            counter.isMain = i == 0;
            // Each counter starts at level 1 and shows the sprite at index 0 of its own
            // three-sprite array.
            counter.level = 1;
            counter.main = recipe;
            counter.manager = manager;
            counter.rend = counterObj.AddComponent<SpriteRenderer>();
            counter.levelSprites = Arts("counterLevel", 3);
            counter.rend.sprite = counter.levelSprites[0];
            counter.singleUnit = singleUnit;
            // Each counter gets its own four menu objects, numbered 1 or 2 in their names. All of
            // them start inactive under ui.
            counter.confirmLevel = Obj("confirmLevel" + (i + 1), ui.transform, false);
            counter.levelMenu = Obj("levelMenu" + (i + 1), ui.transform, false);
            counter.addSecondary = Obj("addSecondary" + (i + 1), ui.transform, false);
            counter.buySecondary = Obj("buySecondary" + (i + 1), ui.transform, false);
            menu.counters[i] = counter;
        }
        // The first counter's secondCounter points at the second counter's object.
        menu.counters[0].secondCounter = menu.counters[1].gameObject;
        menu.counters[1].secondCounter = menu.counters[1].gameObject;

        // House repairs
        GameObject house = Obj("house");
        // The house is placed at y 0.2 and z 0.05.
        house.transform.position = new Vector3(0, 0.2f, 0.05f);
        houseRestoration restore = house.AddComponent<houseRestoration>();
        manager.repairs = restore;
        restore.manager = manager;
        restore.houseRends = new SpriteRenderer[4];
        restore.buttons = new Button[4];
        // The broken and repaired sprites come in sets of four, named broken0 to broken3 and
        // repaired0 to repaired3.
        restore.originalPieces = Arts("broken", 4);
        restore.repairedPieces = Arts("repaired", 4);
        restore.upgradeRoot = Obj("repairUpgrades", ui.transform, false);
        restore.standardUpgrades = Obj("standardUpgrades", ui.transform, false);
        restore.repairsRoot = Obj("repairsRoot", ui.transform, false);
        restore.confirmRoot = Obj("repairConfirm", ui.transform, false);
        for (int i = 0; i < 4; i++)
        {
            // Each piece's sprite starts out named after its object and is immediately replaced by
            // the matching broken sprite.
            restore.houseRends[i] = Rend("housePiece" + i, house.transform);
            restore.houseRends[i].sprite = restore.originalPieces[i];
            restore.houseRends[i].transform.localPosition = Vector3.zero;   //the pieces sit on the house, at its depth
            restore.buttons[i] = Btn("repair" + i, restore.upgradeRoot.transform);
        }
        // Four parallel entries, one for each house piece. For example, index 2 is "Door" at 90.
        restore.costs = new[] { 30, 60, 90, 120 };
        restore.upgradeNames = new[] { "Roof", "Windows", "Door", "Porch" };
        restore.houseUpgrades = new bool[4];
        restore.upgradeText = Label("repairName", restore.confirmRoot.transform);
        restore.costText = Label("repairCost", restore.confirmRoot.transform);
        depthRenderer depth = house.AddComponent<depthRenderer>();
        // depth.rend is the very same array as restore.houseRends, so replacing an element in one
        // shows up in the other.
        depth.rend = restore.houseRends;
        depth.depthMaterial = new Material { name = "depth" };
        depth.sync = true;

        // Delivery
        GameObject deliveryObj = Obj("delivery");
        deliveryManager delivery = deliveryObj.AddComponent<deliveryManager>();
        manager.delivery = delivery;
        delivery.manager = manager;
        delivery.upgradeButton = Btn("deliveryUpgradeButton", ui.transform);
        delivery.upgradeRoot = Obj("deliveryUpgrades", ui.transform, false);
        delivery.upgradeButtons = new[] { Btn("deliveryUpgrade0", delivery.upgradeRoot.transform), Btn("deliveryUpgrade1", delivery.upgradeRoot.transform), Btn("deliveryUpgrade2", delivery.upgradeRoot.transform) };
        // Three costs, three names and three buttons, matched by index.
        delivery.upgradeCost = new[] { 50, 75, 150 };
        delivery.upgradeNames = new[] { "Side Decal", "Topper", "Driving Lessons" };
        delivery.upgradeText = Label("deliveryUpgradeName", delivery.upgradeRoot.transform);
        delivery.costText = Label("deliveryUpgradeCost", delivery.upgradeRoot.transform);
        delivery.confirmUpgrade = Obj("deliveryUpgradeConfirm", delivery.upgradeRoot.transform, false);
        delivery.deliveryConfirm = Obj("deliveryConfirm", ui.transform, false);
        // The array has two slots, but the loop runs three times. The guard below stores indexes 0
        // and 1 here and sends index 2 to displayCar, so the array is never written out of range.
        delivery.cars = new deliveryCar[2];
        for (int i = 0; i < 3; i++)
        {
            // The objects are named car0, car1 and displayCar. Only the two real cars start
            // active, and all three sit at the same position.
            GameObject carObj = Obj(i < 2 ? "car" + i : "displayCar", deliveryObj.transform, i < 2);
            carObj.transform.position = new Vector3(0, -0.46f, -0.05f);
            deliveryCar car = carObj.AddComponent<deliveryCar>();
            car.manager = manager;
            car.displayCar = i == 2;
            // Each car has exactly one renderer.
            car.rend = new[] { carObj.AddComponent<SpriteRenderer>() };
            car.deliveryButton = Obj("deliveryButton" + i, ui.transform, false);
            car.topper = Obj("topper" + i, carObj.transform, false);
            car.sideDecal = Obj("sideDecal" + i, carObj.transform, false);
            if (i < 2) delivery.cars[i] = car;
            else delivery.displayCar = car;
        }

        // Day and night, weather
        GameObject sky = Obj("dayNight");
        dayNight cycle = sky.AddComponent<dayNight>();
        manager.dayNightScript = cycle;
        cycle.manager = manager;
        // Six colors. The first three have alpha 0, and the last three have alpha 0.2, 0.5 and
        // 0.8.
        cycle.colors = new[] { new Color(1, 0.9f, 0.7f, 0), new Color(1, 1, 1, 0), new Color(1, 1, 1, 0), new Color(1, 0.7f, 0.4f, 0.2f), new Color(0.3f, 0.3f, 0.6f, 0.5f), new Color(0.1f, 0.1f, 0.3f, 0.8f) };
        // Written as 1f / 3f because integer division of 1 by 3 would give 0.
        cycle.rateOfChange = 1f / 3f;
        cycle.lightingCam = mainCam;
        cycle.lightMaterial = new Material { name = "light" };
        cycle.sun = Obj("sun", sky.transform).AddComponent<Light>();
        cycle.sun.gameObject.AddComponent<rotationAnimator>().keepStartingRotation = true;

        GameObject weather = Obj("environment");
        // The weather gets two audio sources: one on its own object for the rain clips, and one on
        // a thunder child for the two thunder clips.
        environmentManager environment = weather.AddComponent<environmentManager>();
        manager.environment = environment;
        environment.manager = manager;
        environment.aud = Aud(weather);
        environment.medRain = Clip("medRain", 30);
        environment.heavyRain = Clip("heavyRain", 30);
        environment.thunderAud = Aud(Obj("thunder", weather.transform));
        environment.thunder = new[] { Clip("thunder0", 3), Clip("thunder1", 3) };

        // Fade transitions
        GameObject transitionObj = Obj("transition");
        transition fader = transitionObj.AddComponent<transition>();
        manager.transitionScript = fader;
        fader.manager = manager;
        // The fade script is given the same Image the manager holds as fadeScreen.
        fader.fadeImage = manager.fadeScreen;
        fader.fadeSpeed = 1;
        fader.fadeHang = 0.5f;

        // Actors: the two player characters and a visitor
        var actors = new actorHandler[3];
        var avatars = new Transform[3];
        string[] actorNames = { "Maya", "Mia", "Visitor" };
        for (int i = 0; i < 3; i++)
        {
            // The body is made under the prefab root, while its actorHandler goes on a separate
            // top-level object that points at the body.
            GameObject body = Obj("avatar" + actorNames[i], prefabs.transform);
            body.AddComponent<Animator>();
            body.AddComponent<SpriteRenderer>().sprite = Art(actorNames[i]);
            body.AddComponent<avatarAnimator>();
            avatars[i] = body.transform;
            actors[i] = Obj("actor" + actorNames[i]).AddComponent<actorHandler>();
            actors[i].actorName = actorNames[i];
            actors[i].avatarBody = body.transform;
            // Every actor gets its own clip array and its own one-sprite arrays for each emotion.
            actors[i].voiceClips = new[] { Clip("voice0", 0.1f), Clip("voice1", 0.1f) };
            actors[i].emotions = new actorHandler.Emotions { defaultSprites = Arts("default", 1), happySprites = Arts("happy", 1), sadSprites = Arts("sad", 1), angrySprites = Arts("angry", 1), scaredSprites = Arts("scared", 1), surprisedSprites = Arts("surprised", 1) };
        }

        // Story dialogues
        GameObject dialogueObj = Obj("dialogue");
        dialogueManager dialogue = dialogueObj.AddComponent<dialogueManager>();
        manager.dialogue = dialogue;
        dialogue.manager = manager;
        // These are the same objects the menu and the house restoration hold, not copies.
        dialogue.upgradeRoot = menu.upgradeDisplay;
        dialogue.repairRoot = restore.repairsRoot;
        dialogue.root = Obj("talkRoot", ui.transform, false);
        dialogue.lightSprite = Rend("dialogueLight", dialogueObj.transform);
        // The two actors' paths are mirrored: actor 1 moves from x -1 to -0.3, and actor 2 from x
        // 1 to 0.3, both at y -0.3.
        dialogue.startPos1 = new Vector3(-1, -0.3f, 0);
        dialogue.endPos1 = new Vector3(-0.3f, -0.3f, 0);
        dialogue.startPos2 = new Vector3(1, -0.3f, 0);
        dialogue.endPos2 = new Vector3(0.3f, -0.3f, 0);
        dialogue.actor1Root = Obj("playerDialogueRoot", dialogueObj.transform, false).transform;
        dialogue.actor2Root = Obj("visitorRoot", dialogueObj.transform, false).transform;
        dialogue.actor1UI = Img("actor1UI", dialogue.root.transform);
        dialogue.actor2UI = Img("actor2UI", dialogue.root.transform);
        dialogue.talkBox1 = Obj("talkBox1", dialogue.root.transform);
        dialogue.talkBox2 = Obj("talkBox2", dialogue.root.transform);
        // The continue arrow starts hidden, while both talk boxes start active under the dialogue
        // root, which is itself inactive.
        dialogue.continueArrow = Obj("continueArrow", dialogue.root.transform, false);
        dialogue.doorbell = Aud(dialogueObj);
        dialogue.doorbell.clip = Clip("doorbell", 2);
        GameObject textObj = Obj("dialogueText", dialogue.root.transform);
        dialogue.textAnim = textObj.AddComponent<textAnimator>();
        dialogue.textAnim.aud = Aud(textObj);
        dialogue.textAnim.manager = manager;
        dialogue.textAnim.textUI = textObj.AddComponent<TextMeshProUGUI>();
        dialogue.textAnim.animSpeed = 1;
        dialogue.textAnim.text = "";

        dialogueScript story = Obj("storyDay1").AddComponent<dialogueScript>();
        story.manager = dialogue;
        // The player's first character is paired with the visitor. The walk-in type moves both of
        // them in.
        story.actor1 = actors[0];
        story.actor2 = actors[2];
        story.animType = dialogueManager.AnimType.WalkInBoth;
        // Both lines share this one emotions array, so a change to it affects both.
        var happy = new[] { actorHandler.Emotion.Neutral, actorHandler.Emotion.Happy };
        // The first line is spoken by actor 2, the visitor, and the second by actor 1. The
        // bar-delimited and starred parts of the text are passed on exactly as written.
        story.dialogue = new[]
        {
            new dialogueManager.DialogueLine { actor = dialogueManager.Actor.Actor2, emotions = happy, text = "Hi |NAME|! Here you go |BOOSTMONEY50| for the stand." },
            new dialogueManager.DialogueLine { actor = dialogueManager.Actor.Actor1, emotions = happy, text = "She waves *wave* hello" },
        };
        // The callback names its function by string and targets the house transform, which carries
        // the houseRestoration script.
        story.callbacks = new[] { new dialogueManager.Callback { target = house.transform, function = "OpenRepairs" } };
        // Only one story dialogue is listed, and it is set for day 1.
        dialogue.dialogueList = new[] { new dialogueManager.Dialogue { script = story, dayToPlay = 1 } };

        // Customers
        GameObject npc = Obj("customer", prefabs.transform);
        // The customer template sits under the prefab root. The spawner below is given it as
        // npcSpawn.
        npcBehaviour customer = npc.AddComponent<npcBehaviour>();
        customer.anim = npc.AddComponent<Animator>();
        customer.rend = npc.AddComponent<SpriteRenderer>();
        customer.rend.sprite = Art("0");
        customer.moveSpeed = 1;
        customer.emoteRoot = Obj("emote", npc.transform, false);
        customer.emoteIcon = Rend("emoteIcon", customer.emoteRoot.transform);
        // There are eight emote sprites, emote0 to emote7, and four count sprites.
        customer.emotes = Arts("emote", 8);
        customer.cupCountAnim = Obj("cupCount", npc.transform, false).AddComponent<Animator>();
        customer.cupCountRend = customer.cupCountAnim.gameObject.AddComponent<SpriteRenderer>();
        customer.countSprites = Arts("count", 4);
        customer.cupObj = Obj("cup", npc.transform, false);
        customer.umbrellaObj = Obj("umbrella", npc.transform, false);
        customer.breathCloud = Obj("breath", npc.transform, false);
        outfitAnimator outfit = npc.AddComponent<outfitAnimator>();
        // The outfit's body renderer is the same SpriteRenderer the customer uses.
        outfit.bodyRend = customer.rend;
        outfit.eyeRend = Rend("eyes", npc.transform);
        outfit.hairRend = Rend("hair", npc.transform);
        // The texture names hair0 and hair1 match the resource keys registered earlier. For
        // example, "Hair/hair0" holds two sprites, named 0 and 1, on texture hair0.
        outfit.hair = new[] { Art("hair", "hair0"), Art("hair", "hair1") };
        outfit.topsRend = Rend("top", npc.transform);
        outfit.tops = new[] { Art("top", "tops0"), Art("top", "tops1") };
        outfit.bottomsRend = Rend("bottom", npc.transform);
        outfit.bottoms = new[] { Art("bottom", "bottoms0"), Art("bottom", "bottoms1") };
        outfit.shoesRend = Rend("shoe", npc.transform);
        outfit.shoes = new[] { Art("shoe", "shoes0"), Art("shoe", "shoes1") };
        // There is one extra renderer, a hat.
        outfit.misc = new[] { Rend("hat", npc.transform) };
        outfit.skinTone = new[] { new Color(1, 0.85f, 0.7f), new Color(0.45f, 0.3f, 0.2f) };

        // The spawners root starts inactive, with the single spawner placed under it.
        manager.spawners = Obj("spawners", null, false);
        npcSpawner spawner = Obj("spawner", manager.spawners.transform).AddComponent<npcSpawner>();
        // The spawner sits at x -1.15, to the left of both counters.
        spawner.transform.position = new Vector3(-1.15f, -0.35f, 0);
        spawner.main = manager;
        spawner.recipe = recipe;
        spawner.npcSpawn = npc;
        spawner.spawnRate = 4;
        // Both counter objects are listed, including the second one, which starts inactive. The
        // final shop is passed separately.
        spawner.shops = new[] { menu.counters[0].gameObject, menu.counters[1].gameObject };
        spawner.final = shop3;

        // Ambient life: birds and a one-shot effect with its sound
        GameObject bird = Obj("bird", prefabs.transform, false);
        // The bird template starts inactive under the prefab root. It has a depth sprite and a
        // flight speed of 0.3.
        floatBehaviour flyer = bird.AddComponent<floatBehaviour>();
        flyer.rend = bird.AddComponent<SpriteRenderer>();
        flyer.depthSprite = Rend("birdDepth", bird.transform);
        flyer.flySpeed = 0.3f;
        flyer.flyHeight = 0.1f;
        GameObject birdObj = Obj("birds");
        floatSpawner birds = birdObj.AddComponent<floatSpawner>();
        birds.birdSpawn = bird;
        birds.spawnRate = 0.2f;
        // The pool starts empty, with its own root object under birds.
        birds.birds = new List<floatBehaviour>();
        birds.root = Obj("birdPool", birdObj.transform).transform;

        GameObject oneShot = Obj("sfxPlayer", prefabs.transform);
        // The one-shot template carries an AudioSource holding the steam clip, along with the
        // sfxPlayer script.
        Aud(oneShot).clip = Clip("steam", 1);
        oneShot.AddComponent<sfxPlayer>();
        GameObject steam = Obj("steam", stand.transform);
        steam.AddComponent<Animator>().length = 2;
        animDestroy puff = steam.AddComponent<animDestroy>();
        // The steam effect loops on a two-second animator and points at the one-shot template for
        // its sound.
        puff.onEnd = animDestroy.OnEnd.Loop;
        puff.sfxPlayer = oneShot.transform;

        // Shop
        shopHandler shop = menu.shop.AddComponent<shopHandler>();
        shop.main = manager;
        shop.totalText = Label("shopTotal", menu.shop.transform);
        shop.milkText = Label("shopMilk", menu.shop.transform);
        shop.spiceText = Label("shopSpice", menu.shop.transform);
        shop.coffeeText = Label("shopCoffee", menu.shop.transform);

        // Accounts, high scores and the profile sync
        GameObject dbObj = Obj("database");
        DBManager database = dbObj.AddComponent<DBManager>();
        manager.database = database;
        database.manager = manager;
        GameObject downloaderObj = Obj("downloader", prefabs.transform);
        // The sync script shares an object with the database. It spawns from the downloader
        // template, which carries UploadAndDownload.
        uploadHS sync = dbObj.AddComponent<uploadHS>();
        sync.manager = manager;
        sync.downloaderSpawn = downloaderObj.transform;
        downloaderObj.AddComponent<UploadAndDownload>();
        sync.syncImage = Img("syncImage", ui.transform, false);
        sync.syncSprites = new[] { Art("sync0"), Art("sync1") };
        database.downloader = sync;

        GameObject row = Obj("scoreRow", prefabs.transform);
        scoreSlot slot = row.AddComponent<scoreSlot>();
        // The row's background image sits on the row object itself, with the user and score labels
        // as children.
        slot.backImage = row.AddComponent<Image>();
        slot.userText = Label("user", row.transform);
        slot.scoreText = Label("score", row.transform);
        // The table is parented to the high score menu's parent, ui, so it is a sibling of that
        // menu rather than a child.
        GameObject tableObj = Obj("highscore", menu.highscoreMenu.transform.parent);
        highscore table = tableObj.AddComponent<highscore>();
        table.manager = manager;
        table.hsController = database;
        // Both lists start empty. The score row template is used for each tab.
        table.highscoreList = new List<Highscore>();
        table.tabs = new List<Transform>();
        table.contentRoot = Obj("scoreContent", tableObj.transform).transform;
        table.scoreTab = row;
        table.hsRoot = Obj("hsRoot", tableObj.transform, false);
        table.closeButton = Obj("hsClose", tableObj.transform, false);
        table.grossProfitText = Label("grossProfitText", tableObj.transform);
        // The database and the table reference each other, and so do the database and the login
        // script.
        database.hsTable = table;

        createUser account = Obj("createUser", ui.transform).AddComponent<createUser>();
        account.manager = manager;
        account.userName = Obj("userNameField", account.transform).AddComponent<TMP_InputField>();
        account.password = Obj("passwordField", account.transform).AddComponent<TMP_InputField>();
        account.emailText = Obj("emailField", account.transform).AddComponent<TMP_InputField>();
        account.emailConfirm = Obj("emailConfirmField", account.transform).AddComponent<TMP_InputField>();
        // The error label is a plain UI Text, while the four fields are TextMeshPro inputs.
        account.userError = Obj("userError", account.transform).AddComponent<Text>();
        account.createButton = Img("createButton", account.transform);
        account.hsTable = table;
        account.dbScript = database;
        login signIn = Obj("login", ui.transform).AddComponent<login>();
        signIn.manager = manager;
        signIn.user = Obj("loginUser", signIn.transform).AddComponent<TMP_InputField>();
        signIn.pass = Obj("loginPass", signIn.transform).AddComponent<TMP_InputField>();
        database.loginScript = signIn;
        if (serverUrl != null)
        {
            sync.fileUrlForDownload = serverUrl + "Profiles/";
            sync.phpUrlForUpload = serverUrl + "upload_file.php";
            database.url = serverUrl;
        }

        // The opening cinematic
        GameObject cine = Obj("cinematic");
        // The opening sequence starts inactive under the cinematic root. The idle trigger below is
        // given the same object.
        GameObject openingObj = Obj("opening", cine.transform, false);
        openingCinematic opening = openingObj.AddComponent<openingCinematic>();
        opening.manager = manager;
        opening.trackRoots = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // Each track sits inside its own parent. The position set here is the inner track's,
            // at x = 0, 1 and 2.
            opening.trackRoots[i] = Obj("track" + i, Obj("trackParent" + i, openingObj.transform).transform).transform;
            opening.trackRoots[i].position = new Vector3(i, 0, 0);
        }
        opening.dialogueClips = new GameObject[6];
        // The six dialogue clip objects all start inactive.
        for (int i = 0; i < 6; i++) opening.dialogueClips[i] = Obj("clip" + i, openingObj.transform, false);
        opening.actor = Img("cineActor", openingObj.transform);
        opening.actorSprite = new[] { Art("Maya"), Art("Mia") };
        opening.background = Obj("cineBackground", openingObj.transform, false).transform;
        // This is the same camRoot that holds the main camera. The cinematic also gets its own
        // separate UI camera.
        opening.camRoot = camRoot.transform;
        opening.UICam = Obj("cineCamera", openingObj.transform).AddComponent<Camera>();
        opening.uiRoot = ui;
        opening.transitionMaterial = new Material { name = "transition" };
        opening.rainFX = Aud(Obj("cineRain", openingObj.transform));
        opening.audMixer = new UnityEngine.Audio.AudioMixerGroup { name = "muffled" };
        opening.bgm = Aud(Obj("cineMusic", openingObj.transform));
        opening.fadeAnim = Obj("cineFade", openingObj.transform).AddComponent<Animator>();
        // The fade image sits on the same object as the fade animator and starts fully
        // transparent.
        opening.fadeScreen = opening.fadeAnim.gameObject.AddComponent<Image>();
        opening.fadeScreen.color = new Color(0, 0, 0, 0);
        opening.skipText = Obj("skipText", openingObj.transform, false);

        timedActivate idle = Obj("idleCinematic").AddComponent<timedActivate>();
        idle.manager = manager;
        idle.triggerTarget = menu.mainRoot;
        // The main menu is both the trigger target and the only object hidden.
        idle.hideTargets = new[] { menu.mainRoot };
        idle.cineRoot = openingObj;

        // The save, then the character choice, which reads it
        GameObject saveObj = Obj("save");
        saveManager save = saveObj.AddComponent<saveManager>();
        manager.save = save;
        save.manager = manager;
        // This is the same slider that the temperature knob uses.
        save.recipeTempSlider = slider;
        save.restore = restore;
        save.shop3 = shop3;
        save.saveIcon = Obj("saveIcon", ui.transform, false);
        save._tutorials = tut;
        save.counterUpgradeRoot = Obj("counterUpgradeRoot", ui.transform);
        // The save script gets the house restoration, the final shop and the tutorial script, and
        // openTut starts as true.
        save.openTut = true;

        GameObject choice = Obj("characterSelect", ui.transform);
        characterSelect select = choice.AddComponent<characterSelect>();
        select.manager = manager;
        select.root = Obj("characterRoot", choice.transform, false);
        select.mayaSpotlight = Obj("mayaSpotlight", select.root.transform);
        select.mayaImages = new[] { Img("maya0", select.root.transform), Img("maya1", select.root.transform) };
        select.miaSpotlight = Obj("miaSpotlight", select.root.transform);
        select.miaImages = new[] { Img("mia0", select.root.transform), Img("mia1", select.root.transform) };
        // All four character images start at alpha 0.
        foreach (Image image in new[] { select.mayaImages[0], select.mayaImages[1], select.miaImages[0], select.miaImages[1] })
            image.color = new Color(1, 1, 1, 0);
        select.opening = opening;
        // Only the first two actors and bodies, the player characters, are offered. The visitor is
        // left out.
        select.playerAvatars = new[] { avatars[0], avatars[1] };
        select.actors = new[] { actors[0], actors[1] };
        // These are the same roots the recipe and the dialogue use for the player, so the chosen
        // character is placed through them.
        select.playerCounterRoot = recipe.actor1;
        select.playerDialogueRoot = dialogue.actor1Root;
        select.confirmRoot = Obj("confirmCharacter", select.root.transform, false);
        select.characterText = Label("characterText", select.confirmRoot.transform);
        select.tutorialScript = tut;
        select.cine = cine;
    }
}

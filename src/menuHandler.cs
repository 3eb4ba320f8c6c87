/*
 * Runs the shop's menus and day cycle by closing every panel through CloseAll and then opening
 * one, swapping the background music between the main and game themes, and tinting the ingredient
 * displays each frame to match the stock. TurnIn checks the stock and starts the fade to night.
 * EndDay advances and saves the day, then reaches OpenPlay by name through the transition script.
 * OpenPlay resets the day's gallons and closes the shop, and Setup reopens it for play. SelectGear
 * must run before InstallGear, because it stores installId, which InstallGear reads. PlayPause and
 * FastForward cycle Time.timeScale between 0, 1 and 2.5.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using System;
using System.Linq;

public class menuHandler : MonoBehaviour
{
    public globalManager manager;           //global script
    public recipeHandler recipe;            //recipe script
    public AudioSource aud;                 //menu audio source
    public AudioClip mainBGM;               //main theme
    public AudioClip gameBGM;               //game theme
    public GameObject mainRoot;             //main root
    public GameObject playMenu;             //play root
    public GameObject highscoreMenu;        //highscore root
    public GameObject optionsMenu;          //options root
    public GameObject upgradeDisplay;       //the display players will see after coming back to shop
    public Button[] levelUpButtons;         //buttons for upgrades (objectives)
    public counterBehaviour[] counters;     //counter scripts
    public float[] costs;                   //cost array
    public TextMeshProUGUI upgradeCostText; //upgrade cost
    public GameObject[] counterUpgraders;   //counter upgrade overlays
    public uiAnimator[] uiAnims;            //list of uiAnimators
    public Image milkBacker;                //milk display graphic
    public Image spiceBacker;               //spice display graphic
    public Image coffeeBacker;              //coffee display graphic
    public GameObject prepMenu;             //prep menu (preparation menu)
    public GameObject forecast;             //forecast
    public GameObject gear;                 //gear
    public GameObject shop;                 //shop
    public GameObject prep;                 //prep menu (alternative)
    public GameObject moneyDisplay;         //money display root
    public GameObject gameUI;               //game ui root
    public TextMeshProUGUI dayText;         //day top display
    public Image playPauseButton;           //play pause button
    public Image fastForwardButton;         //fast forward button
    public Sprite[] timeSprites;
    public menuSFXPlayer sfx;               //sfx script
    public GameObject canopy;               //canopy component
    public GameObject heater;               //heater component
    public GameObject decorations;          //decorations component
    public GameObject curDayUI;
    public int installId;
    public string[] gearNames;
    public int[] gearCosts;
    public TextMeshProUGUI gearText;
    public TextMeshProUGUI gearCostText;
    public GameObject gearConfirm;
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Works out which upgrade button can be pressed from id. Buttons below id-1 are greyed and
    /// locked, and only button id-1 stays clickable. For example, with id 2, button 0 is grey and
    /// locked, button 1 is clickable, and buttons 2 and 3 are locked. The fourth button is then set
    /// apart from the loop.
    /// </summary>
    public void CheckLevels(int id)
    {
        for(int c = 0; c < levelUpButtons.Length; c++)
        {
            // The base colour is set first so that the grey check below can override it.
            levelUpButtons[c].image.color = new Color(0.98f, 0.9f, 0.7f);
            if (c < id - 1) levelUpButtons[c].image.color = new Color(0.4f, 0.5f, 0.28f); //grey button set
            if (id != 4)
            {
                if (c < id) levelUpButtons[c].interactable = true;      //sets which buttons are interactable based on adjacent id
                else levelUpButtons[c].interactable = false;            //simple sequential unlock system
            }
            // This runs after the sequential unlock, so earlier levels stay locked even when id is
            // 4 and the block above was skipped.
            if (c < id - 1) levelUpButtons[c].interactable = false;
        }

        // Button index 3 is enabled only at id 4 and only when both counters are at level 3, so
        // the array needs at least four buttons.
        if(id == 4 && counters[0].level == 3 && counters[1].level == 3)
            levelUpButtons[3].interactable = true;
        else levelUpButtons[3].interactable = false;
    }

    private void Update()
    {
        // The money display is left alone while a dialogue runs, and is hidden whenever the main
        // menu root is showing.
        if (manager.dialogue.curDialogue == -1) moneyDisplay.SetActive(!mainRoot.activeSelf);
        // Music fades as the fade screen becomes opaque. For example, alpha 0.4 and bgmVolume 1
        // give 0.6 × 1 × 0.5 = 0.3.
        aud.volume = Mathf.Clamp(1.0f - manager.fadeScreen.color.a, 0.0f, 1.0f) * settings.bgmVolume * 0.5f;

        // Each backer turns a reddish tint when the recipe needs more of that ingredient than is
        // in stock. The same rule is repeated for spice and coffee below.
        if (recipe.milkAmount > manager.milk)
            milkBacker.color = new Color(0.80f, 0.30f, 0.30f);
        else
            milkBacker.color = new Color(0.3867925f, 0.2879115f, 0.1769758f);

        if (recipe.spiceAmount > manager.spice)
            spiceBacker.color = new Color(0.80f, 0.30f, 0.30f);
        else
            spiceBacker.color = new Color(0.3867925f, 0.2879115f, 0.1769758f);

        if (recipe.coffeeAmount > manager.coffee)
            coffeeBacker.color = new Color(0.80f, 0.30f, 0.30f);
        else
            coffeeBacker.color = new Color(0.3867925f, 0.2879115f, 0.1769758f);

        if (mainRoot.activeSelf)
            upgradeDisplay.SetActive(false);
        else if (!manager.isOpen)
            upgradeDisplay.SetActive(true);

        // This check comes last so the repairs screen hides the upgrade display even after the
        // branch above showed it.
        if (manager.repairs.repairsRoot.activeSelf) upgradeDisplay.SetActive(false);
    }

    public void TurnIn()
    {
        // Turning in requires enough of each ingredient and a recipe on manager.recipe whose
        // amounts are not all zero. An empty recipe is refused with the same message.
        if (manager.milk >= recipe.milkAmount && manager.spice >= recipe.spiceAmount && manager.coffee >= recipe.coffeeAmount && !(manager.recipe.milkAmount == 0 && manager.recipe.spiceAmount == 0 && manager.recipe.coffeeAmount == 0))
        {
            sfx.TurnIn();
            // The money is recorded at turn-in as startMoney for the coming day.
            manager.startMoney = manager.money;
            FadeToNight();
            // The forecast entry at index 1 becomes the current weather.
            manager.curWeather = manager.forecast[1];
            // Shows the next day's number. For example, curDay 3 gives "Day -4-".
            dayText.text = "Day -" + (manager.curDay + 1) + "-";
            prepMenu.transform.SendMessage("Close");
        }
        else
        {
            globalManager.main.MessageToPlayer("Not enough ingredients!");
            prepMenu.transform.SendMessage("Open");
        }
    }

    /// <summary>
    /// Copies today's popularity and profit into the previous-day fields before the counters move
    /// on.
    /// </summary>
    public void EndDay()
    {
        manager.prevPopularity = manager.dailyPopularity;
        manager.prevDailyProfit = manager.dailyProfit;

        manager.curDay++;
        // Without premium, the day stops at 6. For example, day 6 becomes 7 and is pulled back to
        // 6, so saves never pass day 6.
        if (manager.curDay > 6 && !manager.premium) manager.curDay = 6;
        // Saving happens after the increment, so the stored day is the new one.
        manager.save.SavePlayer();      //this saves player prefs to file
        manager.save.SaveMoney();       //Saves money/nation value to the ES3 file

        manager.UpdateForecast();
        // OpenPlay is called by name after 1.0, so renaming that method breaks the day transition.
        manager.transitionScript.PlayTransition(this.transform, "OpenPlay", 1.0f);
        // Progress is uploaded only when the logged save file exists.
        if(ES3.FileExists("logged.es3")) 
            manager.database.downloader.UploadFile(manager.database.downloader.fileUrlForUpload);       //upload progress to database
        manager.environment.set = false;
    }

    /// <summary>
    /// Starts the playable day. It opens the game UI, switches to the game theme and sets isOpen,
    /// which npcSpawner needs before it spawns customers.
    /// </summary>
    public void Setup()
    {
        curDayUI.SetActive(true);
        CloseAll();
        manager.UpdateWeather(1);
        gameUI.SetActive(true);

        upgradeDisplay.SetActive(false);

        aud.clip = gameBGM;
        aud.Play();

        manager.isOpen = true;
        manager.spawners.gameObject.SetActive(true);

        // A fade direction of -1 fades the screen in. Update then raises the music volume as the
        // alpha drops.
        manager.fadeDir = -1;                                   //sets the screen to fade into day
        manager.dayNightScript.activeColor = 0;
        manager.dayNightScript.active = true;        //unlocks dayNight cycle
        manager.environment.Set();  //sets the environment image types
        manager.delivery.displayCar.gameObject.SetActive(false);
        // The weather strength is scaled by 6. For example, rainBoost 0.5 with no snow gives 3.
        Shader.SetGlobalFloat("weatherIntensity", (manager.rainBoost + manager.snowBoost) * 6);     //sets depth of field strength based on weather effects.
    }

    public void OpenShop()
    {
        manager.save._tutorials.OpenTutorial(1);
        manager.isOpen = true;
        manager.spawners.SetActive(true);
        List<string> messages = new List<string>();
        messages.Add("Good Morning!");
        messages.Add("Let's Begin!");
        messages.Add("Coffee Time!");
        messages.Add("PSL! PSL!");
        messages.Add("Chaching!");
        messages.Add("*YAWWWWN*");
        // The integer Random.Range excludes its upper bound, so all six messages can be picked.
        manager.MessageToPlayer(messages[UnityEngine.Random.Range(0, messages.Count)]);
    }

    public void FadeToNight()
    {
        manager.fade = true;
        manager.fadeDir = 1;
    }

    public void OpenMain()
    {
        // The clip is only swapped when it differs, so returning to the main menu does not restart
        // the theme that is already playing.
        if (aud.clip != mainBGM)
        {
            aud.clip = mainBGM;
            aud.Play();
        }

        sfx.Cancel();
        CloseAll();
        mainRoot.SetActive(true);
    }

    /// <summary>
    /// Every menu opener calls this first, so only one panel, plus whatever the caller re-enables,
    /// is visible afterwards.
    /// </summary>
    public void CloseAll()
    {
        mainRoot.SetActive(false);
        for (int c = 0; c < uiAnims.Length; c++)
        {
            uiAnims[c].Close();
        }
        gameUI.SetActive(false);
        manager.statDisplay.SetActive(false);
        manager.deliveryRoot.SetActive(false);
    }

    public void OpenPlay()
    {
        // mainRoot is read before CloseAll hides it, which decides between the confirm and cancel
        // sounds.
        if (mainRoot.activeSelf) sfx.Confirm();
        else sfx.Cancel();
        CloseAll();
        // Shader progress reaches 1 at day 90. For example, day 45 gives 0.5.
        Shader.SetGlobalFloat("worldProgress", Mathf.Clamp01(manager.curDay / 90.0f));
        manager.dialogue.OpenDialogue(manager.curDay);
        // If a dialogue opened for this day, the method stops here, and the prep menu and resets
        // below wait for a later call.
        if (manager.dialogue.curDialogue != -1) return;
        manager.save._tutorials.OpenTutorial(1);

        // Only the first four house upgrades are counted, and tutorial 5 opens only when all four
        // are set.
        int tempCounter = 0;
        for(int i = 0; i < 4; i++)
        {
            if (manager.repairs.houseUpgrades[i])
                tempCounter++;
        }

        if(tempCounter == 4)
        manager.save._tutorials.OpenTutorial(5);

        // isOpen is still true here when arriving from an open day, because it is cleared further
        // down.
        if (mainRoot.activeSelf || manager.isOpen) manager.MessageToPlayer("Prepare for tomorrow!");

        upgradeDisplay.SetActive(true);

        if(aud.clip != mainBGM)
        {
            aud.clip = mainBGM;
            aud.Stop();
            aud.Play();
        }

        // A refillOpen value of 3 shows the delivery car.
        if (recipe.refillOpen == 3)
        {
            manager.delivery.displayCar.gameObject.SetActive(true);
        }
        // All three gallon stocks are zeroed along with their text. npcSpawner refuses to spawn
        // while the total is zero.
        manager.menu.recipe.gallonValue[0] = 0;
        manager.menu.recipe.cupCountText[0].text = manager.menu.recipe.gallonValue[0].ToString();
        manager.menu.recipe.gallonValue[1] = 0;
        manager.menu.recipe.cupCountText[1].text = manager.menu.recipe.gallonValue[1].ToString();
        manager.menu.recipe.gallonValue[2] = 0;
        manager.menu.recipe.cupCountText[2].text = manager.menu.recipe.gallonValue[2].ToString();

        recipe.ingredientsOut = false;
        prepMenu.SetActive(true);
        // Clearing isOpen makes npcSpawner reset its clock and stops purchases until Setup or
        // OpenShop opens the shop again.
        manager.isOpen = false;
        manager.timeOfDay = 0;

        prepMenu.SendMessage("Open");

    }

    public void Forecast()
    {
        CloseAll();
        sfx.Confirm();
        forecast.SetActive(true);
        // The panel is activated before it receives "Open". Gear, Shop and Prep follow the same
        // pattern, each with its own tutorial id.
        forecast.SendMessage("Open");
    }

    public void Gear()
    {
        CloseAll();
        manager.save._tutorials.OpenTutorial(4);
        sfx.Confirm();
        gear.SetActive(true);
        gear.SendMessage("Open");
    }

    public void Shop()
    {
        manager.save._tutorials.OpenTutorial(2);
        CloseAll();
        sfx.Confirm();
        shop.SetActive(true);
        shop.SendMessage("Open");
    }

    public void Prep()
    {
        CloseAll();
        manager.save._tutorials.OpenTutorial(3);
        sfx.Confirm();
        prep.SetActive(true);
        prep.SendMessage("Open");
    }

    /// <summary>
    /// Each of these three methods toggles its gear object on or off without any cost. SelectGear
    /// and InstallGear handle the charging.
    /// </summary>
    public void Canopy()
    {
        if (!canopy.activeSelf)
            canopy.SetActive(true);
        else canopy.SetActive(false);
    }

    public void Heater()
    {
        if (!heater.activeSelf)
            heater.SetActive(true);
        else heater.SetActive(false);
    }

    public void Decorations()
    {
        if (!decorations.activeSelf)
            decorations.SetActive(true);
        else decorations.SetActive(false);
    }

    /// <summary>
    /// Ids 0, 1 and 2 stand for canopy, heater and decorations. Picking gear that is already
    /// installed removes it and refunds its full cost without asking. Otherwise the confirm panel
    /// opens with the name and cost, for example 12 shown as "$12.00".
    /// </summary>
    public void SelectGear(int id)
    {
        // The stored id is what InstallGear later uses to decide which object to enable and what
        // to charge.
        installId = id;
        bool _save = false;
        if(installId == 0)
        {
            if (canopy.activeSelf)
            {
                _save = true;
                canopy.SetActive(false);
                manager.money += gearCosts[id];
            }
        }
        else if(installId == 1)
        {
            if (heater.activeSelf)
            {
                _save = true;
                heater.SetActive(false);
                manager.money += gearCosts[id];
            }
        }
        else if(installId == 2)
        {
            if (decorations.activeSelf)
            {
                _save = true;
                decorations.SetActive(false);
                manager.money += gearCosts[id];
            }
        }

        if (!_save)
        {
            gearText.text = gearNames[id];
            gearCostText.text = "$" + gearCosts[id].ToString("F2");
            gearConfirm.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the confirm panel and returns to the play screen through the manager's menu reference.
    /// </summary>
    public void CloseGear()
    {
        gearConfirm.SetActive(false);
        manager.menu.OpenPlay();
    }

    public void InstallGear(bool _ignoreCost)
    {
        // If the player cannot afford the gear and the cost is not waived, the money UI jumps and
        // the confirm panel stays open.
        if (manager.money < gearCosts[installId] && !_ignoreCost)
        {
            manager.moneyAnim.Play("moneyUI_jump");
        }
        else
        {
            if (installId == 0)
                canopy.SetActive(true);
            else if (installId == 1)
                heater.SetActive(true);
            else if (installId == 2)
                decorations.SetActive(true);
            // Passing true installs the gear for free.
            if (!_ignoreCost)
                manager.money -= gearCosts[installId];
            gearConfirm.SetActive(false);
        }
    }

    public void PlayPause()
    {
        // Cycles fast to normal, normal to paused, and paused to normal. Any other timeScale is
        // left as it is. The exact float comparisons hold because only these literal values are
        // assigned here.
        if (Time.timeScale == 2.5f)
            Time.timeScale = 1.0f;
        else if (Time.timeScale == 1.0f)
            Time.timeScale = 0.0f;
        else if (Time.timeScale == 0.0f)
            Time.timeScale = 1.0f;

        // Sprite 1 is shown at normal speed, and sprite 0 while paused or fast.
        if (Time.timeScale == 1.0f)
            playPauseButton.sprite = timeSprites[1];
        else if (Time.timeScale == 2.5f)
            playPauseButton.sprite = timeSprites[0];
        else if (Time.timeScale == 0.0f)
            playPauseButton.sprite = timeSprites[0];

        // Pausing or resuming always leaves fast-forward, so its button returns to the light
        // shade.
        fastForwardButton.color = new Color(0.8f, 0.8f, 0.8f);
    }

    public void FastForward()
    {
        // Any speed other than 2.5, including paused, switches to fast. Fast switches back to
        // normal.
        if (Time.timeScale != 2.5f) Time.timeScale = 2.5f;
        else Time.timeScale = 1.0f;

        if (Time.timeScale == 2.5f) fastForwardButton.color = new Color(0.5f, 0.5f, 0.5f);
        else fastForwardButton.color = new Color(0.8f, 0.8f, 0.8f);

        if (Time.timeScale == 2.5f) playPauseButton.sprite = timeSprites[0];
    }

    public void OpenHighscore()
    {

    }

    public void OpenOptions()
    {

    }
}

/*
 * Saves game state to an ES3 file and loads it back. Each Save* method writes one group of keys,
 * shows the save icon and then calls Upload. Load reads the same keys and rebuilds the scene from
 * them: object visibility, button state, counter refill level and tutorial flags. Start loads the
 * file if it exists, or else writes one from the scene's current values. Both paths run with init
 * set, so Upload sends nothing while the game is starting. A key written by a Save* method must
 * keep the same name and type as the key Load reads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class saveManager : MonoBehaviour {

    public globalManager manager;
    public UnityEngine.UI.Slider recipeTempSlider;
    public houseRestoration restore;
    public finalShop shop3;
    public GameObject saveIcon;
    public tutorial _tutorials;
    public GameObject counterUpgradeRoot;
    /// <summary>
    /// Update keeps checking openTut until the menu is open, then clears it. init is true only
    /// during Start's load or first save, which makes Upload return early.
    /// </summary>
    public bool openTut, init;
    public string filename = "player.es3";


	// Use this for initialization
	private void Start () {
        // On a first run, Save writes the current scene values as defaults, so every key Save
        // writes exists when a later session calls Load.
        if (ES3.FileExists(filename)) {
            init = true;
            Load();
            init = false;
        }
        else {
            init = true;
            Save();
            init = false;
        }

    }
	
    public void Load() {
        settings.handler.bgmLevel = ES3.Load<float>("bgmVolume", filename);
        settings.handler.sfxLevel = ES3.Load<float>("sfxVolume", filename);
        settings.handler.dofSlider.value = ES3.Load<float>("dofIntensity", filename);
        manager.menu.aud.volume = settings.bgmVolume;
        if (ES3.KeyExists("premium", filename)) {
            manager.premium = ES3.Load<bool>("premium", filename);
        }
        settings.handler.LoadSettings();
        manager.money = ES3.Load<float>("money", filename);
        // Gross profit is stored as one "revenue-cost" string. For example, "120.5-40" splits into
        // 120.5 and 40, which gives a gross profit of 80.5.
        string[] grossProfit = ES3.Load<string>("grossProfit", filename).Split('-');
        manager.totalRevenue = float.Parse(grossProfit[0]);
        manager.goodsCost = float.Parse(grossProfit[1]);
        manager.grossProfit = manager.totalRevenue - manager.goodsCost;

        manager.curDay = ES3.Load<int>("curDay", filename);
        manager.prevDailyProfit = ES3.Load<float>("prevProfit", filename);
        // The loaded balance becomes the previous-money baseline for the new session.
        manager.prevMoney = manager.money;
        // worldProgress rises linearly with the day and stops at 1 from day 90 on. Day 45 gives
        // 0.5, and day 120 is clamped to 1.
        Shader.SetGlobalFloat("worldProgress", Mathf.Clamp01(manager.curDay / 90f));

        manager.milk = ES3.Load<float>("milk", filename);
        manager.spice = ES3.Load<float>("spice", filename);
        manager.coffee = ES3.Load<float>("coffee", filename);

        manager.cupCost = ES3.Load<float>("cost", filename);
        
        

        recipeTempSlider.value = ES3.Load<float>("recipeTemp", filename);
        manager.menu.recipe.milkAmount = ES3.Load<float>("milkAmount", filename);
        manager.menu.recipe.spiceAmount = ES3.Load<float>("spiceAmount", filename);
        manager.menu.recipe.coffeeAmount = ES3.Load<float>("coffeeAmount", filename);

        // The five forecast slots are stored as ints and cast back to Weather, matching
        // SaveForecast's loop over the same five indices.
        manager.forecast = new globalManager.Weather[5];
        for (int i = 0; i < 5; i++) {
            int currentState = ES3.Load<int>("forecast" + i, filename);
            manager.forecast[i] = (globalManager.Weather)currentState;
        }

        // An upgrade object that is active counts as bought, and its button is disabled. When all
        // five are bought, the whole upgrade panel is hidden.
        int tempCount = 0;
        for (int i = 0; i < 5; i++) {
            manager.homeUpgrades[i].SetActive(ES3.Load<bool>("houseUpgrade" + i, filename));
            if (manager.homeUpgrades[i].activeSelf) {
                manager.homeUpgradeButtons[i].interactable = false;
                tempCount++;
            }
        }
        if (tempCount == 5) {
            manager.homeUpgradeUI.gameObject.SetActive(false);
        }
        // Each saved repair is replayed through ConfirmRepair(true). selected is set first, so the
        // call applies to that index.
        int repairCount = 0;
        for (int i = 0; i < 4; i++) {
            if (ES3.Load<bool>("houseRepair" + i, filename)) {
                restore.selected = i;
                restore.ConfirmRepair(true);
                repairCount++;
            }
        }
        // Once all four repairs are done, the repair and confirm panels are swapped for the
        // standard upgrades.
        if (repairCount == 4) {
            restore.upgradeRoot.SetActive(false);
            restore.standardUpgrades.SetActive(true);
            restore.repairsRoot.SetActive(false);
            restore.confirmRoot.SetActive(false);
            restore.homeRestored = true;
        }
        else {
            restore.repairsRoot.SetActive(true);
        }

        //Counters
        manager.menu.counters[0].level = ES3.Load<int>("counter1Level", filename);
        manager.menu.counters[0].LoadCounter();
        // Level 4 is treated as the top level, so its upgrader is hidden. Level 2 or above shows
        // the button that adds the second counter.
        if (manager.menu.counters[0].level == 4) {
            manager.menu.counterUpgraders[0].SetActive(false);
        }
        else {
            manager.menu.counterUpgraders[0].SetActive(true);
        }
        if (manager.menu.counters[0].level >= 2) {
            manager.menu.counters[0].addSecondary.SetActive(true);
        }
        if (manager.menu.counters[0].gameObject.activeSelf) {
            manager.menu.recipe.refillOpen = 2;
        }

        manager.menu.counters[1].level = ES3.Load<int>("counter2Level", filename);
        manager.menu.counters[1].LoadCounter();
        // The later assignments decide refillOpen. It becomes 3 when the final shop is active,
        // otherwise 2 when the second counter was saved open, otherwise 1.
        manager.menu.recipe.refillOpen = 1;

        if (ES3.Load<bool>("secondOpen", filename) == true) {
            manager.menu.counters[0].secondCounter.SetActive(true);
            manager.menu.counters[0].addSecondary.SetActive(false);
            manager.menu.recipe.refillOpen = 2;
        }
        // When the second counter is below level 4 and inactive, its upgrader is left in whatever
        // state it already had.
        if (manager.menu.counters[1].level == 4) {
            manager.menu.counterUpgraders[1].SetActive(false);
        }
        else if (manager.menu.counters[1].gameObject.activeSelf) {
            manager.menu.counterUpgraders[1].SetActive(true);
        }

        if (shop3.gameObject.activeSelf) {
            manager.menu.recipe.refillOpen = 3;
        }
        // A bought upgrade disables its button. Only indices 1 to 3 show an upgrade piece. The
        // upgrade button is hidden after all four are bought, and otherwise shown only while the
        // shop is active.
        int upgradeCount = 0;
        for (int i = 0; i < 4; i++) {
            shop3.upgrade[i] = ES3.Load<bool>("finalUpgrade" + i, filename);
            if (shop3.upgrade[i]) {
                shop3.buttons[i].interactable = false;
            }
            if (shop3.upgrade[i] && i != 0) {
                shop3.upgradePiece[i].SetActive(true);
            }
            if (shop3.upgrade[i]) {
                upgradeCount++;
            }
        }
        if (upgradeCount == 4) {
            shop3.upgradeButton.gameObject.SetActive(false);
        }
        else if (shop3.gameObject.activeSelf == true) {
            shop3.upgradeButton.gameObject.SetActive(true);
        }

        for (int i = 0; i < 3; i++) {
            manager.delivery.curUpgrades[i] = ES3.Load<bool>("deliveryUpgrade" + i, filename);
        }
        // Upgrades are applied car by car. The display car and the buttons are set again on every
        // pass with the same result, and are left untouched if there are no cars. Upgrade 2 sets
        // each car's driving skill to 1.75.
        for (int j = 0; j < manager.delivery.cars.Length; j++) {
            if (manager.delivery.curUpgrades[0]) {
                manager.delivery.cars[j].sideDecal.SetActive(true);
                manager.delivery.displayCar.sideDecal.SetActive(true);
                manager.delivery.upgradeButtons[0].interactable = false;

            }
            if (manager.delivery.curUpgrades[1]) {
                manager.delivery.cars[j].topper.SetActive(true);
                manager.delivery.displayCar.topper.SetActive(true);
                manager.delivery.upgradeButtons[1].interactable = false;
            }
            if (manager.delivery.curUpgrades[2]) {
                manager.delivery.cars[j].drivingSkills = 1.75f;
                manager.delivery.upgradeButtons[2].interactable = false;
            }
        }
        // Gear is only switched on when the saved flag is true and is never switched off here.
        if (ES3.Load<bool>("canopy", filename) == true) {
            manager.menu.canopy.SetActive(true);
        }
        if (ES3.Load<bool>("heater", filename) == true) {
            manager.menu.heater.SetActive(true);
        }
        if (ES3.Load<bool>("decorations", filename) == true) {
            manager.menu.decorations.SetActive(true);
        }

        manager.popularityBuffer = ES3.Load<float>("popularity", filename);
        manager.prevPopularity = ES3.Load<float>("prevPopularity", filename);
        // The weather refresh comes after the forecast and popularity are loaded, so it works on
        // the restored values.
        manager.UpdateWeather(0);
        for (int i = 0; i < manager.dialogue.dialogueList.Length; i++) {
            manager.dialogue.dialogueList[i].hasPlayed = ES3.Load<bool>("dialoguePlayed" + i, filename);
        }
        for (int i = 0; i < _tutorials.tutorials.Length; i++) {
            // A tutorial key that is missing counts as not played.
            _tutorials.tutorials[i].hasPlayed = ES3.KeyExists("tutorial" + i, filename) && ES3.Load<bool>("tutorial" + i, filename);
        }
    }

    public void Upload() {
        // Nothing is uploaded while Start is loading or writing defaults, or while no logged.es3
        // marker file exists. Otherwise the upload call is given the downloader's
        // fileUrlForUpload.
        if (init || !ES3.FileExists("logged.es3")) { return; }
        manager.database.downloader.UploadFile(manager.database.downloader.fileUrlForUpload);
    }

    /// <summary>
    /// Runs every group in turn. Each group calls Upload itself, so once logged in a full save
    /// starts one upload per group.
    /// </summary>
    public void Save() {
        //Settings
        SaveSettings();
        SavePlayer();
        SaveDialogue();
        SaveTutorials();
        SaveMoney();
        SaveStock();
        SaveRecipe();
        SaveForecast();
        SaveHome();
        SaveCounters();
        SaveDelivery();
        SaveGear();
    }
    public void SavePremium() {
        // This is the only place the premium key is written, which is why Load checks that the key
        // exists before reading it.
        ES3.Save<bool>("premium", true, "player.es3");
        Upload();
    }
    public void SaveSettings() {
        // Each Save* method shows the save icon before it writes.
        saveIcon.SetActive(true);
        ES3.Save<float>("bgmVolume", settings.handler.bgmLevel, filename);
        ES3.Save<float>("sfxVolume", settings.handler.sfxLevel, filename);
        ES3.Save<float>("dofIntensity", settings.handler.dofSlider.value, filename);
        Upload();
    }
    public void SavePlayer() {
        saveIcon.SetActive(true);
        ES3.Save<float>("popularity", manager.popularityBuffer, filename);
        ES3.Save<float>("prevPopularity", manager.prevPopularity, filename);
        ES3.Save<float>("prevProfit", manager.prevDailyProfit, filename);
        ES3.Save<int>("curDay", manager.curDay, filename);
        Upload();
    }
    public void SaveMoney() {
        saveIcon.SetActive(true);
        ES3.Save<float>("money", manager.money, filename);
        // Writes the "revenue-cost" string that Load splits, recomputes gross profit the same way
        // Load does, and starts the database's PostHS coroutine by name.
        ES3.Save<string>("grossProfit", manager.totalRevenue + "-" + manager.goodsCost, filename);
        manager.grossProfit = manager.totalRevenue - manager.goodsCost;
        manager.database.StartCoroutine("PostHS");
        Upload();
    }
    public void SaveDialogue() {
        saveIcon.SetActive(true);
        for (int i = 0; i < manager.dialogue.dialogueList.Length; i++) {
            ES3.Save<bool>("dialoguePlayed" + i, manager.dialogue.dialogueList[i].hasPlayed, filename);
        }
        Upload();
    }
    public void SaveTutorials() {
        saveIcon.SetActive(true);
        for (int i = 0; i < _tutorials.tutorials.Length; i++) {
            ES3.Save<bool>("tutorial" + i, _tutorials.tutorials[i].hasPlayed, filename);
        }
        Upload();
    }
    public void SaveStock() {
        saveIcon.SetActive(true);
        ES3.Save<float>("milk", manager.milk, filename);
        ES3.Save<float>("spice", manager.spice, filename);
        ES3.Save<float>("coffee", manager.coffee, filename);
        Upload();
    }
    public void SaveRecipe() {
        saveIcon.SetActive(true);
        ES3.Save<float>("cost", manager.cupCost, filename);
        ES3.Save<float>("recipeTemp", recipeTempSlider.value, filename);
        ES3.Save<float>("milkAmount", manager.menu.recipe.milkAmount, filename);
        ES3.Save<float>("spiceAmount", manager.menu.recipe.spiceAmount, filename);
        ES3.Save<float>("coffeeAmount", manager.menu.recipe.coffeeAmount, filename);
        Upload();
    }
    public void SaveForecast() {
        saveIcon.SetActive(true);
        for (int i = 0; i < 5; i++) {
            ES3.Save<int>("forecast" + i, (int)manager.forecast[i], filename);
        }
        Upload();
    }
    public void SaveHome() {
        saveIcon.SetActive(true);
        for (int i = 0; i < 5; i++) {
            // A house upgrade's bought state is saved from its object's active flag. Repairs are
            // saved from restore.houseUpgrades.
            ES3.Save<bool>("houseUpgrade" + i, manager.homeUpgrades[i].activeSelf, filename);
        }
        for (int i = 0; i < 4; i++) {
            ES3.Save<bool>("houseRepair" + i, restore.houseUpgrades[i], filename);
        }
        Upload();
    }
    public void SaveCounters() {
        saveIcon.SetActive(true);
        ES3.Save<int>("counter1Level", manager.menu.counters[0].level, filename);
        // Load reopens the second counter from this flag.
        ES3.Save<bool>("secondOpen", manager.menu.counters[0].secondCounter.activeSelf, filename);
        ES3.Save<int>("counter2Level", manager.menu.counters[1].level, filename);
        for (int i = 0; i < 4; i++) {
            // The final-shop upgrades are saved with the counters, and Load reads them right after
            // the counters.
            ES3.Save<bool>("finalUpgrade"+i, shop3.upgrade[i], filename);
        }
        Upload();
    }
    public void SaveDelivery() {
        saveIcon.SetActive(true);
        for (int i = 0; i < 3; i++) {
            ES3.Save<bool>("deliveryUpgrade" + i, manager.delivery.curUpgrades[i], filename);
        }
        Upload();
    }
    public void SaveGear() {
        saveIcon.SetActive(true);
        ES3.Save<bool>("canopy", manager.menu.canopy.activeSelf, filename);
        ES3.Save<bool>("heater", manager.menu.heater.activeSelf, filename);
        ES3.Save<bool>("decorations", manager.menu.decorations.activeSelf, filename);
        Upload();
    }

    // Update is called once per frame
    void Update () {
		if (openTut) {
            // Waits until the main menu root is at full scale before opening tutorial 0. Clearing
            // openTut afterwards makes it open only once.
            if (manager.menu.mainRoot.transform.localScale == Vector3.one) {
                _tutorials.OpenTutorial(0);
                openTut = false;
            }
        }
	}
}

using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The game's hub: holds the stand's stock, money and stats, fades to night and back when the day
/// is turned in, closes the day when the day/night cycle ends, and keeps the weather forecast.
/// </summary>
public class globalManager : MonoBehaviour
{
    public static globalManager main;

    public menuHandler menu;                    //menu script
    public recipeHandler recipe;                //recipe script
    public saveManager save;                    //save script
    public dialogueManager dialogue;            //dialogue script
    public transition transitionScript;         //transition script
    public dayNight dayNightScript;             //day/night cycle script
    public environmentManager environment;      //rain sounds and thunder
    public deliveryManager delivery;            //delivery orders and cars
    public houseRestoration repairs;            //house repairs
    public DBManager database;                  //accounts, high scores and profile sync
    public GameObject spawners;                 //customer spawners root
    public GameObject statDisplay;              //end of day stats
    public GameObject deliveryRoot;             //delivery order root
    public GameObject homeUpgradeUI;            //home upgrade menu
    public GameObject[] homeUpgrades;           //home upgrade pieces
    public Button[] homeUpgradeButtons;         //home upgrade buttons
    public Image fadeScreen;                    //night fade
    public Animator moneyAnim;                  //money display animator
    public TextMeshProUGUI orderText;           //delivery order text
    public TextMeshProUGUI messageText;         //message label

    public string playerName;                   //character name
    public string userName;                     //account name
    public int characterSelection;
    public bool premium;

    public float money = 20;
    public float startMoney;                    //money when the day was turned in
    public float prevMoney;
    public float totalRevenue;
    public float goodsCost;
    public float grossProfit;
    public float dailyProfit;
    public float prevDailyProfit;

    public float milk;
    public float spice;
    public float coffee;
    public float cupCost = 1;
    public float milkCost = 0.5f;
    public float spiceCost = 0.25f;
    public float coffeeCost = 0.75f;
    public float costMult = 1;

    [Range(0, 1)]
    public float idealSweetness = 0.2f;
    [Range(0, 1)]
    public float idealHotness = 0.5f;
    [Range(0, 1)]
    public float idealCaffeine = 0.2f;

    public float popularity;
    public float popularityBuffer;              //popularity target, changed by customers and dialogues
    public float popularityBase = 1;            //spawner base rate
    public float dailyPopularity;
    public float prevPopularity;

    public int curDay;
    public int curOrder;
    public bool isOpen;
    public float timeOfDay;

    public bool fade;
    public int fadeDir;

    public float rainBoost;
    public float snowBoost;

    [System.Serializable]
    public enum Weather
    {
        Sunny, Cloudy, Rain, Storm, Snow
    }
    public Weather curWeather;
    public Weather[] forecast = new Weather[5];

    void Awake()
    {
        main = this;
    }

    void Update()
    {
        popularity = Mathf.Lerp(popularity, popularityBuffer, Time.deltaTime);

        if (fade)
        {
            // The screen darkens at fadeDir 1; at full black the stand opens (Setup sets fadeDir
            // to -1) and the screen clears again.
            Color c = fadeScreen.color;
            c.a = Mathf.Clamp01(c.a + fadeDir * 0.5f * Time.deltaTime);
            fadeScreen.color = c;
            if (fadeDir == 1 && c.a >= 1)
                menu.Setup();
            else if (fadeDir == -1 && c.a <= 0)
                fade = false;
        }

        if (isOpen)
        {
            timeOfDay += Time.deltaTime;
            // The day ends with the day/night cycle, which stops at its last colour.
            if (!dayNightScript.active)
            {
                isOpen = false;
                spawners.SetActive(false);
                Time.timeScale = 1;
                dailyProfit = money - startMoney;
                dailyPopularity = popularity;
                statDisplay.SetActive(true);
            }
        }
    }

    public void MessageToPlayer(string _text)
    {
        messageText.text = _text;
    }

    /// <summary>
    /// Ends the offer on screen. curOrder stays: CallCar clears the offer right after calling the
    /// car, whose Delivery then takes and pays curOrder; the next OpenDelivery draws a new one.
    /// </summary>
    public void ClearOrders()
    {
        orderText.text = string.Empty;
    }

    /// <summary>
    /// Moves the forecast one day on and draws a new last day.
    /// </summary>
    public void UpdateForecast()
    {
        for (int i = 0; i < forecast.Length - 1; i++)
        {
            forecast[i] = forecast[i + 1];
        }
        forecast[forecast.Length - 1] = (Weather)Random.Range(0, 5);
    }

    /// <summary>
    /// forecast[_day] becomes the current weather; rain 0.15 and storm 0.35 pick the rain sounds.
    /// </summary>
    public void UpdateWeather(int _day)
    {
        curWeather = forecast[_day];
        rainBoost = 0;
        snowBoost = 0;
        if (curWeather == Weather.Rain) rainBoost = 0.15f;
        else if (curWeather == Weather.Storm) rainBoost = 0.35f;
        else if (curWeather == Weather.Snow) snowBoost = 0.15f;
    }
}

/*
 * Models the coffee recipe and its brewing containers. Each frame, Update turns the milk, spice
 * and coffee amounts and the temperature into rounded sweetness, hotness and caffeine ratings.
 * Prep starts brewing a low container and reserves its ingredients in the private hold totals.
 * While the manager is open, Update cools each brewing container and, once its button's alpha
 * passes 0.75, fills it to maxCups and calls Refill. Refill deducts the ingredients, releases the
 * reservation and moves the cups into gallonValue.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class recipeHandler : MonoBehaviour
{
    public globalManager manager;

    public TextMeshProUGUI costText;

    public float milkAmount;

    /// <summary>
    /// Each hold total is what brewing containers have reserved: Prep adds the recipe amount and
    /// Refill removes it, so Prep refuses a batch that stock could not cover once earlier batches
    /// finish.
    /// </summary>
    private float milkHold;

    public TextMeshProUGUI milkText;

    public float spiceAmount;

    private float spiceHold;

    public TextMeshProUGUI spiceText;

    public float coffeeAmount;

    private float coffeeHold;

    public TextMeshProUGUI coffeeText;

    [Range(190, 210)]
    public float temp = 190;

    public TextMeshProUGUI tempText;

    public Transform tempKnob;

    private bool tempAdjust;

    public Transform secondCounter;

    [Range(0, 1)]
    public float sweetness;

    [Range(0, 1)]
    public float hotness;

    [Range(0, 1)]
    public float caffeine;


    public bool isOpen;


    [System.Serializable]
    public class RefillContainer
    {
        public Image button;
        public int remaining;
        public float temp;
        public Image tempIcon;
        public GameObject remainingText;
        public bool refill;
        public bool filling;
        public float refillBuffer;
        public Animator anim;
    }

    public int[] gallonValue;
    public TextMeshProUGUI[] cupCountText;

    public Sprite[] tempSprites;

    /// <summary>
    /// Number of containers in use; loops over refills, gallonValue and cupCountText run up to this
    /// count.
    /// </summary>
    public int refillOpen = 1;
    public GameObject refillRoot;
    public RefillContainer[] refills;

    public bool ingredientsOut;

    public Sprite coffeePot;

    private bool filling;

    /// <summary>
    /// Cups in a full batch: index 0 is for container 0 and index 1 for every other container.
    /// </summary>
    public int[] maxCups = new int[2]{ 12, 12 };

    public AudioSource brewAud;

    public Transform actor1;

    private Vector3 actorOrigin;

    void Start()
    {
        actorOrigin = actor1.position;
    }

    public void Refill(int id)
    {
        // Proceeds only for a container Prep marked as filling, whose button alpha is at least 0.8
        // and whose previous cups are all used (gallonValue 0).
        if (!refills[id].filling || refills[id].button.color.a < 0.8f || gallonValue[id] != 0)return;
        Debug.Log("Filled");
        refills[id].anim.enabled = false;

        // The object is toggled off and on and its alpha set to 0, so the button stays invisible
        // until its alpha is raised again.
        Color c = refills[id].button.color;
        c.a = 0;
        refills[id].button.gameObject.SetActive(false);
        refills[id].button.gameObject.SetActive(true);
        refills[id].button.color = c;

        manager.milk -= milkAmount;
        manager.spice -= spiceAmount;
        manager.coffee -= coffeeAmount;

        // Update set remaining to maxCups just before this call, so the whole batch moves into
        // gallonValue and remaining returns to 0.
        gallonValue[id] = refills[id].remaining;
        refills[id].remaining = 0;
        refills[id].button.transform.GetChild(0).GetComponent<Image>().sprite = coffeePot;
        refills[id].filling = false;

        bool isOk = false;
        // The stock has already been reduced by this batch; if it cannot cover one more batch,
        // ingredientsOut blocks further Prep calls.
        if (manager.milk - milkAmount >= 0 && manager.spice - spiceAmount >= 0 && manager.coffee - coffeeAmount >= 0)
            isOk = true;
        if (!isOk)
        {
            manager.MessageToPlayer("No more ingredients!");
            ingredientsOut = true;
        }
        milkHold -= milkAmount;
        spiceHold -= spiceAmount;
        coffeeHold -= coffeeAmount;
    }

    public void Prep(int id)
    {
        // Needs the container idle, its remaining and gallonValue both at 5 or less, and stock
        // left after this batch plus reserved ones; e.g. milk 4, milkAmount 1.5, milkHold 1.5
        // leaves 1 and passes.
        if (!refills[id].filling && refills[id].remaining <= 5 && gallonValue[id] <= 5 && !ingredientsOut && manager.milk - milkAmount - milkHold >= 0 && manager.spice - spiceAmount - spiceHold >= 0 && manager.coffee - coffeeAmount - coffeeHold >= 0)
        {
            refills[id].filling = true;
            refills[id].anim.enabled = true;
            refills[id].temp = temp;
            Brew();
            milkHold += milkAmount;
            spiceHold += spiceAmount;
            coffeeHold += coffeeAmount;

            // Prepping container 1 starts actor1's trips, first toward secondCounter.
            if (id == 1)
            {
                swapBuffer = 1;
                swapCounter = true;
            }
        }
    }

    private float swapBuffer;

    private bool swapCounter;

    void Update()
    {
        // Each leg lasts while swapBuffer falls from 1 to below 0.1, about 9 seconds at 0.1 per
        // second, before the direction flips.
        if (manager.isOpen && swapBuffer != 0)
        {
            if (swapCounter)
            {
                swapBuffer -= Time.deltaTime * 0.1f;

                if (actor1.position != secondCounter.position)
                    actor1.position = Vector3.Lerp(actor1.position, secondCounter.position, Time.deltaTime * 0.25f / Vector3.Distance(actor1.position, secondCounter.position));
                if (Vector3.Distance(actor1.position, secondCounter.position) < 0.01f)
                    actor1.position = secondCounter.position;

                if (swapBuffer < 0.1f)
                {
                    swapCounter = false;
                    swapBuffer = 1;
                }
            }
            else
            {
                swapBuffer -= Time.deltaTime * 0.1f;

                if (swapBuffer < 0.1f)
                {
                    swapCounter = true;
                    swapBuffer = 1f;
                }
                if (actor1.position != actorOrigin)
                    actor1.position = Vector3.Lerp(actor1.position, actorOrigin, Time.deltaTime * 0.25f / Vector3.Distance(actor1.position, actorOrigin));
                if (Vector3.Distance(actor1.position, actorOrigin) < 0.01f)
                    actor1.position = actorOrigin;
            }
        }


        if (manager.isOpen)
        {
            for (int a = 0; a < refillOpen; a++)
            {
                if (refills[a].remaining <= 5) refills[a].button.gameObject.SetActive(true);
                if (refills[a].anim.enabled)
                {
                    // A brewing container cools 0.1 degrees per second; above 200 shows the first
                    // icon, above 195 the second, otherwise the third.
                    refills[a].temp -= Time.deltaTime * 0.1f;
                    if (refills[a].temp > 200) refills[a].tempIcon.sprite = tempSprites[0];
                    else if (refills[a].temp > 195) refills[a].tempIcon.sprite = tempSprites[1];
                    else refills[a].tempIcon.sprite = tempSprites[2];

                    // Between 0.75 and 0.8 alpha, remaining is set but Refill returns without
                    // acting until alpha reaches 0.8.
                    if (refills[a].button.color.a > 0.75f)
                    {
                        if (a == 0)
                        {
                            refills[a].remaining = maxCups[a];
                        }
                        else
                        {
                            refills[a].remaining = maxCups[1];
                        }
                        Refill(a);
                    }
                }
            }

            // isOut stays true only if every open container has zero cups.
            bool isOut = true;
            for (int a = 0; a < manager.menu.recipe.refillOpen; a++)
            {
                cupCountText[a].text = gallonValue[a].ToString();
                if (gallonValue[a] != 0) isOut = false;
            }

            if (ingredientsOut && isOut)
            {
                // Once ingredients have run out and the last cup is gone, game time runs ten times
                // faster.
                Time.timeScale = 10;
                ingredientsOut = false;
            }
        }

        costText.text = manager.cupCost.ToString();
        milkText.text = milkAmount.ToString();
        spiceText.text = spiceAmount.ToString();
        coffeeText.text = coffeeAmount.ToString();

        // With rainBoost 0, milk 2.5, coffee 3 and spice 1 give 0.5 - 0.25 + 0.05 = 0.3.
        sweetness = (float)System.Math.Round(Mathf.Clamp01(milkAmount / (5 + (manager.rainBoost * 0.05f)) - coffeeAmount / 12 + (spiceAmount / 20f)),1);
        // Temp 200 with milk 1.5 and no coffee or spice gives 0.5 - 0.1 = 0.4.
        hotness = (float)System.Math.Round(Mathf.Clamp01((temp - 190) / 20f + coffeeAmount / 12f - (milkAmount / 15f) - spiceAmount / 15f), 1);

        temp = Mathf.RoundToInt(temp);
        tempText.text = temp+"°";
        tempText.color = Color.Lerp(Color.yellow, Color.red, ((temp - 190) / 20f));

        // Caffeine is not clamped, so it can leave 0 to 1; coffee 5 with no milk, spice or boosts
        // gives 5 / 3.55, about 1.4.
        caffeine = (float)System.Math.Round((coffeeAmount / (3.55f + (manager.snowBoost * manager.snowBoost))) - (milkAmount/ 10) - spiceAmount / 10 + manager.rainBoost * 0.8f,1);
    }

    public void Brew()
    {
        brewAud.volume = settings.sfxVolume * 0.8f;
        brewAud.Stop();
        brewAud.Play();
    }

    public void AdjustTemp()
    {
        tempAdjust = true;
    }

    /// <summary>
    /// Amounts move in 0.5 steps, and the two checks keep them between 0 and 5.
    /// </summary>
    public void AddMilk(int value)
    {
        if (value < 0)
        {
            if (milkAmount >= 0.5f)
                milkAmount -= 0.5f;
        }
        else
        {
            if (milkAmount < 5)
                milkAmount += 0.5f;
        }
    }

    public void AddSpice(int value)
    {
        if (value < 0)
        {
            if (spiceAmount >= 0.5f)
                spiceAmount -= 0.5f;
        }
        else
        {
            if (spiceAmount < 5)
                spiceAmount += 0.5f;
        }
    }

    public void AddCoffee(int value)
    {
        if (value < 0)
        {
            if (coffeeAmount >= 0.5f)
                coffeeAmount -= 0.5f;
        }
        else
        {
            if (coffeeAmount < 5)
                coffeeAmount += 0.5f;
        }
    }


    public void AddCost(int value)
    {
        if (value < 0)
        {
            if (manager.cupCost >= 0.25f)
                manager.cupCost -= 0.25f;
        }
        else
        {
            // Cost moves in 0.25 steps and stays between 0 and 5.
            if (manager.cupCost < 5 && manager.cupCost + 0.25f <= 5)
                manager.cupCost += 0.25f;
        }
    }
}

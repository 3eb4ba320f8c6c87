/*
 * Builds a pending ingredient order. AddMilk, AddSpice and AddCoffee adjust per-item quantities,
 * Update prices the order and shows it each frame, and Checkout applies it to the manager's money,
 * goods cost and stock before clearing it. Quantities may go negative, which sells stock back and
 * turns the total into a credit.
 */
using UnityEngine;
using TMPro;

public class shopHandler : MonoBehaviour
{
    public globalManager main;

    public float curTotal;

    public TextMeshProUGUI totalText;

    public int milkQty;

    public TextMeshProUGUI milkText;

    public int spiceQty;

    public TextMeshProUGUI spiceText;

    public int coffeeQty;

    public TextMeshProUGUI coffeeText;
	
    void Start ()
    {
	
	}
	
	void Update ()
    {
        // Each unit costs its base price times costMult; e.g. milkCost 2, costMult 1.5 and milkQty
        // 2 give 6.
        curTotal = (main.milkCost * main.costMult) * milkQty + (main.spiceCost * main.costMult) * spiceQty + (main.coffeeCost * main.costMult) * coffeeQty;

        string s = "+";
        // A positive total is shown as a charge with "-", and a zero or negative one as "+".
        if (curTotal > 0)
            s = "-";

        totalText.text = s+"$"+Mathf.Abs(curTotal).ToString("F2");

        milkText.text = milkQty.ToString();
        spiceText.text = spiceQty.ToString();
        coffeeText.text = coffeeQty.ToString();
	}

    public void AddMilk(int _value)
    {
        // Going below zero is allowed while stock plus the pending quantity is at least 1; with
        // milk 2, milkQty can reach -2 but not -3.
        if (_value < 0)
        {
            if (milkQty > 0)
                milkQty--;
            else if(main.milk + milkQty >= 1)
                milkQty--;
        }

        // A purchase is allowed only if the current total plus one more unit still fits within the
        // player's money.
        if (_value > 0 && (curTotal + (main.milkCost * main.costMult)) <= main.money)
            milkQty++;
    }

    public void AddSpice(int _value)
    {
        if (_value < 0)
        {
            if (spiceQty > 0)
                spiceQty--;
            else if (main.spice + spiceQty >= 1)
                spiceQty--;
        }

        if (_value > 0 && (curTotal + (main.spiceCost * main.costMult)) <= main.money)
            spiceQty++;
    }

    public void AddCoffee(int _value)
    {
        if (_value < 0)
        {
            if (coffeeQty > 0)
                coffeeQty--;
            else if (main.coffee + coffeeQty >= 1)
                coffeeQty--;
        }

        if (_value > 0 && (curTotal + (main.coffeeCost * main.costMult)) <= main.money)
            coffeeQty++;
    }

    public void Checkout()
    {
        main.money -= curTotal;


        main.goodsCost += curTotal;

        main.milk += milkQty;
        main.spice += spiceQty;
        main.coffee += coffeeQty;

        milkQty = 0;
        spiceQty = 0;
        coffeeQty = 0;

        curTotal = 0;
    }
}

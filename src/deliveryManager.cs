/*
 * Handles delivery orders and car upgrades through the shared globalManager. OpenDelivery rolls an
 * order of 1 to 4 cups, caps it by the coffee left in the three gallons, and shows the confirm
 * panel. CallCar counts the stock again and either sends the next car in round-robin order or
 * reports a shortage; either way it clears the order and sets outOnDelivery. Each of the three
 * upgrades can be bought once; it is applied to every car and, for the two visual ones, the
 * display car, then saved.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class deliveryManager : MonoBehaviour
{
    public globalManager manager;
    public int nextCar;
    public int curUpgrade;

    public bool[] curUpgrades = new bool[3];

    public deliveryCar[] cars;

    public int curCar;

    public Button upgradeButton;
    public Button[] upgradeButtons;
    public int[] upgradeCost;
    public TextMeshProUGUI costText;

    public string[] upgradeNames;

    public TextMeshProUGUI upgradeText;
    public deliveryCar displayCar;

    public GameObject upgradeRoot;
    public GameObject confirmUpgrade;
    public GameObject deliveryConfirm;
    public bool outOnDelivery;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (upgradeButton.gameObject.activeSelf)
        {
            // Once all three upgrades are owned, the upgrade entry button is hidden.
            if (curUpgrades[0] && curUpgrades[1] && curUpgrades[2])
            {
                upgradeButton.gameObject.SetActive(false);
            }
        }
    }

    public void CloseDelivery()
    {
        deliveryConfirm.SetActive(false);
        manager.ClearOrders();
    }
    
    public void OpenDelivery()
    {
        if (deliveryConfirm.activeSelf)
            return;

        // Range(0, 5) gives 0 to 4, and the clamp turns 0 into 1, so a 1-cup order is twice as
        // likely as 2, 3 or 4.
        manager.curOrder = Mathf.Clamp(Random.Range(0, 5), 1, 4);

        int amount = 0;

        for (int a = 0; a < 3; a++)
        {
            amount += manager.menu.recipe.gallonValue[a];
        }

        // With an empty stock the order drops to 0 cups.
        if(manager.curOrder > amount)
        {
            manager.curOrder = amount;
        }

        manager.orderText.text = manager.curOrder + " Cups";

        deliveryConfirm.SetActive(true);
    }

    public void DeclineDelivery()
    {
        deliveryConfirm.SetActive(false);
        manager.ClearOrders();
    }

    public void CallCar()
    {
        int amount = 0;

        for (int a = 0; a < 3; a++)
        {
            amount += manager.menu.recipe.gallonValue[a];
        }

        // Stock is counted again at call time rather than relying on the cap applied in
        // OpenDelivery.
        if(manager.curOrder <= amount)
        {
            manager.MessageToPlayer("Car is on the way!");
            cars[curCar].Call();

            curCar++;

            // Wraps to 0 after the last car, so calls cycle through the cars in order.
            if (curCar > cars.Length - 1)
            {
                curCar = 0;
            }
        }
        else
        {
            manager.MessageToPlayer("Not enough coffee!");
        }

        deliveryConfirm.SetActive(false);
        manager.ClearOrders();
        outOnDelivery = true;
    }

    public void OpenUpgrade()
    {
        manager.menu.CloseAll();
        displayCar.transform.gameObject.SetActive(true);
        upgradeRoot.SetActive(true);
    }

    public void SelectUpgrade(int id)
    {
        curUpgrade = id;
        upgradeText.text = upgradeNames[id];
        costText.text = "$" + upgradeCost[id];
        confirmUpgrade.SetActive(true);
    }

    public void Upgrade()
    {
        // An upgrade already owned returns before any charge or save.
        if (curUpgrades[curUpgrade]) return;
        if (upgradeCost[curUpgrade] <= manager.money)
        {
            // The decal and topper are also switched on for the display car, while the speed
            // upgrade goes only to working cars.
            for (int a = 0; a < cars.Length; a++)
            {
                if (curUpgrade == 0)
                {
                    cars[a].sideDecal.SetActive(true);
                    displayCar.sideDecal.SetActive(true);
                }
                else if (curUpgrade == 1)
                {
                    cars[a].topper.SetActive(true);
                    displayCar.topper.SetActive(true);
                }
                else
                {
                    cars[a].drivingSkills = 1.75f;
                }
            }

            curUpgrades[curUpgrade] = true;
            // Disabling the button stops the same upgrade from being selected again.
            upgradeButtons[curUpgrade].interactable = false;
            manager.money -= upgradeCost[curUpgrade];
        }
        else
        {
            manager.moneyAnim.Play("moneyUI_jump");
        }

        manager.save.SaveDelivery();
    }
}

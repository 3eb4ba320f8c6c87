/*
 * Runs a shop of one-time upgrades in which upgrade, upgradePiece, upgradeNames, upgradeCosts and
 * buttons are parallel arrays indexed by upgrade id. SetUpgrade stores the chosen id and shows its
 * name and price. ConfirmUpgrade then checks ownership, a prerequisite and the player's money
 * before marking the upgrade bought, showing its scene piece, charging for it and disabling its
 * button. Each frame, Update hides the shop entry once every upgrade is owned, and while upgrade 0
 * is owned it asks the recipe handler to prep low containers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class finalShop : MonoBehaviour
{
    public globalManager manager;

    public GameObject upgradeRoot;

    public GameObject upgradeConfirm;

    private int curUpgrade;

    public Button upgradeButton;

    public Button[] buttons;

    public bool[] upgrade;

    public GameObject[] upgradePiece;

    public string[] upgradeNames;

    public int[] upgradeCosts;

    public TextMeshProUGUI nameText;

    public TextMeshProUGUI costText;

	void Start () 
	{
		
	}

	void Update ()
    {
        // The upgrade button's visibility is only managed here while refillOpen equals 3.
        if (manager.menu.recipe.refillOpen == 3)
        {
            int q = 0;
            for (int a = 0; a < upgrade.Length; a++)
            {
                if (upgrade[a]) q++;
            }
            if (q == upgrade.Length && !manager.menu.mainRoot.activeSelf)
            {
                upgradeButton.gameObject.SetActive(false);
                upgradeRoot.gameObject.SetActive(false);
                upgradeConfirm.gameObject.SetActive(false);
            }
            else if (q < upgrade.Length)
            {
                upgradeButton.gameObject.SetActive(true);
            }
        }

        // With upgrade 0 owned, every open container that has 5 or fewer cups left and is not
        // already filling gets Prep each frame; Prep applies its own ingredient checks, so a call
        // may do nothing.
        if (upgrade[0])
        {
            for (int a = 0; a < manager.menu.recipe.refillOpen; a++)
            {
                if (manager.menu.recipe.refills[a].remaining <= 5 && !manager.menu.recipe.refills[a].filling)
                {
                    manager.menu.recipe.Prep(a);
                }
            }
        }
	}

    public void CloseUpgrade()
    {
        upgradeRoot.SetActive(false);
        upgradeConfirm.SetActive(false);
    }

    public void OpenUpgrade()
    {
        manager.menu.CloseAll();
        upgradeRoot.SetActive(true);
    }

    public void SetUpgrade(int id)
    {
        curUpgrade = id;
        nameText.text = upgradeNames[id];
        costText.text = "$" + upgradeCosts[id];
        upgradeConfirm.SetActive(true);
    }

    public void ConfirmUpgrade()
    {
        if (upgrade[curUpgrade]) return;
        // Upgrade 2 can only be bought after upgrade 3.
        if (curUpgrade == 2 && !upgrade[3])
        {
            manager.MessageToPlayer("You Must Install Atrium!");
            return;
        }
        if (upgradeCosts[curUpgrade] <= manager.money)
        {
            upgrade[curUpgrade] = true;
            if(upgradePiece[curUpgrade])upgradePiece[curUpgrade].SetActive(true);
            int q = 0;
            for(int a = 0; a < upgrade.Length; a++)
            {
                if (upgrade[a]) q++;
            }
            // When this purchase completes the set, the shop and its entry button are hidden
            // straight away instead of waiting for Update.
            if (q == upgrade.Length)
            {
                upgradeButton.gameObject.SetActive(false);
                upgradeRoot.gameObject.SetActive(false);
            }

            manager.money -= upgradeCosts[curUpgrade];
            buttons[curUpgrade].interactable = false;
        }
        else
        {
            manager.moneyAnim.Play("moneyUI_jump");
        }

        // Counters are saved after every confirm that gets past the two early returns, including
        // one that fails for lack of money.
        manager.save.SaveCounters();
    }
}

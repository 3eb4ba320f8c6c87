/*
 * Handles buying repairs for the house, using parallel arrays indexed by repair id for renderers,
 * sprites, buttons, costs and names. SelectRepairs stores the id and opens a confirmation showing
 * the name and price. ConfirmRepair then charges the player, swaps the sprite to its repaired
 * version and disables the button. LoadRepairs runs the same path with ignoreCost set, so
 * restoring saved state neither charges nor saves again. Once the first four repairs are done, the
 * repair UI closes, the standard upgrades appear and homeRestored stops Update from showing the
 * repairs entry again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class houseRestoration : MonoBehaviour
{
    public globalManager manager;

    [HideInInspector]
    public int selected;

    public SpriteRenderer[] houseRends;

    public Sprite[] originalPieces;

    public Sprite[] repairedPieces;

    public Button[] buttons;

    public int[] costs;

    public string[] upgradeNames;

    public TextMeshProUGUI upgradeText;

    public TextMeshProUGUI costText;

    public bool[] houseUpgrades;

    public GameObject upgradeRoot;

    public GameObject standardUpgrades;

    public GameObject repairsRoot;

    public GameObject confirmRoot;

    public bool homeRestored;

    void Start ()
    {
		
	}
	
	void Update ()
    {
		// While the main menu is up, all repair panels are hidden; otherwise the repairs entry is
		// reshown until the home is restored, and it is hidden again whenever the manager is open.
		if(manager.menu.mainRoot.activeSelf)
        {
            upgradeRoot.SetActive(false);
            repairsRoot.SetActive(false);
            confirmRoot.SetActive(false);
        }
        else if (!homeRestored)
        repairsRoot.SetActive(true);

        if (manager.isOpen && repairsRoot.activeSelf)
        {
            repairsRoot.SetActive(false);
        }
	}

    public void OpenRepairs()
    {
        upgradeRoot.SetActive(true);
    }

    public void SelectRepairs(int id)
    {
        selected = id;
        OpenConfirm();
    }

    public void OpenConfirm()
    {
        upgradeText.text = upgradeNames[selected];
        costText.text = "$" + costs[selected].ToString("F2");
        confirmRoot.SetActive(true);
    }

    public void ConfirmRepair(bool ignoreCost = false)
    {
        // An owned repair only causes an early return on a paid purchase; when loading, it is
        // applied again regardless.
        if (!ignoreCost && houseUpgrades[selected]) return;
        // Too little money only plays the money animation; the purchase block below is skipped,
        // but the completion count still runs.
        if (!ignoreCost && costs[selected] > manager.money)
        {
            manager.moneyAnim.Play("moneyUI_jump");
        }

        if (ignoreCost || costs[selected] <= manager.money)
        {
            houseUpgrades[selected] = true;
            houseRends[selected].sprite = repairedPieces[selected];
            buttons[selected].interactable = false;
            if (!ignoreCost)
            {
                manager.money -= costs[selected];
                manager.save.SaveHome();
            }
        }

        // Only ids 0 to 3 are counted, so completion needs exactly those four repairs and the
        // arrays need at least four entries.
        int q = 0;
        for (int a = 0; a < 4; a++)
        {
            if (houseUpgrades[a]) q++;
        }

        if(q == 4)
        {
            upgradeRoot.SetActive(false);
            standardUpgrades.SetActive(true);
            repairsRoot.SetActive(false);
            confirmRoot.SetActive(false);
            if (!manager.menu.mainRoot.activeSelf)
                manager.menu.OpenPlay();
            homeRestored = true;
        }
    }

    public void LoadRepairs(int id)
    {
        SelectRepairs(id);
        ConfirmRepair(true);
    }

    public void CloseRepairs()
    {
        upgradeRoot.SetActive(false);
        confirmRoot.SetActive(false);
    }
}

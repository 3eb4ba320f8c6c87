/*
 * Manages one coffee counter's upgrade level and the optional second counter. Levels 1 to 3 show
 * levelSprites[level-1]. Level 3 raises this counter's maxCups to 20. Level 4 hides the sprite in
 * favour of singleUnit and opens the third refill slot. The menu flow is OpenLevelUp, then
 * ChooseLevel, which stores the pick in holdLevel, then ConfirmLevel, which charges money, applies
 * the level and saves through the shared globalManager. LoadCounter reapplies a saved level
 * without charging.
 */
using UnityEngine;
using TMPro;

public class counterBehaviour : MonoBehaviour
{
    public int id;
    public bool isMain;
    public GameObject secondCounter;
    public GameObject addSecondary;
    public GameObject buySecondary;
    public recipeHandler main;
    public globalManager manager;


    public SpriteRenderer rend;
    public Sprite[] levelSprites;
    public bool leveling;
    public GameObject singleUnit;
    public GameObject confirmLevel;
    public GameObject levelMenu;

    public int holdLevel;
    public int level;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Only the main counter offers a second counter, and only while the second one is not yet
        // active; below level 2 the button stays hidden.
        if (isMain && !secondCounter.activeSelf)
        {
            if(level >= 2)
            {
                addSecondary.SetActive(true);
            }
            else
            {
                addSecondary.SetActive(false);
            }
        }

        // If singleUnit is already showing at level 3, the level is bumped to 4 and the sprite
        // hidden to match.
        if(level == 3 && singleUnit.activeSelf)
        {
            level = 4;
            rend.enabled = false;
        }
    }

    public void OpenSecondary()
    {
        buySecondary.SetActive(true);
    }

    /// <summary>
    /// Costs a flat 600. On success it shows the second counter and its upgrader, opens the second
    /// refill slot (refillOpen = 2), saves and closes the menus. Without enough money, only the
    /// money UI jumps.
    /// </summary>
    public void AddSecondary()
    {
        if(main.manager.money >= 600)
        {
            main.manager.money -= 600;
            secondCounter.SetActive(true);
            buySecondary.SetActive(false);
            addSecondary.SetActive(false);
            main.manager.menu.counterUpgraders[1].SetActive(true);
            main.manager.menu.OpenPlay();
            main.manager.menu.recipe.refills[1].button.gameObject.SetActive(true);
            main.manager.menu.recipe.refills[1].remainingText.SetActive(true);
            main.manager.menu.recipe.refillOpen = 2;
            main.manager.save.SaveCounters();
            CloseAll();
        }
        else
        {
            main.manager.moneyAnim.Play("moneyUI_jump");
        }
    }

    public void CloseLeveling()
    {
        leveling = false;
    }

    public void OpenLevelUp()
    {
        levelMenu.SetActive(true);
        main.manager.menu.CloseAll();
        main.manager.menu.CheckLevels(level + 1);
        // leveling gates ConfirmLevel, so a confirm without first opening the level menu does
        // nothing.
        leveling = true;
    }

    public void ChooseLevel(int _id)
    {
        holdLevel = _id;
        // costs is indexed from zero, so choosing level 2 shows costs[1].
        main.manager.menu.upgradeCostText.text = "$" + main.manager.menu.costs[_id-1];
        OpenConfirm();
    }

    public void OpenConfirm()
    {
        confirmLevel.SetActive(true);
    }

    public void CloseAll()
    {
        confirmLevel.SetActive(false);
        levelMenu.SetActive(false);
        buySecondary.SetActive(false);
        main.manager.menu.OpenPlay();
    }

    public void ConfirmLevel()
    {
        if (!leveling)
            return;


        // The charge is looked up by the current level, while holdLevel becomes the new level. For
        // example, at level 1 it charges costs[1].
        if (main.manager.menu.costs[level] <= main.manager.money)
        {
            main.manager.money -= main.manager.menu.costs[level];
            level = holdLevel;
            confirmLevel.SetActive(false);
            levelMenu.SetActive(false);
            leveling = false;

            // maxCups for this counter's id is raised only when reaching level 3; level 4 keeps
            // that value.
            if (level == 3)
            {
                manager.menu.recipe.maxCups[id] = 20;
            }

            if(level == 4)
            {
                main.manager.menu.counterUpgraders[0].SetActive(false);
                main.manager.menu.counterUpgraders[1].SetActive(false);
                main.manager.menu.recipe.refillOpen = 3;
                main.manager.menu.recipe.refills[2].button.gameObject.SetActive(true);
                main.manager.menu.recipe.refills[2].remainingText.SetActive(true);
                rend.enabled = false;
                singleUnit.SetActive(true);
                manager.save._tutorials.OpenTutorial(6);
            }
            else
            {
                // Below level 4 only the sprite changes; levelSprites[0] belongs to level 1.
                rend.sprite = levelSprites[level-1];
            }

            main.manager.save.SaveCounters();
            
            main.manager.menu.OpenPlay();
            CloseLeveling();
        }
        else
        {
            main.manager.moneyAnim.StopPlayback();
            main.manager.moneyAnim.Play("moneyUI_jump");
        }
    }

    public void LoadCounter()
    {
        leveling = true;

        // Uses >= because a saved level of 4 must also restore the level-3 capacity.
        if (level >= 3)
        {
            manager.menu.recipe.maxCups[id] = 20;
        }

        // Mirrors the level-4 branch of ConfirmLevel, minus the charge and the tutorial.
        if (level == 4)
        {
            main.manager.menu.counterUpgraders[0].SetActive(false);
            main.manager.menu.counterUpgraders[1].SetActive(false);
            main.manager.menu.recipe.refillOpen = 3;
            main.manager.menu.recipe.refills[2].button.gameObject.SetActive(true);
            main.manager.menu.recipe.refills[2].remainingText.SetActive(true);
            rend.enabled = false;
            singleUnit.SetActive(true);
        }
        else
        {
            rend.sprite = levelSprites[level-1];
        }

        leveling = false;
    }

    /// <summary>
    /// Steps up one level with no cost check. From level 3 or above it switches to singleUnit
    /// instead of a sprite, then saves.
    /// </summary>
    public void LevelUp()
    {
        if (level < 3)
        {
            level++;
            rend.sprite = levelSprites[level - 1];
        }
        else
        {
            level++;
            rend.enabled = false;
            singleUnit.SetActive(true);
        }

        main.manager.save.SaveCounters();
    }

    /// <summary>
    /// order packs the amount offered in x, the cup count in y and the gallon index in z. Only when
    /// x exceeds cupCost × y are the cups removed from that gallon (clamped at zero) and cupCost ×
    /// y added to money. For example, with cupCost 2 and y 3, x must be above 6, and the counter is
    /// paid 6.
    /// </summary>
    public void Buy(Vector3 order)
    {
        if(order.x > main.manager.cupCost * order.y)
        {
            main.gallonValue[(int)order.z] -= (int)order.y;

            if(main.gallonValue[(int)order.z] < 0)
            {
                main.gallonValue[(int)order.z] = 0;
            }

            manager.money += main.manager.cupCost * order.y;
        }
    }
}

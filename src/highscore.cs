/*
 * Drives the highscore panel. Start asks the DBManager to run its GetHS coroutine. OpenHighscore
 * plays the confirm sound and shows the panel and close button; Close hides both. Highscore is the
 * serializable entry type (id, user name, profit) held in highscoreList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using System.Security.Cryptography;
using UnityEngine.EventSystems;

public class highscore : MonoBehaviour
{
    #region -- Settings --
    [Header("Settings")]
    public scoreSlot.DisplayType displayType;
    public globalManager manager;
    public float grossProfit;
    public string userName;
    public int curScore, curDist, maxCombo;

    public List<Highscore> highscoreList;

    public Transform contentRoot;
    public GameObject scoreTab;
    public List<Transform> tabs;

    public GameObject hsRoot;
    public GameObject closeButton;

    #endregion

    #region -- Components --
    [Header("Components")]
    public DBManager hsController;
    #endregion

    #region -- Objects --
    [Header("Objects")]
    public TextMeshProUGUI grossProfitText;
    #endregion

    #region -- Lists --
    [Header("Lists")]
    #endregion

    #region -- Other Variables --
    [Header("Other Variables")]
    bool initialize;
    #endregion

    #region -- Ints --
    #endregion

    #region -- Floats --
    #endregion

    #region -- Vector3 --
    #endregion

    #region -- Strings --
    #endregion

    #region -- Bools --
    #endregion

    #region -- Quaternions --
    #endregion

    #region -- LayerMasks --
    #endregion


    private void Start()
    {
        // Started by name on hsController, so the coroutine belongs to that component's object. It
        // stops if that object is disabled or destroyed, not this one.
        hsController.StartCoroutine("GetHS");
    }

    private void Awake()
    {
    }

    private void Update()
    {
    }

    #region -- Function: -
    public void OpenHighscore()
    {
        // Needs manager.menu and its sfx assigned before the panel can open.
        manager.menu.sfx.Confirm();
        hsRoot.SetActive(true);
        closeButton.SetActive(true);
    }

    public void Close()
    {
        hsRoot.SetActive(false);
        closeButton.SetActive(false);
    }

    #endregion
}

/// <summary>
/// Plain value type, so list elements are copies and must be written back after changes.
/// </summary>
[System.Serializable]
public struct Highscore
{
    public int id;
    public string userName;
    public int profit;
}

/*
 * Colours a highscore slot's background by its id: 0 and 1 each have a fixed colour, and any other
 * id gets a third. The user text shows only the first character of username.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

public class scoreSlot : MonoBehaviour
{
    [Header("Settings")]
    public DisplayType displayType;
    public int id;
    public string username;

    [Header("Objects")]
    public TextMeshProUGUI userText;
    public TextMeshProUGUI scoreText;
    public Image backImage;
    public Color color;

    private void Start()
    {
        // Overwritten by every switch branch below.
        color = backImage.color;
        switch(id)
        {
            case 0:
                color = new Color(0.8f, 0.6f, 0.4f, 1);
                break;
            case 1:
                color = new Color(0.7f, 0.7f, 0.7f, 1);
                break;
            default:
                color = new Color(0.35f, 0.35f, 0.1f, 1);
                break;
        }
        backImage.color = color;

        // An empty username throws IndexOutOfRangeException here.
        userText.text = username[0].ToString();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public enum DisplayType
    {
        Score, Distance, Combo
    }
}

/*
 * Runs the first-launch character choice between Maya (0) and Mia (1). Start checks player.es3 for
 * a saved choice: if there is none, it hides the main menu and cinematic and shows this screen; if
 * there is one, it applies the choice straight away. Horizontal input calls Select, which shows
 * the confirm panel and sets the reveal flags that Update uses to fade each character's images.
 * ConfirmSelection saves the choice, spawns the avatars and starts the non-skippable opening;
 * Cancel hides the panel and fades both characters out.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

public class characterSelect : MonoBehaviour
{
    public globalManager manager;

    public GameObject root;

    public GameObject mayaSpotlight;
    bool mayaReveal;
    public Image[] mayaImages;

    public GameObject miaSpotlight;
    bool miaReveal;
    public Image[] miaImages;

    public openingCinematic opening;

    public Transform[] playerAvatars;
    public actorHandler[] actors;
    public Transform playerCounterRoot;

    public Transform playerDialogueRoot;

    public GameObject confirmRoot;

    public TextMeshProUGUI characterText;

    public int selection;

    public tutorial tutorialScript;

    public GameObject cine;

    // Start is called before the first frame update
    void Start()
    {
        if (!ES3.KeyExists("characterSelection", "player.es3"))
        {
            // First run only: the tutorial stays disabled until ConfirmSelection turns it back on.
            tutorialScript.ParsedTutorial();
            tutorialScript.enabled = false;
            manager.menu.mainRoot.SetActive(false);
            root.SetActive(true);
            cine.SetActive(false);
        }
        else
        {
            selection = ES3.Load<int>("characterSelection", "player.es3");
            manager.characterSelection = selection;
            // Any saved value other than 0 is treated as Mia, here and in SetAvatars.
            if (selection == 0)
            {
                manager.playerName = "Maya";
            }
            else
            {
                manager.playerName = "Mia";
            }

            SetAvatars();
        }
    }

    /// <summary>
    /// Spawns two copies of the chosen prefab, one under the counter root and one under the
    /// dialogue root, and makes actors[selection] actor1 of every dialogue script. Each call adds
    /// two new instances.
    /// </summary>
    public void SetAvatars()
    {
        Transform counterAvatar = null;
        Transform dialogueAvatar = null;
        if (selection == 0)
        {
            counterAvatar = Instantiate(playerAvatars[0], playerCounterRoot.position, Quaternion.identity);
            dialogueAvatar = Instantiate(playerAvatars[0], playerDialogueRoot.position, Quaternion.identity);
        }
        else
        {
            counterAvatar = Instantiate(playerAvatars[1], playerCounterRoot.position, Quaternion.identity);
            dialogueAvatar = Instantiate(playerAvatars[1], playerDialogueRoot.position, Quaternion.identity);
        }

        for (int i = 0; i < manager.dialogue.dialogueList.Length; i++)
        {
            // actors is indexed by selection directly, so it needs an entry for each value
            // selection can take.
            manager.dialogue.dialogueList[i].script.actor1 = actors[selection];
        }

        counterAvatar.SendMessage("Reset");
        counterAvatar.SendMessage("Lock");
        // The avatar is spawned at the root's world position, then parented and zeroed locally, so
        // it sits exactly on the root's origin.
        counterAvatar.SetParent(playerCounterRoot);
        counterAvatar.localPosition = Vector3.zero;

        dialogueAvatar.SendMessage("Reset");
        dialogueAvatar.SendMessage("Lock");
        dialogueAvatar.SetParent(playerDialogueRoot);
        dialogueAvatar.localPosition = Vector3.zero;
        // The dialogue copy becomes the dialogue system's actor1 body; the counter copy is kept
        // only through its parent.
        manager.dialogue.actor1Body = dialogueAvatar;
    }

    // Update is called once per frame
    void Update()
    {
        // Values between -0.1 and 0.1 leave selection unchanged.
        if (Input.GetAxis("Horizontal") < -0.1f)
        {
            selection = 0;
        }
        else if (Input.GetAxis("Horizontal") > 0.1f)
        {
            selection = 1;
        }

        // Any nonzero axis, even inside the dead zone, calls Select again. This reopens the
        // confirm panel even after Cancel.
        if(Input.GetAxis("Horizontal") != 0)
        {
            Select(selection);
        }

        // Alpha rises at 1 per second and falls at 2 per second. For example, a fade in from 0
        // takes about 1 s and a fade out from 1 about 0.5 s. Only the first two images of each
        // array are touched.
        if(mayaReveal)
        {
            for(int i = 0; i < 2; i++)
            {
                if (mayaImages[i].color.a < 1)
                    mayaImages[i].color += new Color(0, 0, 0, 1) * Time.deltaTime;
            }
        }
        else
        {
            for(int i = 0; i < 2; i++)
            {
                if (mayaImages[i].color.a > 0)
                    mayaImages[i].color -= new Color(0, 0, 0, 2) * Time.deltaTime;
            }
        }

        if(miaReveal)
        {
            for(int i = 0; i < 2; i++)
            {
                if (miaImages[i].color.a < 1)
                    miaImages[i].color += new Color(0, 0, 0, 1) * Time.deltaTime;
            }
        }
        else
        {
            for(int i = 0; i < 2; i++)
            {
                if (miaImages[i].color.a > 0)
                    miaImages[i].color -= new Color(0, 0, 0, 2) * Time.deltaTime;
            }
        }
    }

    public void ConfirmSelection()
    {
        // Saving first makes the next Start take the load branch and skip this screen.
        ES3.Save<int>("characterSelection", selection, "player.es3");
        SetAvatars();
        manager.menu.mainRoot.SetActive(true);
        manager.characterSelection = selection;
        manager.playerName = selection == 0 ? "Maya" : "Mia";
        root.SetActive(false);
        tutorialScript.enabled = true;

        opening.gameObject.SetActive(true);
        opening.Skippable(false);
        cine.SetActive(true);
    }

    /// <summary>
    /// Hides the prompt and lets both characters fade out. Input on the next frame can select
    /// again.
    /// </summary>
    public void Cancel()
    {
        confirmRoot.SetActive(false);
        mayaReveal = false;
        miaReveal = false;
    }

    /// <summary>
    /// Any id other than 0 is treated as Mia.
    /// </summary>
    public void Select(int _id)
    {
        confirmRoot.SetActive(true);
        selection = _id;

        // Maya
        if (_id == 0)
        {
            mayaReveal = true;
            miaReveal = false;
            characterText.text = ("Play as Maya?");
        }
        // Mia
        else
        {
            mayaReveal = false;
            miaReveal = true;
            characterText.text = ("Play as Mia?");
        }
    }
}

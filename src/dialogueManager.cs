/*
 * Runs a scripted conversation between two actors, chosen by game day. OpenDialogue picks an
 * unplayed Dialogue for the day, hides the other UI, spawns actor 2's body, and passes the chosen
 * dialogueScript's transform and "BeginDialogue" to the transition. That script then copies its
 * lines, callbacks and animType into this component and calls Setup. From there Update moves
 * through a chain of flags (isPlaying, inPosition, init, isSet, exit, end): it walks the actors
 * in, reveals each line through textAnim, and advances on mouse clicks. After the last line it
 * fires the callbacks, walks actor 2 out, marks the Dialogue played and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class dialogueManager : MonoBehaviour
{
    public globalManager manager;
    public GameObject upgradeRoot;
    public GameObject repairRoot;
    public Dialogue[] dialogueList;
    /// <summary>
    /// An index into dialogueList, or -1 when OpenDialogue found nothing for the day. The doorbell
    /// check in Update only runs when it is not -1.
    /// </summary>
    public int curDialogue = -1;
    [System.Serializable]
    public class DialogueLine
    {
        public Actor actor = Actor.Actor1;
        /// <summary>
        /// Indexed by actor id in UpdateAvatar (0 for actor 1, 1 for actor 2), so each line needs
        /// at least two entries.
        /// </summary>
        public actorHandler.Emotion[] emotions;
        public string text;
    }
    [System.Serializable]
    public class Callback
    {
        /// <summary>
        /// After the last line, Update calls SendMessage on target with function, in array order.
        /// </summary>
        public Transform target;
        public string function;
    }
    [System.Serializable]
    public class Dialogue
    {
        public dialogueScript script;
        /// <summary>
        /// Compared with the day passed to OpenDialogue. hasPlayed is set and saved once the exit
        /// walk finishes, so the entry is skipped afterwards.
        /// </summary>
        public int dayToPlay;  
        public bool hasPlayed;
    }
    public Callback[] callbacks;
    public DialogueLine[] dialogue;
    [System.Serializable]
    public enum Actor
    {
        Actor1, Actor2
    }

    public AnimType animType;
    [System.Serializable]
    public enum AnimType
    {
        /// <summary>
        /// Setup reads this to decide which roots start at their startPos. BothSet places both
        /// actors at their end positions.
        /// </summary>
        WalkIn1, WalkIn2, WalkInBoth, BothSet
    }

    public GameObject root;
    public SpriteRenderer lightSprite;

    public Transform actor1Root;
    public Transform actor1Body;
    public actorHandler actor1;
    public Image actor1UI;
    public Sprite actor1Sprite;
    public GameObject talkBox1;
    /// <summary>
    /// Walking only changes x, at 0.25 units per second. Actor 1 moves toward +x to endPos1 and
    /// actor 2 toward -x to endPos2.
    /// </summary>
    public Vector3 startPos1, endPos1;

    public Transform actor2Root;
    public Transform actor2Body;
    public actorHandler actor2;
    public Image actor2UI;
    public Sprite actor2Sprite;
    public GameObject talkBox2;
    public Vector3 startPos2, endPos2;

    public int curLine = 0;
    public textAnimator textAnim;

    public bool inPosition;
    public bool isPlaying;
    public bool isSet;
    /// <summary>
    /// Set by BeginDialogue; while true, the walk-in block in Update no longer runs.
    /// </summary>
    public bool init;
    bool exit;
    bool end;

    public GameObject continueArrow;

    // Start is called before the first frame update
    void Start()
    {
    }
    public AudioSource doorbell;
    /// <summary>
    /// Set by OpenDialogue and cleared after one play, so the bell rings once per dialogue.
    /// </summary>
    bool playDoorbell;
    // Update is called once per frame
    public void Update()
    {
        if (curDialogue != -1)
        {
            // The bell waits until the fade screen is nearly opaque (alpha 0.95).
            if (manager.fadeScreen.color.a >= 0.95f && playDoorbell)
            {
                doorbell.Play();
                playDoorbell = false;
            }
        }
        if (!textAnim.play)
        {
            if (isPlaying)
            {
                if (!init)
                {
                    if (inPosition)
                    {
                        BeginDialogue();
                    }
                    else
                    {
                        // Lerping by Time.deltaTime moves the light a small fraction toward the
                        // fade colour each frame.
                        lightSprite.color = Color.Lerp(lightSprite.color, manager.transitionScript.fadeImage.color, Time.deltaTime);
                        if (actor1Root.position.x < endPos1.x)
                        {
                            actor1Root.position += new Vector3(1f, 0f, 0f) * Time.deltaTime * 0.25f;
                        }
                        else
                        {
                            // Snapping to the exact end position lets the equality tests below
                            // succeed.
                            actor1Root.position = endPos1;
                        }
                        if (actor2Root.position.x > endPos2.x)
                        {
                            actor2Root.position -= new Vector3(1f, 0f, 0f) * Time.deltaTime * 0.25f;
                        }
                        else
                        {
                            actor2Root.position = endPos2;
                        }
                        // Both actors must have arrived before the bodies get EndPos. The w
                        // component is 0 for actor 1's message and 1 for actor 2's.
                        if (actor1Root.position.x == endPos1.x)
                        {
                            if (actor2Root.position.x == endPos2.x)
                            {
                                lightSprite.gameObject.SetActive(false);
                                inPosition = true;
                                actor1Root.position = endPos1;
                                Vector4 pos1 = new Vector4(endPos1.x, endPos1.y, endPos1.z, 0f);
                                actor1Body.SendMessage("EndPos", pos1);
                                actor2Root.position = endPos2;
                                Vector4 pos2 = new Vector4(endPos2.x, endPos2.y, endPos2.z, 1f);
                                actor2Body.SendMessage("EndPos", pos2);
                            }
                        }
                    }

                }
            }
        }
        if (isPlaying)
        {
            if (inPosition)
            {
                // A line is fully shown when the animator's character counter, cast to int, equals
                // the text length. That happens once per line because isSet is cleared here.
                if ((int)textAnim.curChar == textAnim.text.Length)
                {
                    if (isSet)
                    {
                        isSet = false;
                        continueArrow.SetActive(true);
                        if (curLine > dialogue.Length)
                        {
                            curLine = 0;
                        }
                    }
                }
                // Clicks only count once the line is fully revealed, because BeginDialogue sets
                // isSet again for each line.
                if (!isSet)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (curLine < dialogue.Length - 1)
                        {
                            if (!dialogueList[curDialogue].hasPlayed)
                            {
                                curLine += 1;
                                BeginDialogue();
                            }
                        }
                        else
                        {
                            // Callbacks run before the bodies get BeginStep and the dialogue UI is
                            // hidden. Setting exit then hands control to the exit block.
                            for (int i = 0; i < callbacks.Length; i++)
                            {
                                callbacks[i].target.SendMessage(callbacks[i].function);
                            }
                            actor1Body.SendMessage("BeginStep");
                            actor2Body.SendMessage("BeginStep");
                            root.SetActive(false);
                            exit = true;
                        }
                    }
                }
            }
        }
        // Runs every frame until actor 2 reaches x 0.9. It re-enables the light and the upgrade
        // UI.
        if (exit)
        {
            lightSprite.gameObject.SetActive(true);
            upgradeRoot.SetActive(true);
            // The light fades in only up to 0.95 times the inverse of the day-night alpha. For
            // example, a curColor alpha of 0.4 gives a limit of 0.57.
            if (lightSprite.color.a < Mathf.Clamp01(((1f - manager.dayNightScript.curColor.a) * 0.95f)))
            {
                lightSprite.color = Color.Lerp(lightSprite.color, manager.transitionScript.fadeImage.color, Time.deltaTime);
            }
            if (!end)
            {
                // end keeps the "OpenPlay" transition from firing more than once. Resetting the
                // flags here stops the dialogue logic while actor 2 keeps walking.
                if (actor2Root.position.x > 0.8f)
                {
                    manager.transitionScript.PlayTransition(manager.transform, "OpenPlay");
                    isPlaying = false;
                    inPosition = false;
                    init = false;
                    end = true;
                }
            }
            // At 0.25 units per second, actor 2 walks past 0.8 (starting the transition) and then
            // to 0.9.
            if (actor2Root.position.x < 0.9f)
            {
                actor2Root.position +=  new Vector3(1f, 0f, 0f) * Time.deltaTime * 0.25f;
            }
            else
            {
                exit = false;
                end = false;
                curLine = 0;
                // hasPlayed is set before SaveDialogue so the saved state includes this dialogue.
                dialogueList[curDialogue].hasPlayed = true;
                manager.save.SaveDialogue();
                actor1Root.gameObject.SetActive(false);
                actor2Root.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Called by dialogueScript after it copies in its data. It places the actors for animType,
    /// shows avatars for the line at curLine and sets isPlaying so Update takes over.
    /// </summary>
    public void Setup()
    {
        if (animType == AnimType.WalkIn1)
        {
            actor1Root.position = endPos1;
            actor2Root.position = startPos2;
        }
        else if (animType == AnimType.WalkIn2)
        {
            actor1Root.position = startPos1;
            actor2Root.position = endPos2;
        }
        else if (animType == AnimType.WalkInBoth)
        {
            actor1Root.position = startPos1;
            actor2Root.position = startPos2;
        }
        else
        {
            actor1Root.position = endPos1;
            actor2Root.position = endPos2;
        }
        for(int i = 0; i < 6; i++)
        {
            // Each call picks a random sprite, so only the last pass of this loop decides what is
            // shown.
            UpdateAvatar(0, actor1UI);
            UpdateAvatar(1, actor2UI);
        }
        actor1Root.gameObject.SetActive(true);
        actor2Root.gameObject.SetActive(true);
        isPlaying = true;
    }
    /// <summary>
    /// Sets _ui to a random sprite for the emotion actor _id has on the current line. Id 0 means
    /// actor1 and any other id means actor2. Random.Range with int bounds excludes the maximum, so
    /// the index stays inside the array. An emotion not listed here leaves the sprite as it was.
    /// </summary>
    void UpdateAvatar(int _id, Image _ui)
    {
        actorHandler handler = null;
        if (_id == 0)
        {
            handler = actor1;
        }
        else
        {
            handler = actor2;
        }

        if (dialogue[curLine].emotions[_id] == actorHandler.Emotion.Neutral)
        {
            _ui.sprite = handler.emotions.defaultSprites[Random.Range(0, handler.emotions.defaultSprites.Length)];
        }
        else if (dialogue[curLine].emotions[_id] == actorHandler.Emotion.Happy)
        {
            _ui.sprite = handler.emotions.happySprites[Random.Range(0, handler.emotions.happySprites.Length)];
        }
        else if (dialogue[curLine].emotions[_id] == actorHandler.Emotion.Sad)
        {
            _ui.sprite = handler.emotions.sadSprites[Random.Range(0, handler.emotions.sadSprites.Length)];
        }
        else if (dialogue[curLine].emotions[_id] == actorHandler.Emotion.Angry)
        {
            _ui.sprite = handler.emotions.angrySprites[Random.Range(0, handler.emotions.angrySprites.Length)];
        }
        else if (dialogue[curLine].emotions[_id] == actorHandler.Emotion.Scared)
        {
            _ui.sprite = handler.emotions.scaredSprites[Random.Range(0, handler.emotions.scaredSprites.Length)];
        }
        else if (dialogue[curLine].emotions[_id] == actorHandler.Emotion.Surprised)
        {
            _ui.sprite = handler.emotions.surprisedSprites[Random.Range(0, handler.emotions.surprisedSprites.Length)];
        }
    }
    /// <summary>
    /// Restarts textAnim on the current line, shows the speaker's talk box and gives it that
    /// actor's voice clips. init stops the walk-in and isSet blocks clicks until the reveal
    /// completes. Init is called only after text and voice clips are set.
    /// </summary>
    void BeginDialogue()
    {
        continueArrow.SetActive(false);
        root.SetActive(true);
        init = true;
        textAnim.curChar = 0;
        textAnim.text = dialogue[curLine].text;
        textAnim.play = true;
        textAnim.curText = string.Empty;
        if (dialogue[curLine].actor == Actor.Actor1)
        {
            talkBox1.SetActive(true);
            talkBox2.SetActive(false);
            textAnim.voiceClips = actor1.voiceClips;
        }
        else
        {
            talkBox1.SetActive(false);
            talkBox2.SetActive(true);
            textAnim.voiceClips = actor2.voiceClips;
        }
        isSet = true;
        textAnim.Init();
        UpdateAvatar(0, actor1UI);
        UpdateAvatar(1, actor2UI);
    }
    public void OpenDialogue(int _day)
    {
        // Find next dialogue
        int dialogueToPlay = -1;
        // The loop keeps the last match, so if two unplayed entries share a day, the later one in
        // the list plays first.
        for(int i = 0; i < dialogueList.Length; i++)
        {
            if (dialogueList[i].dayToPlay == _day && !dialogueList[i].hasPlayed)
            {
                dialogueToPlay = i;
            }
        }

        curDialogue = dialogueToPlay;
        // With no match, only curDialogue changes; the UI and actors stay as they were.
        if (dialogueToPlay == -1)
        {
            return;
        }

        upgradeRoot.SetActive(false);
        repairRoot.SetActive(false);
        manager.menu.moneyDisplay.SetActive(false);

        // Setup Dialogue
        playDoorbell = true;
        actor1 = dialogueList[dialogueToPlay].script.actor1;
        actor2 = dialogueList[dialogueToPlay].script.actor2;
        actor1Root.position = startPos1;
        actor2Root.position = startPos2;
        // Any body from an earlier dialogue is destroyed before the new actor's body is spawned
        // under actor2Root.
        if (actor2Body)
        {
            Destroy(actor2Body.gameObject);
        }
        actor2Body = Instantiate(actor2.avatarBody, actor2Root.transform.position, Quaternion.identity);
        actor2Body.SetParent(actor2Root);
        manager.menu.prepMenu.transform.GetComponent<uiAnimator>().Close();
        manager.transitionScript.PlayTransition(dialogueList[dialogueToPlay].script.transform, "BeginDialogue");
    }
}

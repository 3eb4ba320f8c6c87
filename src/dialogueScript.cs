/*
 * Holds one conversation (actors, lines, callbacks, animation type) and hands it to
 * dialogueManager. On Start, ParseDialogue splits every line's text into pages that share the
 * line's speaker and emotions. When beginDialogue is set and no dialogue is playing, Update calls
 * BeginDialogue, which pushes the data into the manager and calls Setup. isPlaying then stays true
 * until the manager's text animator stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class dialogueScript : MonoBehaviour
{
    public dialogueManager manager;
    public actorHandler actor1;
    public actorHandler actor2;
    public dialogueManager.Callback[] callbacks;
    public dialogueManager.AnimType animType;
    public dialogueManager.DialogueLine[] dialogue;
    public bool beginDialogue;
    List<dialogueManager.DialogueLine> parsedDialogue;
    // Start is called before the first frame update
    void Start()
    {
        ParseDialogue();
    }
    public void ParseDialogue()
    {
        parsedDialogue = new List<dialogueManager.DialogueLine>();
        for (int i = 0; i < dialogue.Length; i++)
        {
            dialogueManager.DialogueLine newLine = new dialogueManager.DialogueLine();
            newLine.text = dialogue[i].text;
            newLine.actor = dialogue[i].actor;
            newLine.emotions = dialogue[i].emotions;

            string[] words = dialogue[i].text.Split(' ');
            List<string> strs = new List<string>();
            List<string> bufferStrs = new List<string>();

            // Page size defaults to 10 words. The loop below counts one step per word only when
            // the line has more than 5 words, so every line of 6 or more words passes 3 and
            // switches to 7-word pages.
            int wordCount = 10;

            // Page Spacing
            int countDown = 0;
            for (int j = 0; j < words.Length; j++)
            {
                if (words.Length > 5)
                {
                    countDown++;
                }
                if (countDown > 3)
                {
                    wordCount = 7;
                }
            }
            // Integer division sets the page count. For example, 16 words at 7 per page gives 2,
            // so pages 0 to 2 hold 7, 7 and 2 words. With 14 words, page 2 comes out empty and the
            // check below drops it.
            for (int j = 0; j <= Mathf.CeilToInt(words.Length / wordCount); j++)
            {
                bufferStrs.Clear();
                for (int k = 0; k < wordCount; k++)
                {
                    if (words.Length > k + j * wordCount)
                    {
                        bufferStrs.Add(words[k + j * wordCount]);
                    }
                }
                string addString = string.Join(" ", bufferStrs.ToArray());
                if (addString != string.Empty && addString != " ")
                    strs.Add(addString);
            }
            for (int j = 0; j < strs.Count; j++)
            {
                dialogueManager.DialogueLine add = new dialogueManager.DialogueLine();
                add.actor = newLine.actor;
                add.text = strs[j];
                add.emotions = newLine.emotions;
                parsedDialogue.Add(add);
            }
        }
        // The paged lines replace the authored ones, and these are what BeginDialogue hands to the
        // manager.
        dialogue = parsedDialogue.ToArray();
    }
    public bool isPlaying;
    // Update is called once per frame
    void Update()
    {
        if (isPlaying)
        {
            if (!manager.textAnim.play)
            {
                isPlaying = false;
            }
        }
        if (!isPlaying)
        {
            if (beginDialogue)
            {
                BeginDialogue();
            }
        }
    }
    public void BeginDialogue()
    {
        // The menus are closed before the data is copied. Setup is called last because it reads
        // the lines just assigned.
        manager.manager.menu.CloseAll();
        manager.actor1 = actor1;
        manager.actor2 = actor2;
        manager.dialogue = dialogue;
        manager.callbacks = callbacks;
        manager.animType = animType;
        manager.Setup();
        isPlaying = true;
        beginDialogue = false;
    }
}

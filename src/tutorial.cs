/*
 * Runs on-screen tutorials. At Start each authored page is split into chunks of at most ten words,
 * and the chunked tutorials replace the authored array. OpenTutorial shows the first chunk of a
 * tutorial not yet played. Each left click in Update advances one chunk, and passing the last
 * chunk marks the tutorial played and calls Close, which saves and hides the UI. OnGUI moves the
 * panel away from the crosshair, picks the panel corner facing the target and draws a line from
 * that corner with an IMGUI texture. curTutorial and curPage are the shared state that every
 * method indexes by.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class tutorial : MonoBehaviour
{
    /// <summary>
    /// Supplies the menu sound played on each page turn and the save step called from Close.
    /// </summary>
    public globalManager manager;
    public Transform targetCrosshair;
    public bool tutorialOpen;

    public GameObject tutorialRoot;

    /// <summary>
    /// Taken from the first tutorial's panel after parsing. OnGUI moves the panel back here when
    /// the current page has no target.
    /// </summary>
    Vector3 panelOrigin;

    public TutorialPage[] tutorials;
    /// <summary>
    /// Rebuilt by ParsedTutorial and then copied into tutorials, so afterwards both hold the same
    /// TutorialPage objects.
    /// </summary>
    public List<TutorialPage> parsedTutorials = new List<TutorialPage>();
    public int curPage;
    int lineCount;
    public int curTutorial;
    public GameObject backer;
    /// <summary>
    /// DrawLine recolors the pixel at (0,0) and stretches this texture into the line, so it has to
    /// be a texture whose pixels can be written.
    /// </summary>
    public Texture2D point;
    public Camera mainCam;

    // Start is called before the first frame update
    void Start()
    {
        // Parsing has to run first because it replaces the tutorials array. rootPanel references
        // are carried over, so tutorials[0] still points at the same panel.
        ParsedTutorial();
        panelOrigin = tutorials[0].rootPanel.panel.transform.position;
    }

    /// <summary>
    /// Rebuilds every tutorial with each page's text cut into ten-word chunks. Each chunk becomes
    /// its own Tutorial and keeps the original page's target. name and hasPlayed are not copied, so
    /// every tutorial starts unplayed.
    /// </summary>
    public void ParsedTutorial()
    {
        parsedTutorials.Clear();
        for (int j = 0; j < tutorials.Length; j++)
        {
            var data = new TutorialPage();
            data.rootPanel = tutorials[j].rootPanel;

            var parseTuts = new List<Tutorial>();
            int wordsPerPage = 10;

            for (int i = 0; i < tutorials[j].pages.Length; i++)
            {
                // Splitting on single spaces turns runs of spaces into empty words, and those
                // still count toward the ten.
                var words = tutorials[j].pages[i].information.Split(' ');
                var collection = new List<string>();
                var temp = new List<string>();
                // For example, 23 words give CeilToInt(2.3) = 3 chunks of 10, 10 and 3 words.
                int pageCount = Mathf.CeilToInt(words.Length / (float)wordsPerPage);
                for (int l = 0; l < pageCount; l++)
                {
                    temp.Clear();
                    for (int k = 0; k < wordsPerPage; k++)
                    {
                        // Guards the final, partial chunk against reading past the end of the word
                        // array.
                        if (words.Length > k + (l * wordsPerPage))
                        {
                            temp.Add((words[k + (l * wordsPerPage)]));
                        }
                    }
                    var str = string.Join(" ", temp.ToArray());
                    // Every chunk except the last ends in "...", which shows the text continues on
                    // the next click.
                    if (l < pageCount - 1)
                    {
                        str += "...";
                    }

                    // Empty information splits into one empty word, which makes one empty chunk
                    // that is skipped here, so that page adds no chunks.
                    if (str != string.Empty)
                    {
                        collection.Add(str);
                    }
                }

                for (int m = 0; m < collection.Count; m++)
                {
                    Tutorial t = new Tutorial();
                    t.target = tutorials[j].pages[i].target;
                    t.information = collection[m];
                    parseTuts.Add(t);
                }
            }

            data.pages = parseTuts.ToArray();
            parsedTutorials.Add(data);

        }
        tutorials = parsedTutorials.ToArray();
    }

    // Update is called once per frame
    void Update()
    {
        // The backer follows the tutorial root's active state every frame, including while the
        // root is closed.
        backer.SetActive(tutorialRoot.activeSelf);
        if (!tutorialRoot.gameObject.activeSelf)
            return;

        // A one-shot request: tutorial 0 opens on the next frame the root is active, and then the
        // flag clears. OpenTutorial does nothing if tutorial 0 has already played.
        if (tutorialOpen)
        {
            OpenTutorial(0);
            tutorialOpen = false;
        }
        
        if (Input.GetMouseButtonDown(0))
        {
            // curPage rises before the bounds check, so a click on the last chunk closes the
            // tutorial instead of showing a page.
            curPage++;
            var curTutorialPage = tutorials[curTutorial];
            if (curPage > curTutorialPage.pages.Length-1)
            {
                curTutorialPage.hasPlayed = true;
                Close();
                return;
            }

            manager.menu.sfx.Next();
            curTutorialPage.rootPanel.text.text = curTutorialPage.pages[curPage].information;

            if (curTutorialPage.pages[curPage].target != null)
            {
                var targetPos = curTutorialPage.pages[curPage].target.transform.position;
                // A target under a different Canvas is projected to screen coordinates with
                // mainCam. A target on this component's canvas uses its position as it is.
                if (curTutorialPage.pages[curPage].target.transform.GetComponentInParent<Canvas>() != GetComponentInParent<Canvas>())
                {
                    targetPos = mainCam.WorldToScreenPoint(curTutorialPage.pages[curPage].target.transform.position);
                }
                targetCrosshair.transform.position = targetPos;
            }
            else
            {
                targetCrosshair.gameObject.SetActive(false);
            }
        }
    }

    public void OpenTutorial(int _tutorial)
    {
        // A played tutorial is skipped silently, and curTutorial keeps its old value.
        if (tutorials[_tutorial].hasPlayed)
            return;

        var curTutorialPage = tutorials[_tutorial];
        curTutorial = _tutorial;
        // The tutorial must have at least one parsed chunk. curPage is not reset here; it is 0
        // only because Close resets it, so the first click goes to chunk 1.
        curTutorialPage.rootPanel.text.text = curTutorialPage.pages[0].information;

        if (curTutorialPage.pages[0].target != null)
        {
            var targetPos = curTutorialPage.pages[0].target.transform.position;
            if (curTutorialPage.pages[0].target.transform.GetComponentInParent<Canvas>() != GetComponentInParent<Canvas>())
            {
                targetPos = mainCam.WorldToScreenPoint(curTutorialPage.pages[0].target.transform.position);
            }
            targetCrosshair.transform.position = targetPos;
        }
        else
        {
            targetCrosshair.gameObject.SetActive(false);
        }
        tutorialRoot.SetActive(true);
        curTutorialPage.rootPanel.panel.gameObject.SetActive(true);
        // The crosshair is turned on here even after being hidden above; OnGUI hides it again for
        // pages with no target.
        targetCrosshair.gameObject.SetActive(true);
    }

    public void Close()
    {
        // Saving runs first. When Close is reached by finishing a tutorial, Update has already set
        // hasPlayed.
        manager.save.SaveTutorials();
        tutorialRoot.SetActive(false);
        tutorials[curTutorial].rootPanel.panel.gameObject.SetActive(false);
        targetCrosshair.gameObject.SetActive(false);
        // Clearing the text and resetting curPage makes the next OpenTutorial start from chunk 0.
        tutorials[curTutorial].rootPanel.text.text = "";
        curPage = 0;
    }

    public void ClearTutorial()
    {
        // Deletes the saved keys "tutorial0" up to the last tutorial index and marks each tutorial
        // unplayed, so a later save does not write them back.
        for (int i = 0; i < tutorials.Length; i++)
        {
            if (ES3.KeyExists("tutorial" + i))
                ES3.DeleteKey("tutorial" + i);
            tutorials[i].hasPlayed = false;
        }
    }

    public void OnGUI()
    {
        if (!tutorialRoot.gameObject.activeSelf)
            return;

        var rect = tutorials[curTutorial].rootPanel.panel;
        var curTutorialPage = tutorials[curTutorial];
        if (curTutorialPage.pages[curPage].target != null)
        {
            var targetPos = curTutorialPage.pages[curPage].target.transform.position;
            if (curTutorialPage.pages[curPage].target.transform.GetComponentInParent<Canvas>() != GetComponentInParent<Canvas>())
            {
                Debug.Log("TUT");
                targetPos = mainCam.WorldToScreenPoint(curTutorialPage.pages[curPage].target.transform.position);
            }
            targetCrosshair.transform.position = targetPos;

        }

        if (tutorials[curTutorial].pages[curPage].target != null)
        {
            float screenWidth = Screen.width/2f;
            float screenHeight = Screen.height/2f;
            // On each axis the clamped difference is roughly the sign of which side of the screen
            // center the crosshair is on. The panel is pushed the opposite way by twice its width
            // on x, or by its height on y, and the push fades as the target moves away from
            // center. Example on a 1920-wide screen: center 960, crosshair x 460, panel width 200
            // gives a goal of 1360 with t = 0.5, so x is 1160.
            rect.position = new Vector2(Mathf.Lerp(screenWidth, screenWidth + (rect.rect.width * 2f) * Mathf.Clamp(screenWidth-targetCrosshair.position.x, -1, 1), 1f-Mathf.Clamp01( Mathf.Abs(screenWidth - targetCrosshair.position.x)*0.001f)),
                Mathf.Lerp(screenHeight, screenHeight + (rect.rect.height * 1f) * Mathf.Clamp(screenHeight-targetCrosshair.position.y, -1, 1), 1f - Mathf.Clamp01(Mathf.Abs(screenHeight - targetCrosshair.position.y)*0.001f)));
            // Keeps the panel at least one panel width or height from every screen edge.
            rect.transform.position = new Vector2(Mathf.Clamp(rect.position.x, rect.rect.width, Screen.width - rect.rect.width), Mathf.Clamp(rect.position.y, rect.rect.height, Screen.height - rect.rect.height));
        }
        else
        {
            rect.transform.position = panelOrigin;
        }
        var corner = tutorials[curTutorial].rootPanel.tRightPivot;

        // Publishes the crosshair position, passed through Camera.main's WorldToScreenPoint, as
        // the global shader vector TutTarget.
        Shader.SetGlobalVector("TutTarget", Camera.main.WorldToScreenPoint(targetCrosshair.position));
        // Picks the pivot corner on the target's side of the panel. In screen coordinates y grows
        // upward, so a larger y means a top corner.
        if (targetCrosshair.position.x > rect.position.x)
        {
            if (targetCrosshair.position.y > rect.position.y)
                corner = tutorials[curTutorial].rootPanel.tRightPivot;
            else
                corner = tutorials[curTutorial].rootPanel.bRightPivot;
        }
        else
        {
            if (targetCrosshair.position.y > rect.position.y)
                corner = tutorials[curTutorial].rootPanel.tLeftPivot;
            else
                corner = tutorials[curTutorial].rootPanel.bLeftPivot;
        }

        if (tutorials[curTutorial].pages[curPage].target != null)
        {
            targetCrosshair.gameObject.SetActive(true);
            var start = corner.position;
            // GUI coordinates count y down from the top, while the positions here count up from
            // the bottom, so both ends are flipped before drawing.
            start.y = Screen.height - start.y;
            var end = targetCrosshair.position;
            end.y = Screen.height - end.y;
            DrawLine(start, end, 12);
        }
        else
        {
            targetCrosshair.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Atan of dy/dx only covers -90 to 90 degrees, so 180 is added when the line points left. For
    /// example, d = (-10, 0) gives 0 + 180 = 180. A strip as long as the line is drawn while the
    /// GUI matrix is rotated around start, and then the rotation is undone so later GUI calls are
    /// not affected.
    /// </summary>
    void DrawLine(Vector2 start, Vector2 end, int width)
    {
        Vector2 d = end - start;

        float a = Mathf.Rad2Deg * Mathf.Atan(d.y/d.x);
        if (d.x < 0)
        {
            a += 180;
        }
        // The integer division happens before Ceil, so odd widths round down: 13 gives 6.
        int halfWidth = (int) Mathf.Ceil(width / 2);
//Texture of the line
        point.SetPixel(0,0, new Color(0.96f, 0.62f, 0.34f));
        point.Apply();
//Rotate the GUI
        GUIUtility.RotateAroundPivot(a, start);
//Draw the line
        GUI.DrawTexture(new Rect(start.x, start.y - halfWidth, d.magnitude, width), point );
//Unrotate the GUI
        GUIUtility.RotateAroundPivot(-a, start);
    }

    /// <summary>
    /// One displayed chunk: an optional target object and the text shown for it.
    /// </summary>
    [System.Serializable]
    public class Tutorial
    {
        public GameObject target;
        public string information;
    }

    /// <summary>
    /// A tutorial's panel, its text field and the four corner pivots that OnGUI chooses between as
    /// line start points.
    /// </summary>
    [System.Serializable]
    public class TutorialPanel
    {
        public RectTransform panel;
        public TextMeshProUGUI text;
        public Transform tLeftPivot;
        public Transform tRightPivot;
        public Transform bLeftPivot;
        public Transform bRightPivot;
    }

    /// <summary>
    /// A whole tutorial. After parsing, pages holds the ten-word chunks. hasPlayed is set when the
    /// tutorial is finished and cleared by ClearTutorial.
    /// </summary>
    [System.Serializable]
    public class TutorialPage
    {
        public string name;
        public TutorialPanel rootPanel;
        public Tutorial[] pages;
        public bool hasPlayed;
    }
}

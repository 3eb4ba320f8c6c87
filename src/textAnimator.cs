/*
 * Reveals a line of dialogue into a TextMeshPro label one character at a time, playing a random
 * voice clip as characters appear. Init first resolves |...| command markers, which may swap in
 * values or change game state through the manager, and a *...* action. It then splits the result
 * into one-character strings, which Update appends as curChar advances. A mouse click jumps to the
 * end of the line, but only once the click held when Init ran has been released.
 */
using UnityEngine;
using TMPro;

public class textAnimator : MonoBehaviour
{
    public globalManager manager;

    public bool inclusive;
    public TextMeshProUGUI textUI;
    public string text;
    public string[] textList;
    public float curChar;
    public int prevChar;
    public string curText;
    public float animSpeed;
    public bool loop;
    public bool play;
    /// <summary>
    /// Set by Init and cleared on a mouse release, so the click that started a line cannot also
    /// skip it.
    /// </summary>
    bool pressed;
    public AudioSource aud;
    public AudioClip[] voiceClips;

    // Start is called before the first frame update
    public void Start()
    {
        aud = GetComponent<AudioSource>();
        // Without inclusive, typing starts only once something else fills text, calls Init and
        // sets play.
        if(inclusive)
        {
            Init();
            play = true;
        }
    }

    public void Init()
    {
        if(text.Contains("|"))
        {
            ParseCommands();
        }

        if (text.Contains("*"))
        {
            ParseAction();
        }

        textList = new string[text.Length];

        for (int i = 0; i < text.Length; i++)
        {
            
            
            if(i == 0)
            {
                 curText += text[i];
              
            }
            
            textList[i] = text[i].ToString();
        }

        pressed = true;
    }

    public void ParseCommands()
    {
        bool check = false;
        string s = string.Empty;
        // Command removes each segment from text, so the walk runs over a copy of the line.
        string line = text;

        // Each segment collects from its opening pipe through its closing one: for "Hi |NAME|!"
        // the walk hands Command the string "|NAME|" when it reaches the second pipe.
        for(int i = 0; i < line.Length; i++)
        {
            if(check)
            {
                if(s.Length == 0)
                {
                    s += '|';
                }
                s += line[i];

            }
            if(line[i] == '|')
            {
                check = !check;
            }
            if(!check && s.Length > 1)
            {
                Command(s);
                s = string.Empty;
            }
        }
    }

    public void Command(string _command)
    {
        if(_command.Contains("NAME"))
        {
            text = text.Replace("|NAME|", manager.playerName);
            return;
        }

        if (_command.Contains("GROSSPROFIT"))
        {
            text = text.Replace("|GROSSPROFIT|", "$" + manager.grossProfit.ToString());
        }
        // Removes the whole marker from the shown text; a GROSSPROFIT marker has already been
        // replaced, so nothing of it is left to remove.
        text = text.Replace(_command, string.Empty);
        _command = _command.Replace("|", string.Empty);
        if (_command.Contains("INSTALL"))
        {
            _command = _command.Replace("INSTALL", string.Empty);
            if (_command.Contains("CANOPY"))
            {
                manager.MessageToPlayer("A canopy has been installed!");
                manager.menu.SelectGear(0);
                manager.menu.InstallGear(true);
                _command = _command.Replace("CANOPY", string.Empty);
            }
        }
        if (_command.Contains("BOOST"))
        {
            _command = _command.Replace("BOOST", string.Empty);
            if (_command.Contains("MONEY"))
            {
                _command = _command.Replace("MONEY", string.Empty);

                // For "|BOOSTMONEY50|" the stripping leaves "50", so money rises by 50 and
                // prevMoney moves with it; int.Parse throws FormatException if what remains is not
                // a plain integer.
                float i = int.Parse(_command);
                manager.money += i;
                manager.prevMoney = manager.money;
                manager.prevDailyProfit += i;

                manager.MessageToPlayer("You got $" + i + "!");
            }

            if (_command.Contains("POPULARITY"))
            {
                _command = _command.Replace("POPULARITY", string.Empty);

                float i = int.Parse(_command);
                // Each popularity point adds a tenth to popularityBuffer, so a boost of 5 adds
                // 0.5.
                manager.popularityBuffer += i * 0.1f;

                manager.MessageToPlayer("Popularity +" + i + "!");
            }

            if (_command.Contains("MILK"))
            {
                _command = _command.Replace("MILK", string.Empty);

                float i = int.Parse(_command);
                manager.milk += i;

                manager.MessageToPlayer("Recieved " + i + " Milks!");
            }

            if (_command.Contains("SPICE"))
            {
                _command = _command.Replace("SPICE", string.Empty);

                float i = int.Parse(_command);
                manager.spice += i;

                manager.MessageToPlayer("Recieved " + i + " Spices!");
            }

            if (_command.Contains("COFFEE"))
            {
                _command = _command.Replace("COFFEE", string.Empty);

                float i = int.Parse(_command);
                manager.coffee += i;

                manager.MessageToPlayer("Recieved " + i + " Coffees!");
            }
        }
    }

    public void ParseAction()
    {
        bool check = false;
        string s = string.Empty;

        for (int i = 0; i < text.Length; i++)
        {
            if (check)
            {
                if (s.Length == 0)
                {
                    s += '*';
                }
                s += text[i];

            }
            if (text[i] == '*')
            {
                check = !check;
            }
            if (!check && s.Length > 1)
            {
                Action(s);
                s = string.Empty;
            }
        }
    }

    public void Action(string _command)
    {
        aud.Stop();
        aud.clip = voiceClips[Random.Range(0, voiceClips.Length)];
        aud.Play();

        string[] s = text.Split('*');
        // For "She waves *wave* hello" the split gives "She waves ", "wave" and " hello", so the
        // action is coloured orange inside its line, with the color then set back to white.
        text = s[0] + "<#FF8200>" + s[1] + "<#FFFFFF>" + s[2];
        // With curChar already at the full length, the first Update appends the rest of the line
        // in one step, colour tags included.
        curChar = text.Length;
    }



    void Update()
    {
        
        if(play)
        {
           
            if (Input.GetMouseButtonUp(0))
            {
                pressed = false;
            }
            // Advances 20 characters per second at animSpeed 1, about a third of a character per
            // frame at 60 frames per second.
            curChar += Time.deltaTime * 20 * animSpeed;
            if (curChar > textList.Length)
            {
                if(loop)
                {
                    curChar = 0;
                    curText = string.Empty;
                    textUI.text = text;
                }
                else
                {
                    // Clamping to the end and showing the full text stops play; with loop set, the
                    // reveal instead starts over from an empty string.
                    curChar = textList.Length;
                    curText = text;
                    play = false;
                }
            }

           

            // The whole-number gap between the shown length and curChar: 4 characters shown with
            // curChar at 6.7 appends 2 more, each restarting the voice clip.
            int check = (int)Mathf.Abs(curText.Length - curChar);
            int curLength = curText.Length;

            

            for (int i = 0; i < check; i++)
            {
                curText += textList[curLength + i];
                aud.Stop();
                aud.clip = voiceClips[Random.Range(0, voiceClips.Length)];
                aud.Play();
            }

            prevChar = Mathf.RoundToInt(curChar);

            if(curText != string.Empty)
            {
                textUI.text = curText;
            }

            
            


            //skip
            if (Input.GetMouseButtonDown(0) && !pressed && curChar > 0 && curChar != textList.Length)
            {

                // Without loop, the next frame pushes curChar past the end, shows the full text
                // and stops play.
                curChar = textList.Length;
            }


        }

        
    }
}

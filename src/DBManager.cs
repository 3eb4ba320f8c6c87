using System.Collections;
using UnityEngine;

/// <summary>
/// Accounts, high scores and the profile sync with the game's web server.
/// </summary>
public class DBManager : MonoBehaviour
{
    public globalManager manager;
    public uploadHS downloader;
    public highscore hsTable;
    public login loginScript;
    public string url = "http://www.games.example/";

    IEnumerator GetHS()
    {
        yield return null;
    }

    IEnumerator PostHS()
    {
        yield return null;
    }

    public void Create()
    {
    }

    public void Login()
    {
    }
}

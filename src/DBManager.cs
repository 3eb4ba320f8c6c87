using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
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

    static HttpClient client = new HttpClient();

    /// <summary>
    /// A game that starts logged in syncs and uploads as the account saved in logged.es3.
    /// </summary>
    void Awake()
    {
        if (ES3.FileExists("logged.es3") && ES3.KeyExists("username", "logged.es3"))
            manager.userName = ES3.Load<string>("username", "logged.es3");
    }

    /// <summary>
    /// Fills the table best first, one row per entry; the rank is the row's id.
    /// </summary>
    IEnumerator GetHS()
    {
        Task<string> task = client.GetStringAsync(url + "scores.php");
        while (!task.IsCompleted) yield return null;
        if (!task.IsCompletedSuccessfully) yield break;

        hsTable.highscoreList = new List<Highscore>();
        foreach (string line in task.Result.Split('\n'))
        {
            string[] entry = line.Split('\t');
            if (entry.Length < 2) continue;
            Highscore hs = new Highscore();
            hs.userName = entry[0];
            hs.profit = Mathf.RoundToInt(float.Parse(entry[1], CultureInfo.InvariantCulture));
            hsTable.highscoreList.Add(hs);
        }
        hsTable.highscoreList.Sort((a, b) => b.profit.CompareTo(a.profit));

        // Rows of an earlier fetch are replaced
        if (hsTable.tabs == null) hsTable.tabs = new List<Transform>();
        foreach (Transform tab in hsTable.tabs) Destroy(tab.gameObject);
        hsTable.tabs.Clear();
        for (int i = 0; i < hsTable.highscoreList.Count; i++)
        {
            Highscore hs = hsTable.highscoreList[i];
            hs.id = i;
            hsTable.highscoreList[i] = hs;
            GameObject row = Instantiate(hsTable.scoreTab, hsTable.contentRoot.position, Quaternion.identity);
            row.transform.SetParent(hsTable.contentRoot);
            row.SetActive(true);
            scoreSlot slot = row.GetComponent<scoreSlot>();
            slot.id = i;
            slot.username = hs.userName;
            slot.scoreText.text = hs.profit.ToString();
            hsTable.tabs.Add(row.transform);
        }
    }

    IEnumerator PostHS()
    {
        if (!ES3.FileExists("logged.es3") || string.IsNullOrEmpty(manager.userName)) yield break;
        Dictionary<string, string> form = new Dictionary<string, string>();
        form["name"] = manager.userName;
        form["profit"] = manager.grossProfit.ToString(CultureInfo.InvariantCulture);
        Task<string> task = Post("post_score.php", form);
        while (!task.IsCompleted) yield return null;
    }

    /// <summary>
    /// createUser has just saved the account in logged.es3.
    /// </summary>
    public void Create()
    {
        StartCoroutine("CreateAccount");
    }

    IEnumerator CreateAccount()
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        form["name"] = ES3.Load<string>("username", "logged.es3");
        form["hash"] = ES3.Load<string>("password", "logged.es3");
        Task<string> task = Post("create.php", form);
        while (!task.IsCompleted) yield return null;
        string[] reply = task.IsCompletedSuccessfully ? task.Result.Split('\n') : new string[] { "no", "No connection" };
        if (reply[0] != "ok")
        {
            // Not logged in, so no save goes to another player's profile
            ES3.DeleteFile("logged.es3");
            manager.userName = string.Empty;
            manager.MessageToPlayer(reply[1]);
            yield break;
        }
        downloader.Download();
    }

    public void Login()
    {
        StartCoroutine("LoginAccount");
    }

    IEnumerator LoginAccount()
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        form["name"] = loginScript.user.text;
        form["hash"] = Hash(loginScript.pass.text);
        Task<string> task = Post("login.php", form);
        while (!task.IsCompleted) yield return null;
        string[] reply = task.IsCompletedSuccessfully ? task.Result.Split('\n') : new string[] { "no", "No connection" };
        if (reply[0] != "ok")
        {
            manager.MessageToPlayer(reply[1]);
            yield break;
        }
        loginScript.CheckLogin(int.Parse(reply[1]), reply[2]);
    }

    // Answers are "ok" and the values, or "no" and the reason, a line each
    async Task<string> Post(string page, Dictionary<string, string> form)
    {
        HttpResponseMessage response = await client.PostAsync(url + page, new FormUrlEncodedContent(form));
        return await response.Content.ReadAsStringAsync();
    }

    // logged.es3 and the server are given only this hash of the password
    public static string Hash(string password)
    {
        return System.Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
    }
}

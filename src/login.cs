using UnityEngine;

using TMPro;

/// <summary>
/// Holds the login input fields and the manager reference.
/// </summary>
public class login : MonoBehaviour
{
    public TMP_InputField user, pass;

    public globalManager manager;

    /// <summary>
    /// Unity has no message named Enabled, so this method is never called by the engine.
    /// </summary>
    private void Enabled()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// DBManager calls this when the server accepts the password: logged in as createUser does,
    /// then the profile is synced.
    /// </summary>
    public void CheckLogin(int id, string user)
    {
        string path = "logged.es3";
        if (ES3.FileExists(path)) ES3.DeleteFile(path);
        ES3.Save("password", DBManager.Hash(pass.text), path);
        ES3.Save("loggedIn", true, path);
        ES3.Save("username", user, path);
        manager.userName = user;
        manager.database.downloader.Download();
    }
}

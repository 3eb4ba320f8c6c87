/*
 * Registers a new account from the name and password fields. Each frame, CheckUpdate recomputes
 * whether creation is allowed. When it is, CreateUser rewrites the local login save with the
 * hashed password, a logged-in flag and the name, then hands off to DBManager.Create.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;
using TMPro;

public class createUser : MonoBehaviour
{

    public globalManager manager;

    public TMP_InputField userName;

    private bool error;

    private bool canCreate;

    public string curName;

    public string prevName;

    public TMP_InputField password;

    public string curPassword;

    public Text userError;

    public Image createButton;

    public TMP_InputField emailText;

    public TMP_InputField emailConfirm;

    public highscore hsTable;

    public DBManager dbScript;

    public Highscore[] highscoreList;

	void Start ()
    {
	
	}
	
	void Update ()
    {
        CheckUpdate();
	}

    void CheckUpdate()
    {
        // The two tests are exact complements, so canCreate is rewritten every frame and follows
        // the fields' current contents.
        if (error || password.text == string.Empty || userName.text == string.Empty)canCreate = false;
        if (!error && password.text != string.Empty && userName.text != string.Empty) canCreate = true;
    }

    public void CreateUser()
    {
        if (!canCreate)return;
        string savedName = userName.text;
        string savedPassword = password.text;
        string path = "logged.es3";
        // Deleting first leaves the file holding only the three keys written below, with nothing
        // kept from an earlier login.
        if (ES3.FileExists(path)) ES3.DeleteFile(path);
        ES3.Save("password", DBManager.Hash(savedPassword), path);
        ES3.Save("loggedIn", true, path);
        ES3.Save("username", savedName, path);
        manager.userName = savedName;
        dbScript.Create();
    }
}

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

    public void CheckLogin(int id, string user)
    {
    }
}

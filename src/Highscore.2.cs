using UnityEngine;

/// <summary>
/// A value type, so a copied entry changes independently of the one it came from.
/// </summary>
[System.Serializable]
public struct Highscore
{
    public int id;
    public string userName;
    public int profit;
}

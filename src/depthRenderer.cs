/*
 * For each renderer in rend, Start adds a child on layer 9 that draws the same sprite with
 * depthMaterial, tinted by the parent's world z. With sync on, Sync is invoked repeatedly to copy
 * the current sprites onto those children. With sync off, the component disables itself after
 * setup.
 */
using UnityEngine;

public class depthRenderer : MonoBehaviour
{
    public SpriteRenderer[] rend;
    public SpriteRenderer[] synced;
    public Material depthMaterial;

    public bool sync;
    Vector3 prevPos;
    public bool syncOnMovement;

    [Range(0.1f, 10f)]
    public float syncRate = 3f;

    // Start is called before the first frame update
    void Start()
    {
        prevPos = transform.position;
        if (sync)
        {
            // Interval is 10 - syncRate seconds. At the default 3, this is every 7 s.
            InvokeRepeating("Sync", 0f, 10f - syncRate);
            synced = new SpriteRenderer[rend.Length];
        }

        for (int i = 0; i < rend.Length; i++)
        {
            GameObject copy = new GameObject();
            copy.layer = 9;
            var copyRend = copy.AddComponent<SpriteRenderer>();
            copy.transform.SetParent(rend[i].transform);
            copy.transform.localPosition = Vector3.zero;
            copyRend.sprite = rend[i].sprite;
            copyRend.material = depthMaterial;
            // Both colour and alpha scale with z*10 clamped to 0..1. For example, z = 0.05 gives
            // 0.5, z ≤ 0 gives 0, and z ≥ 0.1 gives full white.
            copyRend.color = Color.white * Mathf.Clamp01(rend[i].transform.position.z * 10);
            if (sync)
                synced[i] = copyRend;
        }

        if (!sync)
            enabled = false;
    }

    private void LateUpdate()
    {
        prevPos = transform.position;
    }

    public void Sync()
    {
        // prevPos is refreshed in LateUpdate, so this skips when the object has not moved since
        // the last frame ended.
        if (syncOnMovement && prevPos == transform.position)
            return;

        for (int i = 0; i < synced.Length; i++)
        {
            synced[i].sprite = rend[i].sprite;
        }
    }
}

using UnityEngine;

/// <summary>
/// One-shot sound that destroys its own GameObject once the clip ends.
/// </summary>
public class sfxPlayer : MonoBehaviour
{
    AudioSource aud;
    bool check = false;
    // Start is called before the first frame update
    void Start()
    {
        aud = GetComponent<AudioSource>();
        aud.Play();
    }

    // Update is called once per frame
    void Update()
    {
        // check holds the first frame back, so the object is not destroyed before playback starts.
        if (!aud.isPlaying && check)
        {
            Destroy(this.gameObject);
        }
        check = true;
    }
}

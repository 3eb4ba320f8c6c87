/*
 * Plays menu sounds through one shared AudioSource. Each public method swaps the clip, then stops
 * and restarts the source, so a new sound cuts off the previous one. Update copies the settings
 * SFX volume every frame.
 */
using UnityEngine;

public class menuSFXPlayer : MonoBehaviour
{
    public AudioSource aud;
    public AudioClip confirm;
    public AudioClip cancel;
    public AudioClip turnIn;
    public AudioClip nextBeep;

    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void Confirm()
    {
        aud.clip = confirm;
        aud.Stop();
        aud.Play();
    }
    public void Cancel()
    {
        aud.clip = cancel;
        aud.Stop();
        aud.Play();
    }
    public void TurnIn()
    {
        aud.clip = turnIn;
        aud.Stop();
        aud.Play();
    }
    public void Next()
    {
        aud.clip = nextBeep;
        aud.Stop();
        aud.Play();
    }
    // Update is called once per frame
    void Update()
    {
        aud.volume = settings.sfxVolume;
    }
}

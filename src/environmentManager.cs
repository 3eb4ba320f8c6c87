/*
 * Plays a rain loop chosen by manager.rainBoost, plus random thunder. Set chooses the clip and
 * zeroes the volume, and Update eases it up to half the SFX volume. While no thunder is playing, a
 * buffer grows by deltaTime times a random 0.3 to 0.6 times rainBoost, and a random clip plays
 * once it passes 1. For example, rainBoost 0.35 averages about 0.16 per second, or roughly six
 * seconds between claps.
 */
using UnityEngine;

public class environmentManager : MonoBehaviour
{
    public globalManager manager;
    public AudioSource aud;
    public AudioClip medRain, heavyRain;
    public bool set;

    public AudioSource thunderAud;
    public AudioClip[] thunder;
    float thunderBuffer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // A lerp factor of 2 times deltaTime gives a smooth fade toward the target volume.
        aud.volume = Mathf.Lerp(aud.volume, settings.sfxVolume * 0.5f, 2f * Time.deltaTime);

        if (!thunderAud.isPlaying)
        {
            thunderBuffer += Time.deltaTime * Random.Range(0.3f, 0.6f) * manager.rainBoost;
        }
        if (thunderBuffer > 1f)
        {
            thunderAud.volume = manager.rainBoost * 1.5f * settings.sfxVolume;
            
            thunderBuffer = 0f;
            thunderAud.clip = thunder[Random.Range(0, thunder.Length)];
            thunderAud.Stop();
            thunderAud.Play();
        }
    }
    public void Set()
    {
        // Only the exact values 0.15 and 0.35 select a rain clip; any other value disables the
        // rain source.
        if (manager.rainBoost == 0.15f)
        {
            set = true;
            aud.enabled = true;
            aud.clip = medRain;
            aud.Stop();
            aud.Play();
        }
        else if (manager.rainBoost == 0.35f)
        {
            set = true;
            aud.enabled = true;
            aud.clip = heavyRain;
            aud.Stop();
            aud.Play();
        }
        else
        {
            aud.enabled = false;
        }
        aud.volume = 0f;
    }
}

/*
 * Keeps the music and effects levels, each a step from 0 to 3, and turns them into static volumes
 * that other code can read. Update lights as many level images as each step. It also eases the
 * global shader value BlurBias toward 1 while the panel is open and back toward 0 when it is shut.
 * Closing the panel through Open saves via the manager, and LoadSettings re-derives the volumes
 * from the current levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class settings : MonoBehaviour
{
    public globalManager manager;
    public float bgmLevel = 2;
    public float sfxLevel = 2;

    public static float bgmVolume = 1;
    public static float sfxVolume = 1;

    public Image[] bgmLevels;
    public Image[] sfxLevels;
    /// <summary>
    /// Set in Start, so it holds whichever instance started last and is null before any has
    /// started.
    /// </summary>
    public static settings handler;

    public Slider dofSlider;
    /// <summary>
    /// Seconds left before the open-panel blur may rise again; UpdateDOF sets it to 1 and Update
    /// counts it down to 0.
    /// </summary>
    float dofBuffer;

    public bool open;
    public AudioSource bgmPlayer;
    public GameObject root;
    public GameObject close;
    void Start()
    {
        handler = this;
    }

    public void OnDisable()
    {
        Shader.SetGlobalFloat("BlurBias", 0);
        Shader.SetGlobalFloat("dofIntensity", 0.0025f);
        Shader.SetGlobalFloat("worldProgress", 0);
    }

    // Update is called once per frame
    void Update()
    {

        
        if(open)
        {
            if(dofBuffer > 0)
            {
                dofBuffer -= Time.deltaTime;
            }
            if (dofBuffer < 0)
            {
                dofBuffer = 0;
            }
            if(dofBuffer == 0)
            {
                Shader.SetGlobalFloat("BlurBias", Mathf.Lerp(Shader.GetGlobalFloat("BlurBias"), 1f, 3f * Time.deltaTime));
            }
           
        }
        else
        {
            Shader.SetGlobalFloat("BlurBias", Mathf.Lerp(Shader.GetGlobalFloat("BlurBias"), 0, 3f * Time.deltaTime));
        }
        


        // Both loops index the first three images, so each array needs at least three entries;
        // level 2 shows images 0 and 1 and hides image 2.
        for (int i = 0; i < 3; i++)
        {
            if (i < bgmLevel)
            {
                bgmLevels[i].gameObject.SetActive(true);
            }
            else
            {
                bgmLevels[i].gameObject.SetActive(false);
            }
        }


        for(int i = 0; i < 3; i++)
        {
            if (i < sfxLevel)
            {
                sfxLevels[i].gameObject.SetActive(true);
            }
            else
            {
                sfxLevels[i].gameObject.SetActive(false);
            }
        }
    }

    public void Open()
    {
        open = !open;

        root.SetActive(open);
        close.SetActive(open);

        if (!open)
        {
            manager.save.SaveSettings();
        }
        else
        {
            manager.menu.sfx.Confirm();
        }
        
    }

    public void UpdateDOF()
    {
        // Holds the blur at 0 for a second after a slider change; a slider value of 50 gives
        // dofIntensity 0.5.
        dofBuffer = 1;
        Shader.SetGlobalFloat("BlurBias", 0);
        Shader.SetGlobalFloat("dofIntensity", dofSlider.value * 0.01f);
    }

    public void BGM(int _value)
    {
        bgmLevel += _value;
        if(bgmLevel > 3)
        {
            bgmLevel = 3;
        }

        if(bgmLevel < 0)
        {
            bgmLevel = 0;
        }

        if(bgmLevel != 0)
        {
            



            // bgmLevel is a float, so the division keeps the fraction: level 2 gives about 0.667.
            // In this file only LoadSettings passes the volume on to bgmPlayer, divided by 6
            // there.
            bgmVolume = bgmLevel / 3;
        }
        else
        {
            bgmVolume = 0;
            

        }

       
        
    }


    public void SFX(int _value)
    {
        sfxLevel += _value;

        

        if (sfxLevel > 3)
        {
            sfxLevel = 3;
        }

        if (sfxLevel < 0)
        {
            sfxLevel = 0;
        }
        if (sfxLevel != 0)
        {
            sfxVolume = sfxLevel / 3;
        }
        else
        {
            sfxVolume = 0;
        }

        
    }

    public void LoadSettings()
    {
        BGM(0);
        SFX(0);
        bgmPlayer.volume = bgmVolume / 6;
        Shader.SetGlobalFloat("dofIntensity", dofSlider.value * 0.01f);
    }
}

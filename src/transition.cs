using UnityEngine;
using UnityEngine.UI;

public class transition : MonoBehaviour
{
    public globalManager manager;
    public Image fadeImage;
    Transform target;
    string function;
    public float fadeSpeed;
    public float fadeHang;
    float hangBuffer;
    public bool fade;
    bool fadeOut;

    public bool active;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(!active)
        {
            return;
        }
        if(fade)
        {
            // Only alpha changes because the color is black. fadeSpeed is alpha per second, so 1
            // means one second to full black.
            fadeImage.color += new Color(0, 0, 0, 1) * Time.deltaTime * fadeSpeed;
            if(fadeImage.color.a >= 1)
            {
                fadeImage.color = new Color(0,0,0,1);
                
                // On the first opaque frame hangBuffer still equals fadeHang, so the target call
                // and the save run once.
                if(hangBuffer == fadeHang)
                {
                    target.SendMessage(function);
                    manager.save.Save();
                }
                // The hold counts down at half speed, so a fadeHang of 1 holds black for two
                // seconds.
                hangBuffer -= Time.deltaTime * 0.5f;
                if(hangBuffer <= 0)
                {
                    fade = false;
                    fadeOut = true;
                    hangBuffer = fadeHang;
                }
            }
            else
            {
                hangBuffer = fadeHang;
            }
        }
        else if(fadeOut)
        {
            fadeImage.color -= new Color(0, 0, 0, 1) * Time.deltaTime * fadeSpeed;
            if (fadeImage.color.a <= 0)
            {
                active = false;
                fadeOut = false;
                fadeImage.color = new Color(0, 0, 0, 0);
            }
        }
    }

    /// <summary>
    /// A target and a function name are required, because SendMessage is called on the target at
    /// full black.
    /// </summary>
    public void PlayTransition(Transform _target = null, string _function = null, float _speed = 1)
    {
        target = _target;
        fadeSpeed = _speed;
        function = _function;
        // Asked for at full black, by the call another transition makes there (EndDay's OpenPlay
        // opening a dialogue), the call runs at once: the one-shot call at full black is spent.
        if (fade && fadeImage.color.a >= 1) target.SendMessage(function);
        fade = true;
        active = true;
    }
}

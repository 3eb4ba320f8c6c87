/*
 * Plays an opening cutscene in FixedUpdate. It moves a camera through trackRoots in order and
 * shows dialogue clips in sequence, with shader effects driven by camera motion. A fade then swaps
 * to the game's camera root and UI, fades back in, resets the sequence fields and deactivates the
 * object. Holding the mouse for about 1.7 seconds triggers the fade early, and after
 * Skippable(true) any press triggers it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class openingCinematic : MonoBehaviour
{
    public globalManager manager;
    public Transform[] trackRoots;
    private Vector3[] rootPos;
    public GameObject[] dialogueClips;
    public Image actor;
    public Sprite[] actorSprite;
    public int curScene;
    private int prevScene;
    public Transform background;
    public Transform camRoot;
    public Camera UICam;
    public float transitionSpeed = 1.0f;
    private float transitionBuffer = 1.1f;
    private Vector3 prevCamPos;
    private float prevScale;
    public GameObject uiRoot;
    public Material transitionMaterial;
    private int curDialogue;
    private int sceneBuffer = -1;
    private int tempScene;
    public AudioSource rainFX;
    private float rainOrigin;
    public UnityEngine.Audio.AudioMixerGroup audMixer;
    public AudioSource bgm;
    private float bgmOrigin;
    public bool fade;
    private bool fadeOut;
    public Animator fadeAnim;
    public Image fadeScreen;
    private float fadeBuffer;
    public bool skippable;
    private float skipBuffer;
    public GameObject skipText;
    // Start is called before the first frame update
    void Start()
    {
        // The starting volumes are kept so the fade can lower audio relative to them and restore
        // the music afterwards.
        bgmOrigin = bgm.volume;
        rainOrigin = rainFX.volume;
        rootPos = new Vector3[trackRoots.Length];
        for (int i = 0; i < trackRoots.Length; i++)
        {
            rootPos[i] = trackRoots[i].parent.transform.position - trackRoots[i].position;
        }
    }

    private void FixedUpdate()
    {
        // The skip text is hidden every step and shown again only while the mouse is held during
        // an unfaded cutscene.
        skipText.SetActive(false);
        if (background.gameObject.activeSelf && Input.GetMouseButton(0) && skippable == false && fade == false)
        {
            skipText.SetActive(true);
            // The hold timer grows by 0.6 per second and passes 1 after about 1.7 seconds.
            // Releasing the mouse resets it below.
            skipBuffer += Time.deltaTime * 0.6f;
            if (skipBuffer > 1f) fade = true;
        }
        if (!Input.GetMouseButton(0)) skipBuffer = 0f;
        actor.sprite = actorSprite[manager.characterSelection];

        if (skippable)
        {
            if (Input.GetMouseButton(0))
            {
                fade = true;
            }
        }

        // The fade runs in two phases. fadeBuffer rises by 0.2 per second, about 5 seconds to pass
        // 1, then falls back. The return at the end skips scene advancing while fading.
        if (fade)
        {
            fadeAnim.enabled = false;
            if (fadeOut == false)
            {
                fadeBuffer += Time.deltaTime * 0.2f;
            }
            else
            {
                fadeBuffer -= Time.deltaTime * 0.2f;
            }
            if (fadeOut == false)
            {
                // While fading out, audio drops by fadeBuffer. For example, bgmOrigin 0.8 with
                // fadeBuffer 0.3 gives 0.5.
                bgm.volume = Mathf.Clamp01(bgmOrigin - fadeBuffer);
                rainFX.volume = Mathf.Clamp01(rainOrigin - fadeBuffer);
            }
            else
            {
                bgm.volume = 0;
                rainFX.volume = 0;
            }
            fadeScreen.color = new Color(fadeScreen.color.r, fadeScreen.color.g, fadeScreen.color.b, fadeBuffer);
            // Once fully faded back in, the sequence fields are reset so that reactivating the
            // object replays the cutscene from scene 0.
            if (fadeBuffer < 0)
            {
                fadeAnim.enabled = true;
                bgm.enabled = true;
                bgm.volume = bgmOrigin;
                curScene = 0;
                sceneBuffer = -1;
                transitionBuffer = 1.1f;
                curDialogue = 0;
                fade = false;
                fadeOut = false;
                gameObject.SetActive(false);
            }
            // Past full opacity, the game camera and UI are switched on behind the screen before
            // it fades back in.
            if (fadeBuffer > 1f)
            {
                bgm.enabled = false;
                fadeOut = true;
                camRoot.gameObject.SetActive(true);
                uiRoot.SetActive(true);
                background.gameObject.SetActive(false);
            }
            return;
        }
        // Outside the fade, an active camera root is switched off and the background shown, which
        // hides the game view during the cutscene.
        if (camRoot.gameObject.activeSelf)
        {
            camRoot.gameObject.SetActive(false);
            uiRoot.gameObject.SetActive(false);
            background.gameObject.SetActive(true);
            

        }
        // Scenes 2 and 3 play rain outside the mixer group at 0.4. Other scenes route it through
        // audMixer at 0.6.
        if (curScene == 2 || curScene == 3)
        {
            rainFX.outputAudioMixerGroup = null;
            rainFX.volume = 0.4f;
        }
        else
        {
            rainFX.outputAudioMixerGroup = audMixer;
            rainFX.volume = 0.6f;
        }
        // A transitionBuffer of -1 marks the last scene as finished and starts the fade on the
        // next step. Otherwise each step lasts about 6.7 seconds.
        if (transitionBuffer != -1)
        {
            transitionBuffer += Time.deltaTime * 0.15f;
            
        }
        else
        {
            fade = true;
        }
        // sceneBuffer goes -1, 1, 0, 1, 0 and so on, and the camera advances only on 0. Scene 0
        // therefore shows clips 0 and 1, and scene k shows clips 2k and 2k+1.
        if (transitionBuffer > 1.0f)
        {
            if (sceneBuffer == 0)
            {
                if (curScene < trackRoots.Length - 1)
                {
                    curScene++;
                }
                else
                {
                    // On the last scene, the sequence ends instead of advancing, and no further
                    // clip is shown.
                    curScene = trackRoots.Length - 1;
                    transitionBuffer = -1f;
                    return;
                }
            }
            transitionBuffer = 0.0f;

            // Only the clip matching curDialogue is active. Past the last clip, all clips are
            // hidden.
            for(int i = 0; i < dialogueClips.Length; i++)
            {
                if (i == curDialogue)
                    dialogueClips[i].SetActive(true);
                else dialogueClips[i].SetActive(false);
            }
            
            if (sceneBuffer == -1)
            {
                sceneBuffer = 1;
            }
            else
            {
                sceneBuffer++;
            }
            if (sceneBuffer == 2)
                sceneBuffer = 0;
            curDialogue++;
            prevScene = curScene;
        }
        Vector3 _pos = new Vector3(trackRoots[curScene].position.x, trackRoots[curScene].position.y, UICam.transform.position.z);
        // The lerp factor is divided by the remaining distance, so the camera moves about
        // deltaTime × transitionSpeed per step, which gives roughly constant speed.
        UICam.transform.position = Vector3.Lerp(UICam.transform.position, _pos, (Time.deltaTime * transitionSpeed / (Vector3.Distance(_pos, UICam.transform.position))));
        UICam.orthographicSize = Mathf.Lerp(UICam.orthographicSize, trackRoots[curScene].localScale.x * 0.25f, 5 * Time.deltaTime * transitionSpeed / (Mathf.Abs(UICam.orthographicSize - trackRoots[curScene].localScale.x)));

        // The effect intensity is the distance moved this step × 100. For example, 0.004 gives
        // 0.4. Spread applies only to vertical moves larger than 0.015.
        transitionMaterial.SetFloat("_intensity", Mathf.Clamp01(Vector3.Distance(UICam.transform.position, prevCamPos) * 100));
        if (Mathf.Abs(UICam.transform.position.y - prevCamPos.y) > 0.015f)
        {
            transitionMaterial.SetFloat("_spread", Mathf.Clamp01(Mathf.Abs(UICam.transform.position.y - prevCamPos.y) * 100));
        }
        else transitionMaterial.SetFloat("_spread", 0);
        prevCamPos = UICam.transform.position;
        prevScale = UICam.orthographicSize;
    }

    /// <summary>
    /// After this is set true, a single held press starts the fade without waiting for the hold
    /// timer.
    /// </summary>
    public void Skippable(bool _case = true)
    {
        skippable = _case;
    }
}

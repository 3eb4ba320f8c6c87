/*
 * Slides a RectTransform between its resting anchored position and a point far off to one side.
 * Init records the resting position and places the rect ten animDistance lengths away, opposite
 * the chosen Direction. Update eases the rect toward rest while open and toward the far point
 * while closing, and can deactivate root when it arrives. Open and Close flip the close flag, play
 * whoosh clips and toggle closeButton. Init runs on first need, so the resting position is
 * wherever the rect sat at that moment.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiAnimator : MonoBehaviour
{
    public GameObject root;
    public GameObject closeButton;
    public Transform target;
    RectTransform rect;
    public float animSpeed;
    public Direction direction;
    public Vector3 posOrigin;
    public Vector3 animPos;
    public float animDistance;
    Vector3 dir;
    public bool close;
    public bool disableOnEnd = false;
    public AudioSource aud;
    public AudioClip whooshIn;
    public AudioClip whooshOut;

    void Init()
    {
        rect = target.gameObject.GetComponent<RectTransform>();
        posOrigin = rect.anchoredPosition;
        dir = Vector3.zero;
        if(direction == Direction.Up)
        {
            dir = new Vector3(0, 1, 0) * animDistance;

        }
        else if(direction == Direction.Down)
        {
            dir = new Vector3(0, -1, 0) * animDistance;
        }
        else if(direction == Direction.Left)
        {
            dir = new Vector3(-1, 0, 0) * animDistance;
        }
        else if(direction == Direction.Right)
        {
            dir = new Vector3(1, 0, 0) * animDistance;
        }
        // For example, Up with animDistance 50 gives dir (0, 50), so animPos is 500 units below
        // posOrigin and the panel rises into place.
        animPos = posOrigin - dir * 10f;
        rect.anchoredPosition = animPos;
    }
 
    void Start()
    {
        // Needs an AudioSource on this object. Any AudioSource assigned in the inspector is
        // replaced.
        aud = GetComponent<AudioSource>();
        aud.clip = whooshIn;
        aud.Stop();
        aud.Play();

        // Skipped if Open or Close already ran Init before Start.
        if (!rect)
        {
            Init();
        }
    }

    void Update()
    {
        // The volume follows settings.sfxVolume every frame, even before Init.
        aud.volume = settings.sfxVolume * 1;

        if (!rect)
            return;

        if (!close)
        {
            // A Lerp factor of deltaTime times animSpeed gives easing. With speed 10 at 60 fps,
            // about a sixth of the remaining gap closes each frame, so the rect only comes close
            // to rest and never lands exactly on it.
            rect.anchoredPosition = Vector3.Lerp(rect.anchoredPosition, posOrigin, Time.deltaTime * animSpeed);
        }
        else
        {
            rect.anchoredPosition = Vector3.Lerp(rect.anchoredPosition, animPos, Time.deltaTime * animSpeed);
            // When within 5 units the rect snaps to animPos. This check only runs when root is
            // set, and it repeats every frame after arrival.
            if (root && Vector3.Distance(rect.anchoredPosition, animPos) < 5)
            {
                rect.anchoredPosition = animPos;
                if (disableOnEnd) { root.gameObject.SetActive(false); }
            }
        }
    }

    public void Open()
    {
        if (whooshOut)
        {
            aud.clip = whooshOut;
            aud.Stop();
            aud.Play();
        }
        if (closeButton)
        {
            closeButton.SetActive(true);
        }
        root.gameObject.SetActive(true);
        if (!rect)
        {
            Init();
        }
        // Jumping to the far point first means the slide always starts from off to the side.
        rect.anchoredPosition = animPos;
        close = false;
    }

    public void Close()
    {
        if (whooshIn)
        {
            aud.clip = whooshIn;
            aud.Stop();
            aud.Play();
        }

        if (!rect)
        {
            Init();
        }

        // Calling Close while already closing skips the slide: the rect jumps to the far point,
        // and root can be disabled at once.
        if (close)
        {
            rect.anchoredPosition = posOrigin - dir * 10f;
            if (disableOnEnd) { root.gameObject.SetActive(false); }
        }


        if (closeButton)
        {
            closeButton.SetActive(false);
        }
        // On a first Close the rect snaps to rest, so the slide out starts from posOrigin.
        if (!close) rect.anchoredPosition = posOrigin;
        close = true;
    }

    [System.Serializable]
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }
}

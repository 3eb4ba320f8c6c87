/*
 * Plays a one-shot animated effect. On Start it spawns the optional sfxPlayer object at this
 * position. Each LateUpdate it checks the Animator's base layer, and once the current state has
 * played past its end it disables, destroys or restarts the object, as chosen by onEnd.
 */
using UnityEngine;

public class animDestroy : MonoBehaviour
{
    [System.Serializable]
    public enum OnEnd
    {
        Disable,
        Destroy,
        Loop
    }

    public OnEnd onEnd;
    private Animator anim;
    public Transform sfxPlayer;
    public bool disable;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        if(sfxPlayer)
        {
            Instantiate(sfxPlayer, this.transform.position, Quaternion.identity);
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // normalizedTime above 1 means the state has played through once; the transition check
        // keeps the end from firing while the Animator blends into another state.
        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !anim.IsInTransition(0))
        {
            if(onEnd == OnEnd.Disable)
            {
                this.gameObject.SetActive(false);
            }
            else if (onEnd == OnEnd.Destroy)
            {
                Destroy(this.gameObject);
            }
            else if (onEnd == OnEnd.Loop)
            {
                // Start does not run again after the toggle, so restarting the effect never spawns
                // a second sfxPlayer.
                this.gameObject.SetActive(false);
                this.gameObject.SetActive(true);
            }
        }
    }
}

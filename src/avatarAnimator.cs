/*
 * Drives a sprite character's walk and idle animation from its own movement. Each LateUpdate
 * compares the position with the last frame: if it moved, it plays "walk" and faces the sprite
 * along the direction of travel; otherwise it plays "idle". EndPos freezes it at a given spot and
 * facing until BeginStep resumes it, and Lock stops further facing changes.
 */
using UnityEngine;

public class avatarAnimator : MonoBehaviour
{
    [HideInInspector]
    public Animator anim;
    [HideInInspector]
    public SpriteRenderer rend;

    private Vector3 prevPos;
    private bool pause;

    private bool lockRotation;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        rend = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(pause)
        {
            return;
        }

        // The 0.002-unit threshold filters jitter, so smaller per-frame moves count as standing
        // still.
        if (Vector3.Distance(prevPos, transform.position) > 0.002f && prevPos != transform.position)
        {
            if (!lockRotation)
            {
                if (prevPos.x < transform.position.x)
                {
                    rend.flipX = false;
                }
                else
                {
                    rend.flipX = true;
                }
            }

            anim.Play("walk");
        }
        else
        {
            anim.Play("idle");
        }

        // Stored after the check so the next frame measures only that frame's movement.
        prevPos = transform.position;

    }

    /// <summary>
    /// xyz is the target position and w picks the facing: 0 leaves the sprite unflipped and any
    /// other value flips it. Setting pause keeps LateUpdate from overriding this pose.
    /// </summary>
    public void EndPos(Vector4 endPos)
    {
        pause = true;
        transform.position = new Vector3(endPos.x, endPos.y, endPos.z);
        anim.Play("idle");

        if(endPos.w == 0)
        {
            rend.flipX = false;
        }
        else
        {
            rend.flipX = true;
        }
    }

    public void BeginStep()
    {
        pause = false;
        enabled = true;
    }

    public void Reset()
    {
        // Fetches the renderer here because this can be called before Start has cached it.
        if(!rend)
        {
            rend = GetComponent<SpriteRenderer>();
        }

        rend.flipX = false;
    }

    public void Lock()
    {
        lockRotation = true;
    }
}

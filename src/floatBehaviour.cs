/*
 * Flies a pooled sprite across the screen with a gentle bob. OnEnable picks a random side, height
 * and depth. Update moves it horizontally at flySpeed while floatBuffer swings it up and down
 * around the starting height. Past |x| 1.6 it reparents to root and disables itself so the spawner
 * can reuse it.
 */
using UnityEngine;

public class floatBehaviour : MonoBehaviour
{
    public float flySpeed;
    float yOrig;
    float floatBuffer;
    public float flyHeight;
    public float dir = 1;
    public float floatSpeed = 1;
    public int floatDir = 1;
    public bool rotate;
    public SpriteRenderer rend;
    public SpriteRenderer depthSprite;
    public Transform root;

    void OnEnable()
    {
        // Starts on the left heading right or on the right heading left, about half the time each,
        // at a height between 0.2 and 0.6.
        if (Random.Range(0, 100) > 50)
        {
            rend.flipX = false;
            dir = 1;
            transform.position = new Vector3(-1.46f, Random.Range(0.2f, 0.6f), 0);
        }
        else
        {
            rend.flipX = true;
            dir = -1;
            transform.position = new Vector3(1.46f, Random.Range(0.2f, 0.6f), 0);
        }

        transform.position = new Vector3(transform.position.x, transform.position.y, Random.Range(-0.01f, 0.001f));
        // Tints depthSprite by the random z scaled by 1000; for example, z -0.001 multiplies white
        // by -1.
        depthSprite.color = Color.white * transform.position.z * 1000;

        yOrig = transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += (new Vector3(1 * dir, 0, 0) * flySpeed) * Time.deltaTime;
        // The target is ±0.25, but the direction turns at ±0.2, so the offset keeps swinging
        // between about -0.2 and 0.2 and never settles.
        floatBuffer = Mathf.Lerp(floatBuffer, 0.25f * floatDir, Time.deltaTime * flySpeed * 0.25f * floatSpeed);

        if (floatBuffer > 0.2f)
        {
            floatDir = -1;
        }

        if (floatBuffer < -0.2f)
        {
            floatDir = 1;
        }

        if(transform.position.x > 1.6f || transform.position.x < -1.6f)
        {
            // Parks it at the pool root before disabling; the next OnEnable places it again.
            transform.SetParent(root);
            transform.localPosition = Vector3.zero;
            gameObject.SetActive(false);
        }

        // y is rebuilt from yOrig every frame, so the bob never drifts.
        transform.position = new Vector3(transform.position.x, yOrig + floatBuffer, transform.position.z);
    }
}

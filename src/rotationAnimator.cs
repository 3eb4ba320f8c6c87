using UnityEngine;

[ExecuteInEditMode]
public class rotationAnimator : MonoBehaviour
{
    public bool keepStartingRotation;

    public AnimationType animationType = AnimationType.Fixed;
    public enum AnimationType
    {
        Fixed, Constant, Spin360, Burst
    }

    Vector3 rotOrigin;

    // Start is called before the first frame update
    void Start()
    {
        // This is captured once at Start, so later edits to the rotation are not picked up as the
        // new origin.
        rotOrigin = this.transform.eulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 offset = Vector3.zero;
        if (keepStartingRotation)
        {
            offset = rotOrigin;
        }

        // Only Fixed is handled here, and it pins the rotation every frame to zero or to the
        // starting angles.
        if (animationType == AnimationType.Fixed)
        {
            this.transform.eulerAngles = offset;
        }
    }
}

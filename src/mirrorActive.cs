using UnityEngine;

public class mirrorActive : MonoBehaviour
{
    public GameObject main, target;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void FixedUpdate()
    {
        // This keeps main in the opposite active state to target, checked at the physics step
        // rather than every frame.
        if (main.activeSelf == target.activeSelf)
        {
            main.SetActive(!target.activeSelf);
        }
    }
}

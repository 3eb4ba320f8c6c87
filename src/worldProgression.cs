using UnityEngine;

[ExecuteInEditMode]
public class worldProgression : MonoBehaviour
{
    [Range(0f, 1f)]
    public float progress;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The Range attribute bounds only the inspector, so values set from script are clamped
        // here before they reach the shaders.
        if (progress > 1f)
        {
            progress = 1f;
        }
        Shader.SetGlobalFloat("worldProgress", progress);
    }
}

using UnityEngine;
using UnityEngine.Rendering;
[ExecuteInEditMode]
public class PostEffect : MonoBehaviour
{
    public Material effect; // a shader

    /// <summary>
    /// OnRenderImage runs on a camera; ExecuteInEditMode also shows the effect in the editor.
    /// </summary>
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, effect);  // actually applies the shader
    }
}

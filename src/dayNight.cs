/*
 * Steps a tint through the colors array for a day/night effect. While active, colorBuffer rises
 * with rateOfChange and curColor blends from colors[activeColor] toward nextColor. Each time the
 * buffer passes 1 it moves on to the next pair, and it stops on the last colour. The result is
 * then darkened toward grey by the manager's rain and snow boosts. The script also runs in edit
 * mode, but the buffer advances only while playing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class dayNight : MonoBehaviour
{
    public globalManager manager;
    [Range(1f, 4.1f)]
    public float timeOfDay;
    int wholeTOD;
    public float rateOfChange;
    public bool active;

    //debug
    [Range(0f, 6f)]
    public float debugTOD;
    public Color[] colors;
    public int activeColor;
    public Color curColor;
    public Color nextColor;
    public float colorBuffer;
    public Camera lightingCam;
    public Material lightMaterial;
    public bool lightBox;
    public Color lbColor;
    public Light sun;

    // Start is called before the first frame update
    void Start()
    {
        curColor = colors[0];
        nextColor = colors[1];
    }

    // Update is called once per frame
    void Update()
    {
        if (!active)
        {
            return;
        }

        if (Application.isPlaying && activeColor < colors.Length)
        {
            // At rateOfChange 1 the buffer gains 0.25 per second, so each pair takes about 4
            // seconds to blend.
            colorBuffer += Time.deltaTime * 0.25f * rateOfChange;
        }

        curColor = Color.Lerp(colors[activeColor], nextColor, colorBuffer);

        if (colorBuffer > 1)
        {
            activeColor++;

            // Reaching the last index clamps there and clears active, so the cycle runs only once.
            if(activeColor == colors.Length-1)
            {
                activeColor = colors.Length-1;
                active = false;
            }

            colorBuffer = 0;
            curColor = colors[activeColor];

            int next = activeColor + 1;

            // Clamping next to the last entry keeps the index inside the array.
            if(next == colors.Length)
            {
                next = colors.Length - 1;
            }

            nextColor = colors[next];
        }

        // The weight is (rain + snow) × 3, so a combined boost of 0.1 moves the colour 30% of the
        // way to dark grey; from about 0.34 up, Lerp clamps it to full grey. Multiplying the grey
        // by curColor.a leaves the alpha unchanged.
        curColor = Color.Lerp(curColor, new Color(.25f, .25f, .25f, 1) * curColor.a, (manager.rainBoost + manager.snowBoost) * 3);
    }
}

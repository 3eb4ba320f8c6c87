/*
 * Drives the recipe temperature from a UI slider, writing 190 plus 20 times the slider value every
 * frame, so a slider from 0 to 1 spans 190 to 210 degrees.
 */
using UnityEngine;
using UnityEngine.UI;

public class tempKnob : MonoBehaviour
{
    public recipeHandler main;

    private RectTransform rect;

    public bool active;

    private float origin;

    public Slider tempSlider;

	void Start ()
    {
        rect = GetComponent<RectTransform>();
        origin = rect.position.y;
	}

    private void OnMouseEnter()
    {
        active = true;
    }

    void Update ()
    {
        Debug.Log((main.temp - 170) / 20);
        main.temp = 190 + (20 * tempSlider.value);

	}
}

/*
 * Dresses a sprite character at random and keeps its clothing in step with the body's animation.
 * Start picks a random sprite and tint for hair, top, bottoms and shoes, tints the eyes and body,
 * and loads every sprite of each chosen piece's texture from Resources. LateUpdate reads the body
 * sprite's name as an integer frame index. It swaps each piece to the sub-sprite at that index
 * when one exists and copies the body's horizontal flip to every layer.
 */
using UnityEngine;

public class outfitAnimator : MonoBehaviour
{
    public SpriteRenderer bodyRend;

    public SpriteRenderer eyeRend;
    public SpriteRenderer hairRend;
    public Sprite[] hair;
    public Sprite[] hairSubs;

    public SpriteRenderer topsRend;
    public Sprite[] tops;
    public Sprite[] topsSubs;


    public SpriteRenderer bottomsRend;
    public Sprite[] bottoms;
    public Sprite[] bottomsSubs;

    public SpriteRenderer shoesRend;
    public Sprite[] shoes;
    public Sprite[] shoeSubs;

    public SpriteRenderer[] misc;


    public Color[] skinTone = new Color[2];
	
	void Start ()
    {
        eyeRend.color = Random.ColorHSV(0f, 1f, 0f, 1f);

        bodyRend.color = Color.Lerp(skinTone[0], skinTone[1], Random.Range(0f, 1f));
        // Scaling by 0.2 to 1 darkens the blended skin tone but also scales alpha, so the next
        // line sets alpha back to 1.
        bodyRend.color *= Random.Range(0.2f,1f);
        bodyRend.color = new Color(bodyRend.color.r, bodyRend.color.g, bodyRend.color.b, 1);

        hairRend.sprite = hair[Random.Range(0, hair.Length)];
        hairRend.color = Random.ColorHSV(0f,1f,0,0.6f,0,1,1,1);
        // LateUpdate indexes these arrays by the body's frame number, so each chosen texture must
        // be sliced into more sprites than the body's highest frame number.
        hairSubs = Resources.LoadAll<Sprite>("Hair/" + hairRend.sprite.texture.name);

        topsRend.sprite = tops[Random.Range(0, tops.Length)];
        topsRend.color = Random.ColorHSV(0f, 1f, 0, 0.6f, 0, 1, 1, 1);
        topsSubs = Resources.LoadAll<Sprite>("Tops/" + topsRend.sprite.texture.name);

        bottomsRend.sprite = bottoms[Random.Range(0, bottoms.Length)];
        bottomsRend.color = Random.ColorHSV(0f, 1f, 0, 0.6f, 0, 1, 1, 1);
        bottomsSubs = Resources.LoadAll<Sprite>("Bottoms/" + bottomsRend.sprite.texture.name);

        shoesRend.sprite = shoes[Random.Range(0, shoes.Length)];
        shoesRend.color = Random.ColorHSV(0f, 1f, 0, 0.6f, 0, 1, 1, 1);
        shoeSubs = Resources.LoadAll<Sprite>("Shoes/" + shoesRend.sprite.texture.name);
    }

    private void LateUpdate()
    {
        eyeRend.flipX = bodyRend.flipX;

        // The body sprite's name must parse as an integer, e.g. a frame named 3 selects
        // hairSubs[3]; a null entry keeps the current sprite.
        if (hairSubs[int.Parse(bodyRend.sprite.name)])
            hairRend.sprite = hairSubs[int.Parse(bodyRend.sprite.name)];
        hairRend.flipX = bodyRend.flipX;

        if (topsSubs[int.Parse(bodyRend.sprite.name)])
            topsRend.sprite = topsSubs[int.Parse(bodyRend.sprite.name)];
        topsRend.flipX = bodyRend.flipX;

        if (bottomsSubs[int.Parse(bodyRend.sprite.name)])
            bottomsRend.sprite = bottomsSubs[int.Parse(bodyRend.sprite.name)];
        bottomsRend.flipX = bodyRend.flipX;

        if (shoeSubs[int.Parse(bodyRend.sprite.name)])
            shoesRend.sprite = shoeSubs[int.Parse(bodyRend.sprite.name)];
        shoesRend.flipX = bodyRend.flipX;

        for (int a = 0; a < misc.Length; a++)
        {
            misc[a].flipX = bodyRend.flipX;
        }
    }
}

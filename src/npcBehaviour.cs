using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One walking customer: it walks to its shop counter, judges the recipe against today's ideals,
/// may buy, shows an emote, then walks off and is destroyed past x = ±1.2.
/// </summary>
public class npcBehaviour : MonoBehaviour
{
    public globalManager manager;
    public recipeHandler recipe;
    public Animator anim;                           //animator component
    public SpriteRenderer rend;                     //sprite renderer component
    public GameObject emoteRoot;                    //emote root (root that emote is under)
    private float emoteBuffer;
    public SpriteRenderer emoteIcon;
    public Sprite[] emotes;
    private float prevX;
    private bool walking = true;                    //is the npc walking?
    private int dir = 1;                            //what direction is the npc pathing, where -1 is left and 1 is right
    private bool ordered;                           //has the npc ordered, or is ready to order
    public Transform target;                        //npc's pathing target (either shop, or shop)
    public float moveSpeed;                         //how fast does the npc move along the x axis
    public float cash;                              //how much cash does the npc have per visit

    [Range(0, 1)]
    public float mood;                              //mood impact on npc seeking beverages, lack of which impacts moodiness and popularity
    [Range(0, 1)]
    public float sweetness;                         //sweetness impact on npc seeking beverages, lack of which impacts moodiness and popularity
    [Range(0, 1)]
    public float hotness;                           //hotness impact on npc seeking beverages, lack of which impacts moodiness and popularity
    [Range(0, 1)]
    public float caffeine;                          //caffeine impact on npc seeking beverages, lack of which impacts moodiness and popularity
    private float pauseBuffer;
    public int shopId;                              //what shop does the npc go to?
    public SpriteRenderer cupCountRend;             //renderer for cup count displaying
    public Animator cupCountAnim;                   //animator for cup count displaying
    public Sprite[] countSprites;                   //sprites for cup count displaying
    public GameObject cupObj;                       //cup object
    public GameObject umbrellaObj;                  //umbrella object
    public GameObject breathCloud;                  //breath cloud object

    // Start is called before the first frame update
    void Start()
    {
        //determines the direction the npc walks
        if (target.transform.position.x < transform.position.x)
            dir = -1;
        else dir = 1;
        prevX = transform.position.x;
        //each stat is randomized to an extent, but many factors impact results
        mood = Mathf.Clamp01(Random.Range(0.01f, 0.025f)) + manager.recipe.spiceAmount * 0.05f;
        sweetness = Mathf.Clamp01(Random.Range(0.01f, 0.03f));
        hotness = Mathf.Clamp01(Random.Range(0.01f, 0.03f));
        caffeine = Mathf.Clamp01(Random.Range(0.01f, 0.03f));
        // Example: mood 0.1 with popularity 1 gives cash in 1..6.5.
        cash = Random.Range(1.0f, 4f + (mood * 5f) + manager.popularity * 2f);        //players with good popularity and moods can be expected to make more cash.
        //if its currently raining, set the backpack umbrella active
        if (manager.rainBoost > 0)
            umbrellaObj.SetActive(true);
    }

    //purchase animation sequence
    public void BuyCup(int id)
    {
        cupCountAnim.gameObject.SetActive(true);
        cupCountAnim.Play("repPoints");
        // countSprites is indexed from 0, so id must be 1..4; the caller clamps cup counts to that
        // range.
        cupCountRend.sprite = countSprites[id - 1];
    }

    // Update is called once per frame
    void Update()
    {
        if (!target) return;
        if (manager.snowBoost > 0)
        {
            if (!breathCloud.activeSelf)
                breathCloud.SetActive(true);
        }
        else
        {
            if (breathCloud.activeSelf)
                breathCloud.SetActive(false);
        }
        if (walking) transform.position += Time.deltaTime * new Vector3(0.25f * dir, 0, 0) * moveSpeed;         //while walking has permission to, translates the npc on the x axis to walk
        // The shop is only reached within 0.1 units on x, and only one order is placed per
        // customer.
        if (Mathf.Abs(transform.position.x - target.position.x) < 0.1f && !ordered) Purchase();     //once npc reaches the shop, they either buy to go or retreat

        //countdown for pauseBuffer, which is the period where the npc is idle after purchasing anything
        if (pauseBuffer > 0) pauseBuffer -= Time.deltaTime * 0.25f;
        // A buffer of -1 (no purchase) sends the customer walking again on the next frame.
        if (pauseBuffer < 0) { walking = true; pauseBuffer = 0; }

        if (walking)
        {
            //countdown on when to deactivate the customer's emote. sort of like a length of time counter.
            if (emoteBuffer > 0) emoteBuffer -= Time.deltaTime * 0.5f;
            if (emoteBuffer < 0) { emoteBuffer = 0; emoteRoot.SetActive(false); }
            //humble sprite flipping, kind of...
            if (prevX < transform.position.x) rend.flipX = false;
            else rend.flipX = true;
        }


        if (!walking)
        {

            if (!umbrellaObj.activeSelf && !cupObj.activeSelf)
                anim.Play("idle");
            else
                anim.Play("idle_holding");
        }
        else
        {
            if (!umbrellaObj.activeSelf && !cupObj.activeSelf)
                anim.Play("walk");
            else
                anim.Play("walk_holding");
        }

        prevX = transform.position.x;                                                                                       //saves x position to be used in the next frame
        //if the npc gets too far beyond borders, destroy to avoid cluttering memory.
        if (transform.position.x < -1.2f || transform.position.x > 1.2f)
        {
            Destroy(gameObject);
        }
    }

    public void Purchase()              //purchasing sequence where npc will be nice or disgustingly rude.
    {
        // An empty stock or a closed stand leaves the customer walking past, and it can retry each
        // frame while it is within range.
        if (recipe.gallonValue[shopId] <= 0 || !manager.isOpen) return;
        walking = false;
        ordered = true;
        if (Random.Range(0, 100) > 50)      //random chance to turn
            dir *= -1;

        bool _buy = false;                  //will they buy or retreat?
        int positive = 0;                   //ups and downs of popularity.
        int sweetnessFlags = 0;
        int hotnessFlags = 0;
        int caffeineFlags = 0;

        // Each taste earns a point when its distance from the ideal, plus a weather penalty, stays
        // under 0.1 + mood. Snow hurts sweetness, rain hurts caffeine, and both hurt hotness.
        if (Mathf.Abs(recipe.sweetness - manager.idealSweetness) + manager.snowBoost * 0.4f < 0.1f + mood) positive++;   //if sweetness and mood match, +1
        else if (recipe.sweetness > manager.idealSweetness) sweetnessFlags = 1;
        else sweetnessFlags = -1;

        if (Mathf.Abs(recipe.caffeine - manager.idealCaffeine) + manager.rainBoost * 0.4f < 0.1f + mood) positive++;      //if caffeine and mood match, +1
        else if (recipe.caffeine > manager.idealCaffeine) caffeineFlags = 1;
        else caffeineFlags = -1;

        if (Mathf.Abs(recipe.hotness - manager.idealHotness) + manager.rainBoost * 0.4f + manager.snowBoost * 0.4f < 0.1f + mood) positive++;         //if hotness and mood match, +1
        else if (recipe.hotness > manager.idealHotness) hotnessFlags = 1;
        else hotnessFlags = -1;

        if (positive >= 1) _buy = true;     //if any of the above are true, buy!

        bool tempPop = false;               //popularity change temp state
        if (_buy)       //npc will go to counter and purchase.
        {
            pauseBuffer = Random.Range(0.5f, 1);
            Vector3 _trans = Vector3.zero;
            _trans.x = cash;                    //cash carried over
            _trans.z = shopId;                  //id
            // About 39% of buyers take round(cash/3) cups; the rest keep y = 0, which the clamp
            // below raises to 1. Example: cash 7.5 rounds 2.5 to an even 2 cups.
            if (Random.Range(0, 100) > 60) _trans.y = Mathf.RoundToInt(cash / 3);       //determines how many cups they'll buy - 100% max, otherwise 60%
            _trans.y = Mathf.Clamp(_trans.y, 1, 4);     //can't buy more than 4 cups

            // Cups are all or nothing: if the customer can't pay for the full count, nothing is
            // bought.
            if ((cash >= manager.cupCost * _trans.y))       //npc has enough cash to buy
            {
                target.SendMessage("Buy", _trans);      //save order to counter
                anim.Play("walk_holding");              //play fancy move
                manager.totalRevenue += manager.cupCost * _trans.y;     //track money gained
                manager.popularityBuffer += 0.0075f;      //increase popularity
                tempPop = true;
                if (!umbrellaObj.activeSelf)
                    cupObj.SetActive(true);     //activate fancy cup object
            }
            else
                PlayEmote(7);                           //play complaining emote because they can't afford even 1.
            // The cup count pops up even after a failed purchase.
            BuyCup((int)_trans.y);

        }
        else
        {
            pauseBuffer = -1;
        }

        List<int> flags = new List<int>();
        if (hotnessFlags != 0)
        {
            if (hotnessFlags == 1)
                flags.Add(0);
            else flags.Add(1);
        }
        if (sweetnessFlags != 0)
        {
            if (sweetnessFlags == 1)
                flags.Add(2);
            else flags.Add(3);
        }
        if (caffeineFlags != 0)
        {
            if (caffeineFlags == 1)
                flags.Add(4);
            else flags.Add(5);
        }
        // Two or more taste misses cost twice the popularity of a single miss, and one miss is
        // picked at random for the emote.
        if (flags.Count > 0)
        {
            if (flags.Count > 1)
                manager.popularityBuffer -= 0.015f;
            else manager.popularityBuffer -= 0.0075f;
            int id = flags[Random.Range(0, flags.Count)];
            if (tempPop || !_buy) PlayEmote(id);    //if any of the above states are true, complain, unless they could not pay
        }
        else if (tempPop) PlayEmote(6); //if not, be happy, unless they could not pay

        // A paying customer never leaves the shared popularity buffer below zero.
        if (tempPop && manager.popularityBuffer < 0) manager.popularityBuffer = 0;
    }

    public void PlayEmote(int id)
    {
        emoteRoot.SetActive(true);
        emoteIcon.sprite = emotes[id];
        emoteBuffer = 1;
    }
}

/*
 * Spawns customers while the shop is open, at a rate scaled by popularity, weather and installed
 * gear. Each spawn targets a stocked, active shop and passes the new npc its recipe, manager and
 * shop id. The clock counts down each frame and Spawn resets it. When nothing is stocked the clock
 * stays negative, so Spawn is retried every frame until stock appears.
 */
using System.Collections.Generic;
using UnityEngine;

public class npcSpawner : MonoBehaviour
{
    public globalManager main;
    public recipeHandler recipe;
    public GameObject npcSpawn;
    private float spawnBuffer;
    public float spawnRate = 1.0f;
    public GameObject[] shops;
    public finalShop final;
    /// <summary>
    /// Offset layers successive customers in depth. It grows by 0.002 per spawn.
    /// </summary>
    public float offset = 0.01f;
    // Start is called before the first frame update
    void Start()
    {
        spawnBuffer = Random.Range(0.3f, 0.6f);
    }

    // Update is called once per frame
    void Update()
    {
        // Once the offset passes 0.04 it wraps back to 0.02, which keeps the crowd depth bounded.
        if (offset > 0.04f) offset = 0.02f;
        if (!main.isOpen) { spawnBuffer = 0; return; }
        float popModifier = main.popularityBase;
        // Decorations replace the base popularity with 2 rather than adding to it.
        if (main.menu.decorations.activeSelf) popModifier = 2f;
        popModifier -= main.rainBoost * 2;
        if (main.menu.canopy.activeSelf && main.rainBoost > 0) popModifier += main.rainBoost;
        popModifier -= main.snowBoost * 2;
        if (main.menu.heater.activeSelf && main.snowBoost > 0) popModifier += main.snowBoost;
        popModifier += main.popularity;
        // Weather can push the modifier down, but it never drops below 1. For example, base 1,
        // rain 0.5 with a canopy and popularity 0.2 gives 0.7, which is raised to 1.
        if (popModifier < 1f) popModifier = 1;
        // With spawnRate 1 and modifier 2, the clock drops 0.1 per second, so a reset value of 0.6
        // takes about 6 seconds at timeScale 1.
        spawnBuffer -= Time.deltaTime * 0.05f * spawnRate * popModifier;     //popularity increases rate of npc spawns
        if (spawnBuffer < 0)
        {
            Spawn();
        }
    }

    public void Spawn()
    {
        List<GameObject> activeShops = new List<GameObject>();  //which shops are currently active

        for (int c = 0; c < shops.Length; c++)
        {
            // Shops and gallonValue share indices, so shops must not outnumber gallon entries.
            if (shops[c].activeSelf && main.menu.recipe.gallonValue[c] != 0) activeShops.Add(shops[c]);        //check for active and stocked shops
        }
        // Shop 1 is added again when gallon 2 is stocked, so it can appear twice and be picked
        // more often.
        if (main.menu.recipe.gallonValue[2] > 0) { activeShops.Add(shops[1]); }
        int totalGallon = 0;
        for (int i = 0; i < main.menu.recipe.gallonValue.Length; i++)
        {
            totalGallon += main.menu.recipe.gallonValue[i];
        }
        if (activeShops.Count > 0 && totalGallon > 0)
        {
            npcBehaviour _npc = Instantiate(npcSpawn, transform.position, Quaternion.identity).GetComponent<npcBehaviour>();
            int id = Random.Range(0, activeShops.Count);
            _npc.target = activeShops[id].transform;
            id = System.Array.IndexOf(shops, activeShops[id]);
            // && binds before ||, so id becomes 2 in two cases: refill state 3 with a coin flip
            // and gallon 2 stocked, or shop 1 picked while gallon 1 is empty. The target transform
            // was already set from the pick, so the npc still walks to shop 1.
            if (main.menu.recipe.refillOpen == 3 && Random.Range(0, 100) > 50 && main.menu.recipe.gallonValue[2] > 0 || id == 1 && main.menu.recipe.gallonValue[1] == 0) id = 2;
            _npc.shopId = id;
            _npc.recipe = recipe;
            _npc.manager = main;
            spawnBuffer = Random.Range(0.6f, 1f);       //reset spawn clock
            // Each spawn sits lower and nearer to the camera. For example, offset 0.01 gives y +
            // 0.007 and z -0.1.
            _npc.transform.position = new Vector3(_npc.transform.position.x, _npc.transform.position.y + (-offset * 0.8f) + 0.015f, -0.09f + -offset);        //layer crowd
            offset += 0.002f;
        }
    }
}

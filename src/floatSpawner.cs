/*
 * Pools ten floatBehaviour objects under root at Start and releases them one at a time.
 * spawnBuffer fills by spawnRate per second, and each time it passes 1 the next pooled object in
 * round-robin order is unparented and enabled; its own OnEnable then places it.
 */
using System.Collections.Generic;
using UnityEngine;

public class floatSpawner : MonoBehaviour
{
    public float spawnRate;
    float spawnBuffer;
    public GameObject birdSpawn;
    public List<floatBehaviour> birds;
    public int curSpawn;
    public Transform root;

    // Start is called before the first frame update
    void Start()
    {
        for (int a = 0; a < 10; a++)
        {
            floatBehaviour bird = Instantiate(birdSpawn, transform.position, Quaternion.identity).GetComponent<floatBehaviour>();
            birds.Add(bird);
            bird.transform.SetParent(root);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // With spawnRate 0.5 the buffer passes 1 about every 2 seconds.
        spawnBuffer += Time.deltaTime * spawnRate;

        if (spawnBuffer > 1)
        {
            Spawn();
        }
    }

    public void Spawn()
    {
        birds[curSpawn].gameObject.SetActive(true);

        birds[curSpawn].root = root;
        // Unparenting lets it move in world space; floatBehaviour reparents itself to root when it
        // leaves the screen.
        birds[curSpawn].transform.SetParent(null);
        birds[curSpawn].gameObject.SetActive(true);

        curSpawn++;

        // Wraps to 0 after the last pooled object.
        if (curSpawn > birds.Count - 1)
        {
            curSpawn = 0;
        }

        spawnBuffer = 0;
    }
}

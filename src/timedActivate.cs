/*
 * Activates cineRoot and sends it Skippable with true after a long idle spell, while triggerTarget
 * is shown and at least one hideTarget is active.
 */
using UnityEngine;

public class timedActivate : MonoBehaviour
{
    public globalManager manager;
    public GameObject triggerTarget;
    public GameObject cineRoot;
    public GameObject[] hideTargets;


    float triggerBuffer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Holding the mouse, or cineRoot being shown, resets the count.
        if (Input.GetMouseButton(0) || cineRoot.activeSelf)
        {
            triggerBuffer = 0;
        }


        if(triggerTarget.activeSelf)
        {
            bool check = true;
            for(int i = 0; i < hideTargets.Length;i++)
            {
                if(hideTargets[i].activeSelf)
                {
                    check = false;
                }
            }
            // An empty hideTargets array leaves check true, so the count never runs.
            if(check)
            {
                return;
            }
            // Rising by 0.02 per second, the count passes 1 after about 50 seconds.
            triggerBuffer += Time.deltaTime * 0.02f;
            if(triggerBuffer > 1)
            {
                
                cineRoot.SetActive(true);
                cineRoot.transform.SendMessage("Skippable", true);
            }
        }
    }
}

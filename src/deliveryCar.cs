/*
 * Runs one delivery car's round trip along a horizontal strip. Call brings it in from just
 * offscreen to park at the centre, where the delivery button appears. The first Delivery press
 * takes cups from the gallons and drives it off past |x| 1.5; it then waits for a time scaled by
 * drivingSkills, returns and parks again. The second press pays for the cups and sends it away,
 * clearing the manager's outOnDelivery. Cars marked displayCar skip all of this.
 */
using UnityEngine;

public class deliveryCar : MonoBehaviour
{
    public globalManager manager;
    public bool displayCar;
    public bool driving;
    bool outForDelivery;
    public bool returning;
    bool arrived;
    public bool ready;
    float deliveryBuffer;
    int drivingDir = 1;
    bool active;
    float deliveryTime = 1;
    bool collected;
    int taken;

    public SpriteRenderer[] rend;
    public GameObject deliveryButton;

    public GameObject topper;
    public GameObject sideDecal;
    public float prevX;

    public float drivingSkills = 1;

    // Start is called before the first frame update
    void Start()
    {
        if (!displayCar)
        {
            // Random travel direction: drivingDir -1 starts on the right at x 1.4, and +1 starts
            // on the left at x -1.4.
            if (Random.Range(0, 100) > 50)
            {
                drivingDir = -1;
                transform.position = new Vector3(1.4f, -0.46f, transform.position.z);
            }
            else
            {
                transform.position = new Vector3(-1.4f, -0.46f, transform.position.z);
            }
        }
        else
        {
            drivingDir = -1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (displayCar)
        {
            return;
        }


        if (active)
        {
            // If the shop closes while the car is parked at the centre, it drives on without
            // waiting for a press.
            if(!manager.isOpen)
            {
                if(Mathf.Abs(transform.position.x) < 0.1f)
                {
                    driving = true;
                    returning = false;
                    deliveryButton.SetActive(false);
                }
            }

            for (int a = 0; a < rend.Length; a++)
            {
                // Per-frame moves are far below 0.1, so in practice this follows drivingDir: -1
                // flips the sprites and +1 leaves them unflipped, even while parked.
                if(prevX > transform.position.x + (drivingDir * 0.1f))
                {
                    rend[a].flipX = true;
                }
                else
                {
                    rend[a].flipX = false;
                }
            }

            if (driving)
            {
                transform.position += (new Vector3(0.4f * drivingDir, 0, 0)) * Time.deltaTime;

                // Past |x| 1.5 the car is offscreen. On the outbound leg it turns round and starts
                // the timed wait. On the final leg it deactivates, randomly keeps or flips its
                // direction for the next Call, and frees the manager.
                if (Mathf.Abs(transform.position.x) > 1.5f)
                {
                    if (!collected)
                    {
                        outForDelivery = true;
                        drivingDir *= -1;
                        collected = true;
                    }
                    else
                    {
                        if (Random.Range(0, 100) > 50)
                        {
                            drivingDir *= -1;
                        }

                        active = false;
                        manager.delivery.outOnDelivery = false;
                    }

                    driving = false;
                }
            }

            if (outForDelivery)
            {
                arrived = false;
                // At drivingSkills 1 the wait lasts about 10 seconds (0.1 per second against
                // deliveryTime 1); the upgraded 1.75 cuts it to about 5.7 seconds.
                deliveryBuffer += Time.deltaTime * 0.1f * drivingSkills;

                if(deliveryBuffer > deliveryTime)
                {
                    returning = true;
                    driving = true;
                    deliveryBuffer = 0;
                    outForDelivery = false;
                }
            }
            else if (returning)
            {
                transform.position += (new Vector3(0.4f * drivingDir, 0, 0)) * Time.deltaTime;

                // Parking near x 0 shows the button and clears both movement flags until the next
                // Delivery press.
                if (Mathf.Abs(transform.position.x) < 0.1f && !arrived)
                {
                    deliveryButton.SetActive(true);
                    arrived = true;
                    driving = false;
                    returning = false;
                }
            }
        }

        // prevX feeds the flip check on the next frame.
        prevX = transform.position.x;
    }

    public void Collect()
    {
    }

    public void Delivery()
    {
        driving = true;
        returning = false;

        deliveryButton.SetActive(false);

        int random = 0;

        // The integer Range yields 0 to 99, so 24 cases in 100 make the order one cup smaller.
        if (Random.Range(0, 100) > 75)
        {
            random = 1;
        }

        int order = (manager.curOrder - random);

        // The first press takes cups from the gallons in order, spilling over; an order of 3 with
        // stock 1,5,0 leaves 0,3,0. The second press pays for the cups taken.
        if (!collected)
        {
            taken = order;
            for (int a = 0; a < 3; a++)
            {
                if (order > 0)
                {
                    if (manager.menu.recipe.gallonValue[a] - order >= 0)
                    {
                        manager.menu.recipe.gallonValue[a] -= order;
                        order = 0;
                    }
                    else
                    {
                        order -= manager.menu.recipe.gallonValue[a];
                        manager.menu.recipe.gallonValue[a] = 0;
                    }
                }
            }
            // taken ends up as the cups actually removed. For an order of 3 with stock 1,1,0,
            // order is left at 1 and taken is 2.
            taken -= order;
        }
        else
        {
            // Pays cupCost for each cup removed on the first press.
            manager.money += taken * manager.cupCost;
        }
    }

    /// <summary>
    /// Resets every trip flag and places the car just off the edge it drives away from. Setting
    /// returning lets it park and show the button when it reaches the centre.
    /// </summary>
    public void Call()
    {
        active = true;
        returning = true;
        collected = false;
        driving = true;
        outForDelivery = false;
        arrived = false;
        transform.position = new Vector3(1.4f * -drivingDir, -0.46f, transform.position.z);
    }

    public void OpenUpgrade()
    {
        manager.delivery.OpenUpgrade();
    }

    /// <summary>
    /// Id 0 shows the side decal, 1 shows the topper, and any other id sets the faster
    /// drivingSkills used by the offscreen wait.
    /// </summary>
    public void Upgrade(int id)
    {
        if (id == 0)
        {
            sideDecal.SetActive(true);
        }
        else if (id == 1)
        {
            topper.SetActive(true);
        }
        else
        {
            drivingSkills = 1.75f;
        }
    }
}

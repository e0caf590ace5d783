/*
 * Destroys its game object once 45000 units of general.dTime have passed, giving the effect a
 * fixed lifetime on the game clock.
 */
using UnityEngine;

public class ParticlesInWorld : MonoBehaviour
{
    GameObject manager;
    public General general;
    public ManageSound manageSound;

    float duration;


    void Awake()
    {
        manager = GameObject.FindGameObjectWithTag("Manager");
        general = manager.GetComponent<General>();
        manageSound = general.manageSound;
        duration = 45000;
    }

    void Update()
    {
        duration -= general.dTime;
        if (duration <= 0)
        {
            Destroy(gameObject);
        }
    }
}

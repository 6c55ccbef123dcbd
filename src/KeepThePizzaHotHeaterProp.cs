/*
 * Warms the pizza while the player stays inside this object's trigger. Start takes the mechanic
 * from the current level, logging an error if the level is of another type. Each OnTriggerStay
 * with a player-tagged collider asks the mechanic to warm.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Game/Keep the Pizza Hot Heater")]
public class KeepThePizzaHotHeaterProp : MonoBehaviour
{
    KeepThePizzaHotChallengeLevel _keepThePizzaHotChallengeLevel;

    KeepThePizzaHotMechanic _keepThePizzaHotMechanic;
    
    void Start()
    {
        KeepThePizzaHotChallengeLevel keepThePizzaHotChallengeLevel = GamePlayLevel.instance as KeepThePizzaHotChallengeLevel;
        
        if (keepThePizzaHotChallengeLevel)
        {
            _keepThePizzaHotMechanic = keepThePizzaHotChallengeLevel.keepThePizzaHotMechanic;
        }
        else
        {
            Debug.LogError("This script can only be attached to objects in the 'Keep the Pizza Hot Challenge' level.");
        }
    }

    /// <summary>
    /// The mechanic clears its warming flag on every Update, so warming only lasts while trigger
    /// contact keeps being reported.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.tag == Game.instance.playerTag)
        {
            _keepThePizzaHotMechanic.WarmPizza();
        }
    }
}

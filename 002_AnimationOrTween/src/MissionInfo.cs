/*
 * Carries a SingleEventController.Info value on its GameObject and has no behavior of its own.
 */
using UnityEngine;

public class MissionInfo : MonoBehaviour {
    public SingleEventController.Info _Info;
}

/*
 * Exposes a SingleEventController.SceneInfo value on a scene object.
 */
using UnityEngine;

public class StageInfo : MonoBehaviour
{
    public SingleEventController.SceneInfo _Info;


}

using UnityEngine;

public class AnimationFloat : MonoBehaviour
{
    public AnimationCurve aniCurve;

    public Vector3 tarpos;
    // Use this for initialization
    void Start()
    {
        // Runs the same position update both on a repeating timer and every frame.
        InvokeRepeating("AnimatPos", 0, 0.05f);
    }

    // Update is called once per frame
    void Update()
    {
        AnimatPos();
    }

    void AnimatPos()
    {
        tarpos = transform.localPosition;
        // Only local y follows the curve, offset 2 seconds into it; x and z stay as they are.
        tarpos.y = aniCurve.Evaluate(Time.time + 2);
        transform.localPosition = tarpos;
    }

    void OnDestroy()
    {
    }
}

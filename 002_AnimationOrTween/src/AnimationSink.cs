/*
 * Sinks the object once it is enabled. Each frame its height follows one curve, and its X and Z
 * tilt follow two others, each with a random sign. The yaw it had at enable time is held.
 */
using System;

using UnityEngine;

public class AnimationSink : MonoBehaviour
{
    public AnimationCurve aniCurve;
    public AnimationCurve aniRotX;
    public AnimationCurve aniRotZ;
    
    private Vector3 tarpos;
    private Quaternion rot;

    private float timer;
    private float yAngle;

    private int dirx;
    private int dirz;

    private bool bSink;

    // Update is called once per frame
    void Update()
    {
        if (bSink == false)
            return;
        timer += Time.deltaTime ;
        tarpos = transform.localPosition;
        tarpos.y = aniCurve.Evaluate(timer);

        rot = Quaternion.Euler(aniRotX.Evaluate(timer) * dirx, yAngle, aniRotZ.Evaluate(timer) * dirz);

        transform.localPosition = tarpos;
        transform.rotation = rot;
        
    }


    void OnEnable()
    {
        // Integer Range(0, 2) yields 0 or 1, which the next lines map to -1 or 1 for each axis.
        dirz = UnityEngine.Random.Range(0, 2);
        dirx = UnityEngine.Random.Range(0, 2);
        dirx = ((dirx % 2 == 1) ? 1 : -1);
        dirz = ((dirz % 2 == 1) ? 1 : -1);
        yAngle = transform.eulerAngles.y;
        timer = 0f;
        bSink = true;
    }
}

/*
 * Moves a camera transform after a target in LateUpdate, in one of three modes. In battle view it
 * eases toward the "pos" and "rot" children of a turret given to SetTarTurret. For a target on the
 * player's own team it orbits behind at distance with a yaw offset from slipviewport, but only
 * after RotateToNorPos has finished and set bCanFollow. Any other target is followed from a fixed
 * 110 units back. setFollowTarget must run before SetTarTurret, since EnterBattleMode reads
 * mTarget. Each frame also eases a tipped target upright and applies any shake started by shake().
 */
using System.Collections;
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    private float followDelay;
    private float followSpeed = 0.5f;

    protected Transform mTarget;

    protected Transform mTargetCamTrans = null;

    public Transform cameraTran;

    protected bool mFollowEnd = true;
    protected float mFollowDelay = 0.0f;

    private Vector3 originPosition = Vector3.zero;
    private Quaternion originRotation = Quaternion.identity;
    private float shake_decay;
    private float shake_intensity;

    private Transform tarTurret;
    private bool battleView;
    public bool BattleView
    {
        get { return battleView; }
    }
    public float posLerpRate = 2;
    public float rotLerpRate = 2;
    public float rotRate = 0.002f;
    private Transform posTran;
    private Transform rotTran;

    public Transform norPosTran;



    public static SmoothFollow i;
    private bool bMainPlayer;
    private bool bHaveFollowed = false;
    public Vector3 lastPos;

    void Awake()
    {
        i = this;
        // Dragging a full screen width adds 180 degrees of yaw; on a 1280-pixel screen that is
        // 0.140625 degrees per pixel.
        deltaStep = 180f / Screen.width;
    }
    void Start()
    {
        mTarget = null;
        mTargetCamTrans = null;
        mFollowDelay = 0.0f;
        mFollowEnd = true;

        // While disabled, LateUpdate does not run, so nothing follows until enabled is set true
        // again.
        this.enabled = false;
    }

    /// <summary>
    /// The turret needs children named "pos" and "rot"; battle view lerps toward them every frame.
    /// </summary>
    public void SetTarTurret(Transform target)
    {

        tarTurret = target;
        posTran = tarTurret.Find("pos");
        rotTran = tarTurret.Find("rot");
        EnterBattleMode();
    }

    public void ExitBattleMode()
    {
        // Started by name so that EnterBattleMode can stop it with
        // StopCoroutine("RotateToNorPos"); once free follow is on, it is not restarted.
        if (!bCanFollow)
        {
            StartCoroutine("RotateToNorPos");
        }
        battleView = false;
        PlayMusic.i.PlayHOF3Sound();
    }

    private void EnterBattleMode()
    {
        if (!bCanFollow)
        {
            // Stops a pending rotate-back so it cannot set bCanFollow during battle.
            StopCoroutine("RotateToNorPos");
        }
        if (!battleView)
        {
            // Sound 7 plays only on the change into battle, while sound 8 plays on every call.
            PlayChineseSound.i.PlayBattleSound(7);
            
        }
        battleView = true;
        // Clearing bCanFollow makes the next ExitBattleMode start RotateToNorPos again.
        bCanFollow = false;
        lastPos = mTarget.position;
        PlayMusic.i.StopHOFAudioSource();
        PlayChineseSound.i.PlayBattleSound(8);

    }

    public Transform getFollowTarget()
    {
        return this.mTarget;
    }

    public float distance = 0;
    public float angleX;
    public void setFollowTarget(Transform trans)
    {
        distance = 0;
        this.mTarget = trans;
        // A null target clears the follow; the camera then stays where it is.
        if (mTarget == null)
            return;
        norPosTran = mTarget.Find("body/CameraPos");
        // Free follow waits for RotateToNorPos again, which sets the distance for the new target.
        bCanFollow = false;
        ExitBattleMode();
        lastPos = mTarget.position;
        // Places this object's transform 300 units behind the target and 3 * h above it (30 with h
        // = 10), then faces it.
        transform.position = mTarget.position - mTarget.forward * 300 + Vector3.up * h * 3;
        transform.LookAt(mTarget);
        bHaveFollowed = false;
        // bMainPlayer chooses the orbit mode for own-team targets and the fixed-distance mode for
        // the rest.
        if (GameMaster.Instance.checkPlayerTeam(mTarget) == PlayerTeam.Self)
        {
            bMainPlayer = true;
        }
        else
        {
            bMainPlayer = false;
        }
    }
    private float deltaStep;
    private bool bCanFollow;
    protected void smoothFollow()
    {
        if (mTargetCamTrans == null)
            return;

        Vector3 camTargetPos = mTargetCamTrans.position;

        RaycastHit hit;
        if (Physics.Raycast(camTargetPos + Vector3.up * 1000, Vector3.down, out hit, 3000))
        {
            if (camTargetPos.y <= hit.point.y)
            {
                if (hit.transform.tag.StartsWith("GroundLand"))
                {
                    camTargetPos.y = hit.point.y + 1;
                }
                else if (!hit.transform.name.Contains("Plant") && !hit.transform.name.Contains("Tree") )
                {
                    camTargetPos = Vector3.Lerp(transform.position, mTargetCamTrans.GetChild(0).position, Time.deltaTime);
                    print(hit.transform.name);
                }
            }
        }

        //视角过近物体检测
        if (mTarget && Physics.Linecast(mTarget.position + mTarget.up * 3 - mTarget.forward, camTargetPos, out hit, 1))
        {
            if (hit.transform && !hit.transform.tag.StartsWith("GroundLand") && !hit.transform.name.Contains("Plant") && !hit.transform.name.Contains("Tree"))
            {
                //主角的特殊表现
                if (GameMaster.Instance.getMainPlayer() == mTarget)
                {
                    Vector3 pos = mTargetCamTrans.position;
                    Vector3 desPos = hit.point;
                    if (hit.point.y < pos.y)
                    {
                        desPos = new Vector3(hit.point.x, pos.y - 1, hit.point.z);//-1调节离墙大小
                    }

                    camTargetPos = Vector3.Lerp(transform.position, desPos, Time.deltaTime);
                }
                else
                {
                    camTargetPos = mTargetCamTrans.GetChild(0).position;
                }
            }
        }

        if (transform.position != camTargetPos)
        {
            if (mFollowDelay <= followDelay)

                mFollowEnd = false;
        }

        if (mFollowEnd)
            return;

        if (mFollowDelay >= followDelay)
        {
            transform.position = Vector3.Lerp(transform.position, camTargetPos, followSpeed);

            transform.rotation = Quaternion.Lerp(transform.rotation, mTargetCamTrans.rotation, followSpeed);

            if (transform.position == camTargetPos)
            {
                mFollowEnd = true;
                mFollowDelay = 0f;
                return;
            }
        }

        mFollowDelay += Time.deltaTime;
    }


    public int moveMode;
    public Vector3 deltaAngle=Vector3.zero;
    public float moveForDis = 100;
    public float moveBackDis = -50;
    public float stopDis = 75;
    public float h = 10;
    public float rate = 0.8f;
    public float height = 20;

    private void smoothFollow2()
    {
        if (mTarget == null)
            return;
        #region 玩家状态摄像机逻辑
        if (this.battleView)
        {

            // The lerp factor scales with frame time: at 60 fps with posLerpRate 2 the camera
            // covers about 3.3% of the remaining gap each frame.
            cameraTran.position = Vector3.Lerp(cameraTran.position, posTran.position, Time.deltaTime * posLerpRate);
            cameraTran.rotation = Quaternion.Lerp(cameraTran.rotation, rotTran.rotation, Time.deltaTime * rotLerpRate);
        }
        #endregion
        else
        {
            if (bMainPlayer)
            {
                #region 正常状态自由视角
                // Until RotateToNorPos sets bCanFollow, the main player's camera is left where it
                // is.
                if (bCanFollow)
                {
                    Vector3 angle = mTarget.localEulerAngles;
                    angle.x = angleX;
                    if (moveMode != 0)//移动时降低误差
                    {
                        // While moving, the drag offset decays toward zero and the turn uses
                        // rotRate * 0.02 (0.00004 by default); when standing still, the offset is
                        // kept and the turn takes 0.1 of the gap each frame.
                        deltaAngle = Vector3.Lerp(deltaAngle, Vector3.zero, Time.deltaTime * 10);
                        cameraTran.rotation = Quaternion.Lerp(cameraTran.rotation, Quaternion.Euler(angle + deltaAngle)
                                                              , rotRate * 0.02f);//每帧缓慢转到停止
                    }
                    else {
                        cameraTran.rotation = Quaternion.Lerp(cameraTran.rotation, Quaternion.Euler(angle + deltaAngle)
                                                             , 0.1f);//静止操作时立刻到停止
                    }
                  
                    
                    // Position follows from the rotation: with distance 75, h 10 and the camera
                    // facing +z, it sits 75 units behind the target on z and 10 above.
                    Vector3 pos = mTarget.position-cameraTran.rotation*Vector3.forward * distance + Vector3.up*h;
               
                        
                    cameraTran.position = pos;
                }
                #endregion
            }
            else
            {
                #region 非主角状态
                // Pitch is replaced by angleX, and the distance is fixed at 110 rather than the
                // distance field.
                Vector3 angle = mTarget.localEulerAngles;
                angle.x = angleX;
                cameraTran.rotation = Quaternion.Lerp(cameraTran.rotation, Quaternion.Euler(angle), 0.1f);
                cameraTran.position = mTarget.position - cameraTran.rotation * Vector3.forward * 110 + Vector3.up * h;
                #endregion

            }
        }
    }

    public void slipviewport(Vector3 offset)
    {
        // Only the horizontal drag counts; any pitch offset is cleared to zero.
        deltaAngle.y += offset.x*deltaStep ;
        deltaAngle.x = 0;
    }
    IEnumerator RotateToNorPos()
    {
        // Frame time is sampled once, so the step is fixed: at 60 fps it is about 0.0083, giving
        // about 120 frames before timer reaches 1.
        float deltaTime = Time.deltaTime*0.5f;
        Vector3 curAngle = mTarget.localEulerAngles;
        curAngle.x = angleX;
        // The goal rotation is captured once at the start, while the goal position is recomputed
        // every frame from the moving target.
        Quaternion tarRot = Quaternion.Euler(curAngle);
        float timer = 0;
        distance = 75;
        
      
        while (timer < 1)
        {
           
            Vector3 tarPos = mTarget.position-tarRot*Vector3.forward * (distance) + Vector3.up * h;
            // timer doubles as the lerp factor, so the pull toward the goal grows from 0 to nearly
            // full by the end.
            cameraTran.position = Vector3.Lerp(cameraTran.position, tarPos, timer);
            cameraTran.rotation = Quaternion.Lerp(cameraTran.rotation, tarRot,0.1f);

            timer += deltaTime;
            yield return 0;
        }
        
        // Only now does the orbit in smoothFollow2 take over for the main player.
        bCanFollow = true;
        
        yield return 0;

    }

    void LateUpdate()
    {
        // Order matters: the follow sets the camera first, and the shake is applied on top of it
        // afterwards.
        smoothFollow2();
        checkunder();
        Shaking();
    }
    private void checkunder()
    {
        if (mTarget == null)
            return;

        Vector3 rot = mTarget.transform.localRotation.eulerAngles;

        // eulerAngles run from 0 to 360, so this fires when roll leaves ±20 degrees or pitch
        // leaves ±30, e.g. z = 25 or z = 335 triggers but z = 345 does not.
        if ((rot.z > 20 && rot.z < 340) || (rot.x > 30 && rot.x < 330))
        {
            // Easing toward identity also pulls the target's yaw back toward zero.
            mTarget.localRotation = Quaternion.Lerp(mTarget.localRotation, Quaternion.identity, Time.deltaTime);
        }
    }

    public void shake()
    {
        originPosition = transform.position;
        originRotation = transform.rotation;
        // At 0.05 decaying by 0.002 each frame, the shake lasts about 25 frames.
        shake_intensity = .05f;
        shake_decay = 0.002f;
    }

    void Shaking()
    {
        if (shake_intensity > 0)
        {
            originPosition = transform.position;
            originRotation = transform.rotation;

            // Position jitters within a sphere of the current intensity, and each quaternion
            // component moves by up to ±0.2 of it.
            transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
            transform.rotation = new Quaternion(
                originRotation.x + Random.Range(-shake_intensity, shake_intensity) * .2f,
                originRotation.y + Random.Range(-shake_intensity, shake_intensity) * .2f,
                originRotation.z + Random.Range(-shake_intensity, shake_intensity) * .2f,
                originRotation.w + Random.Range(-shake_intensity, shake_intensity) * .2f);
            shake_intensity -= shake_decay;
        }
    }

}

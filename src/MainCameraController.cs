/*
 * Keeps a chase camera behind the player's character and runs the opening countdown shot. Awake
 * sets up cameras for the performance tier and builds the fade curve. The GameOpenningStart event
 * starts a coroutine that drives the countdown and swings the camera around the target, while
 * FixedUpdate feeds the curve to MCameraFade. GameStart ends the shot and moves the Player layer
 * from the scene camera to this one. FixedUpdate works out tmpPos from the character's speed and
 * tilt, and LateUpdate lifts it clear of the racetrack; both need target set.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MainCameraController : MonoBehaviour
{
    /// <summary>
    /// Damped camera yaw minus target yaw, refreshed every FixedUpdate.
    /// </summary>
    public float relativeAngle;
    public float lerpRatio = 0.5f;
	public Transform target;
    public float minDistance = 2f;
    public float maxDistance = 3f;
    public float minHeight = 1f;
    public float maxHeight = 2f;
    /// <summary>
    /// World-space offset added to the target position for LookAt.
    /// </summary>
    public Vector3 lookAtPointAjust = Vector3.zero;
    public float heightDamping = 2f;
    public float rotationDamping = 3f;
    public float speedRatio;
    public float distance;
    public float distance2Target;
    /// <summary>
    /// Maps the gap between wanted and current height to the height damping rate, so the curve
    /// decides how fast a large gap closes.
    /// </summary>
    public AnimationCurve heightDampingCurve;
    /// <summary>
    /// Extra yaw in degrees around the target, added only while the opening shot runs.
    /// </summary>
    public float angleAroundYAxis;
    bool isGameOpenningStart;
    public CharacterContainer charContainer;

    /// <summary>
    /// Rebuilt in Awake, so any value set in the inspector is replaced.
    /// </summary>
    public AnimationCurve alphaCurve;
    private MCameraFade cameraFade;
    float fadeTime = 0.5f;
    float showTimeAfterFade = 1.1f;
    float startTime;
    bool canFadeCamera;
    public DG.Tweening.Ease ease = DG.Tweening.Ease.Linear;

    /// <summary>
    /// Each set shifts the limits by a fixed step, so true and false must alternate: minDistance 2
    /// and maxDistance 3 become 3 and 4 on true and return to 2 and 3 on false, while true twice
    /// raises them twice.
    /// </summary>
    public bool IsGliding
    {
        set 
        {
            isGliding = value;

            if (isGliding)
            {
                minHeight += 0.2f;
                maxHeight += 0.2f;
                minDistance += 1;
                maxDistance += 1;
            }
            else
            {
                minHeight -= 0.2f;
                maxHeight -= 0.2f;
                minDistance -= 1;
                maxDistance -= 1;
            }
        }
    }
    Camera sceneCamera;
    bool isGliding;
    float[] layerCullingDistances;

    void Awake()
    {
		Debug.LogWarning("MainCam Awake");
        this.isGameOpenningStart = false;
        // Runs in Awake so the cameras are configured before any Start.
        this.SetLayerCullDistances();
        // With fadeTime 0.5 and showTimeAfterFade 1.1 the keys are (0,0), (1.1,0), (1.6,1),
        // (2.1,0), (3.2,0), (3.7,1), (4.2,0): two fades up to full and back.
        this.alphaCurve = new AnimationCurve(new Keyframe[]{
            new Keyframe(0.0f, 0.0f), 
            new Keyframe(this.showTimeAfterFade, 0.0f), 
            new Keyframe(this.fadeTime + this.showTimeAfterFade, 1.0f),
            new Keyframe(this.fadeTime * 2.0f + this.showTimeAfterFade, 0.0f),
            new Keyframe(this.fadeTime * 2.0f + this.showTimeAfterFade * 2.0f, 0.0f),
            new Keyframe(this.fadeTime * 3.0f + this.showTimeAfterFade * 2.0f, 1.0f),
            new Keyframe(this.fadeTime * 4.0f + this.showTimeAfterFade * 2.0f, 0.0f)
        });
    }

	void Start(){
        this.cameraFade = this.GetComponent<MCameraFade>();
        if (!this.charContainer)
        {
            this.charContainer = MainSceneContainer.Instance.GetCharContainer("Player");
        }
	}

    /// <summary>
    /// Layers 17 and 18 get a cull distance of 200; every other entry stays 0, which Unity treats
    /// as using the far clip plane. Higher tiers fall back to the low-tier setup if the scene
    /// camera prefab fails to load.
    /// </summary>
    void SetLayerCullDistances()
    {
        this.layerCullingDistances = new float[32];
        int main_index = 17;
        int other_index = 18;
        this.layerCullingDistances[main_index] = 200f;
        this.layerCullingDistances[other_index] = 200f;
        if (PerformManager.IsLowPerform() || PerformManager.IsWorstPerform() || PerformManager.IsUnderMiddlePerform())
        {
			Debug.LogWarning("Low");
            this.InitLowPerformCamera();
        }
        else
        {
			Debug.LogWarning("High");
            GameObject go = Instantiate(Resources.Load("Camera/SceneCamera")) as GameObject;
            if (!go)
            {
                Debug.LogWarning("camObj is null");
                this.InitLowPerformCamera();
                return;
            }
            go.transform.parent = this.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            this.sceneCamera = go.camera;
            this.InitHighPerformCamera();
        }
    }

    /// <summary>
    /// This camera alone draws every layer out to 5000 units, with the per-layer limits from the
    /// array.
    /// </summary>
    void InitLowPerformCamera()
    {
        this.camera.cullingMask = -1;
        this.camera.layerCullDistances = this.layerCullingDistances;
        this.camera.clearFlags = CameraClearFlags.SolidColor;
        this.camera.farClipPlane = 5000;
    }

    /// <summary>
    /// The child camera draws the world and the Player layer out to 5000 with the same field of
    /// view, while this camera draws nothing for now and stops at 200. The &amp; 31 keeps the shift
    /// in range, so an unknown layer name (-1) maps to layer 31.
    /// </summary>
    void InitHighPerformCamera()
    {
        this.sceneCamera.layerCullDistances = this.layerCullingDistances;
        this.sceneCamera.clearFlags = CameraClearFlags.SolidColor;
        this.sceneCamera.fieldOfView = this.camera.fieldOfView;
        this.sceneCamera.cullingMask |= 1 << (LayerMask.NameToLayer("Player") & 31);
        this.sceneCamera.farClipPlane = 5000f;

        this.camera.cullingMask = 0;
        this.camera.farClipPlane = 200f;
        this.camera.clearFlags = CameraClearFlags.Depth;
    }

    /// <summary>
    /// Resets to a fixed world position with zero rotation.
    /// </summary>
    public void Init()
    {
        this.transform.position = new Vector3(-1f, 171f, -688f);
        this.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Handlers added here are removed in OnDisable, so a disabled camera receives no game events.
    /// </summary>
    void OnEnable()
    {
        this.isGameOpenningStart = false;
        GameEventManager.GameOpenningStart += this.GameOpenningStart;
        GameEventManager.GameStart += this.GameStart;
    }

    void OnDisable()
    {
        GameEventManager.GameOpenningStart -= this.GameOpenningStart;
        GameEventManager.GameStart -= this.GameStart;
    }

    void GameOpenningStart()
    {
        this.canFadeCamera = true;
        // The fade curve counts from here, with the countdown's angle cuts.
        this.startTime = Time.time;

        // At a 0.02 s step, 900 times deltaTime gives 18, which LerpAngle clamps to 1, so each
        // angle jump in the countdown becomes a hard cut.
        this.rotationDamping = 900;
        this.isGameOpenningStart = true;
        StartCoroutine(this.ChangeCameraRotation());
    }

    /// <summary>
    /// Waits for the end of the frame, clears the extra yaw and raises GameOpenningOver.
    /// </summary>
    IEnumerator DelayGameOpenningOver()
    {
        yield return new WaitForEndOfFrame();
        this.angleAroundYAxis = 0;
        GameEventManager.TriggerGameOpenningOver();
    }

    /// <summary>
    /// The cuts come at 0, 1.6 and 3.7 seconds after the fade clock starts, with CountDown(0) at
    /// 5.8 and GameOpenningOver at 6.1. The cuts at 1.6 and 3.7 land on the full-alpha peaks of
    /// alphaCurve. Each cut sets a new angle, then tweens it 20 degrees further.
    /// </summary>
    IEnumerator ChangeCameraRotation()
    {
        MainSceneContainer.Instance.CountDown(3);
        this.angleAroundYAxis = 130;
        DG.Tweening.DOTween.To(() => this.angleAroundYAxis, x=> this.angleAroundYAxis = x, 150, showTimeAfterFade).SetEase(this.ease);
        yield return new WaitForSeconds(showTimeAfterFade + fadeTime);

        MainSceneContainer.Instance.CountDown(2);
        angleAroundYAxis = 220;
        DG.Tweening.DOTween.To(() => this.angleAroundYAxis, x => this.angleAroundYAxis = x, 240, showTimeAfterFade + fadeTime/2).SetEase(this.ease);
        yield return new WaitForSeconds(showTimeAfterFade + fadeTime * 2);

        MainSceneContainer.Instance.CountDown(1);
        angleAroundYAxis = 340;
        DG.Tweening.DOTween.To(() => this.angleAroundYAxis, x => this.angleAroundYAxis = x, 360, showTimeAfterFade + fadeTime/2).SetEase(this.ease);
        yield return new WaitForSeconds(showTimeAfterFade + fadeTime * 2);

        MainSceneContainer.Instance.CountDown(0);
        yield return new WaitForSeconds(0.3f);
        GameEventManager.TriggerGameOpenningOver();
    }

    /// <summary>
    /// Clears the fade, drops rotation damping to 1 so the camera swings back behind the target
    /// gradually, and ends the extra yaw.
    /// </summary>
    void GameStart()
    {
        this.cameraFade.SetFadeTexAlpha(0f);
        this.cameraFade.FadeOver();
        this.canFadeCamera = false;

        this.rotationDamping = 1;
        this.angleAroundYAxis = 0f;
        this.isGameOpenningStart = false;
        // Low tiers return here because sceneCamera only exists on the higher tiers, and only
        // where its prefab loaded.
        if (PerformManager.IsLowPerform() || PerformManager.IsWorstPerform() || PerformManager.IsUnderMiddlePerform() || !this.sceneCamera)
        {
            return;
        }
        // Widens the scene camera to 90 degrees over 5 seconds, then draws the Player layer with
        // this camera instead.
        DG.Tweening.DOTween.To(()=>this.sceneCamera.fieldOfView, x=> this.sceneCamera.fieldOfView = x, 90, 5).SetEase(DG.Tweening.Ease.Linear);
        this.sceneCamera.cullingMask &= ~(1 << (LayerMask.NameToLayer("Player") & 31));
        this.camera.cullingMask |= 1 << (LayerMask.NameToLayer("Player") & 31);
    }

    void FixedUpdate()
    {
        if(this.canFadeCamera)
        {
            // Time since GameOpenningStart indexes the fade curve.
            this.cameraFade.SetFadeTexAlpha(alphaCurve.Evaluate(Time.time - this.startTime));
        }
        if(!this.target)
        {
            return;
        }
        // Fraction of top speed, such as 0 at rest and 1 at maxForwardSpeed; needs charContainer,
        // which Start fills in.
        this.speedRatio = this.charContainer.charCtrl.CurrForwardSpeed / this.charContainer.charCtrl.maxForwardSpeed;

        this.wantedRotationAngle = this.target.eulerAngles.y;
        if(this.isGameOpenningStart)
        {
            this.wantedRotationAngle += this.angleAroundYAxis;
        }
        this.currentRotationAngle = this.transform.eulerAngles.y;
        // LerpAngle takes the shorter way around 360 degrees, so a wanted yaw of 350 from 10 turns
        // back through 0.
        this.currentRotationAngle = Mathf.LerpAngle(this.currentRotationAngle, this.wantedRotationAngle, this.rotationDamping * Time.deltaTime);
        this.relativeAngle = this.currentRotationAngle - this.target.eulerAngles.y;

        this.currentRotation = Quaternion.Euler(0f, this.currentRotationAngle, 0f);

        // Only half the ratio is used, so with min 2 and max 3 the distance is 2 at rest and 2.5
        // at top speed; the clamp below catches negative speeds.
        this.distance = this.speedRatio / 2 * (this.maxDistance - this.minDistance) + this.minDistance;
        if (this.distance < this.minDistance){
            this.distance = this.minDistance;
        }

        this.tmpPos = Vector3.zero;
        // The camera either sits distance behind the damped yaw, or eases toward a point distance
        // along world -Z from the target by lerpRatio times deltaTime per step.
        if(CommonContainer.Constants.CameraRotateAlongCharacter)
        {
            this.tmpPos = this.target.position - this.currentRotation * Vector3.forward * this.distance;
        }
        else
        {
            this.tmpPos = Vector3.Lerp(this.transform.position, this.target.position - Vector3.forward * this.distance, this.lerpRatio*Time.deltaTime);
            // At the target's height, as above: the current height is added below.
            this.tmpPos.y = this.target.position.y;
        }
        // Uses the full ratio, unlike distance: with min 1 and max 2 the base height runs from 1
        // to 2. heightOfAngle adds distance times the tangent of the target's tilt from world up,
        // so 10 degrees at distance 2.5 adds about 0.44.
        this.wantedHeight = this.speedRatio * (this.maxHeight - this.minHeight) + this.minHeight;
        this.heightOfAngle = this.distance * Mathf.Tan(Vector3.Angle(Vector3.up, this.target.up) * Mathf.Deg2Rad);
        this.wantedHeight += this.heightOfAngle;

        // Height of the camera above the target, the same frame of reference as wantedHeight.
        this.currentHeight = this.transform.position.y - this.target.position.y;
        
        this.heightDamping = this.heightDampingCurve.Evaluate(Mathf.Abs(this.wantedHeight - this.currentHeight));

        this.currentHeight = Mathf.Lerp(this.currentHeight, this.wantedHeight, this.heightDamping * Time.deltaTime);

        // Keeps the height within minHeight to maxHeight above the tilt term.
        if(this.currentHeight < this.heightOfAngle + this.minHeight){
            this.currentHeight = this.heightOfAngle + this.minHeight;
        }
        if(this.currentHeight > this.heightOfAngle + this.maxHeight){
            this.currentHeight = this.heightOfAngle + this.maxHeight;
        }
        this.tmpPos += new Vector3(0, this.currentHeight, 0);
        // Any added height pushes the offset past distance, so it is scaled back along the same
        // direction: 2.5 behind and 1.5 up (length 2.92) becomes about 2.14 behind and 1.29 up.
        if((this.tmpPos - this.target.position).sqrMagnitude > this.distance * this.distance)
        {
            this.tmpPos = this.target.position + (this.tmpPos - this.target.position).normalized * this.distance;
        }
        this.transform.position = this.tmpPos;
        this.transform.LookAt(this.target.position + this.lookAtPointAjust);
    }

    void LateUpdate()
    {
        // No position was worked out without a target.
        if(!this.target)
        {
            return;
        }
        RaycastHit hit;
        Vector3 anchor = this.charContainer.transform.position;
        Vector3 axis = Vector3.down;
        LayerMask raceTrackLayer = 1 << LayerMask.NameToLayer("Racetrack");
        // Casts down up to 100 units against the Racetrack layer only; a camera 0.2 above the
        // track is lifted 0.3 to sit 0.5 above it.
        if (Physics.Raycast(this.transform.position, Vector3.down, out hit, 100f, raceTrackLayer))
        {
            float dis = (this.transform.position - hit.point).magnitude;
            if (dis < 0.5f)
            {
                this.tmpPos += new Vector3(0, 0.5f - dis, 0);
            }
        }
        this.transform.position = this.tmpPos;
    }


    /// <summary>
    /// Read and written only by TargetDiffLogger.
    /// </summary>
    private Vector3 prevPos;
    private float prevYAngle;
    
    float currentRotationAngle;
    float wantedRotationAngle;
    Quaternion currentRotation;

    /// <summary>
    /// FixedUpdate writes this, and LateUpdate lifts and applies it.
    /// </summary>
    Vector3 tmpPos;
    float wantedHeight, heightOfAngle, currentHeight;

    /// <summary>
    /// Logs how far the target moved along its own up axis and how much its yaw changed since the
    /// last call, then stores the current values for the next call.
    /// </summary>
    void TargetDiffLogger()
    {
        float posDiff = Vector3.Dot(this.target.position - prevPos, this.target.up);
        Debug.LogWarning("posDiff: " + posDiff);
        Debug.LogWarning("angleDiff: " + (this.target.eulerAngles.y - prevYAngle));
        prevPos = this.target.position;
        prevYAngle = this.target.eulerAngles.y;
    }
}

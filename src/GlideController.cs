/*
 * Drives gliding through physics. Each FixedUpdate pushes the rigidbody toward targetVelocity.
 * GlideIdle, GlideUp, GlideLeft and GlideRight set that target, the status and the roll of the
 * inner object. The climb speed is re-sampled from glideUpSpeedCurve after each push. Start
 * resolves the tail, inner, board and glider objects, then hides the glider and parents it under
 * the inner object so it tilts with the roll.
 */
using UnityEngine;

public class GlideController : MonoBehaviour
{
    /// <summary>
    /// Resolved in Start from the root object's name, so FixedUpdate and the turning methods depend
    /// on Start having run.
    /// </summary>
    private CharacterContainer charCtnr;

    private enum GlideStatus
    {
        Idle,
        Up,
        Left,
        Right,
        None,
    }
    private Transform charTail;
    public GameObject innerObj;
    public GameObject boardObj;
    public GameObject gliderObj;
    private bool isGliding;
    public AnimationCurve glideUpSpeedCurve;
    private Vector3 forwardVelo;
    private Vector3 targetVelocity = Vector3.zero;
    /// <summary>
    /// Only Up lets FixedUpdate apply an upward velocity change; None is the value before any Glide
    /// method is called.
    /// </summary>
    private GlideStatus currStatus = GlideStatus.None;

    public float heightLimit = 15f;
    public float currHeight = 8f;
    public float heightLerpSpeed = 0.5f;
    public float glideUpSpeed = 15f;
    private float forwardSpeed = 45f;
    public float turningSpeed = 20f;
    public float turningLerpSpeed = 1f;
    private float preGlideSpeed = 90f;

    public bool IsGliding
    {
        get { return isGliding; }
        set { isGliding = value; }
    }
    void Start()
    {
        charCtnr = MainSceneContainer.Instance.GetCharContainer(transform.root.name);
        if (!charTail)
        {
            charTail = charCtnr.charCtrl.charTail;
        }
        if (!innerObj)
        {
            innerObj = transform.Find("RollContainer").gameObject;
        }
        if (!gliderObj)
        {
            gliderObj = transform.Find("Glider").gameObject;
        }
        gliderObj.SetActiveRecursively(false);
        if (!boardObj)
        {
            boardObj = innerObj.transform.GetChild(0).Find("Bip001/Dummy001").gameObject;
        }
        gliderObj.transform.parent = innerObj.transform;
    }

    void FixedUpdate()
    {
        // Physics is skipped once the character is finished, or whenever its main state is
        // anything other than None, such as InAir or OnGround.
        if (charCtnr.IsFinished
            || charCtnr.CurrMainState != CharacterContainer.MainState.None)
        {
            return;
        }
        // Applying the whole difference as a VelocityChange matches the target in one step; e.g.
        // target (0,0,45) against current (0,-3,40) gives a change of (0,3,5).
        Vector3 velocityChange = targetVelocity - rigidbody.velocity;
        // Outside Up the positive vertical part is dropped, so in that example only (0,0,5) is
        // applied and the body keeps its downward speed.
        if (currStatus != GlideStatus.Up && velocityChange.y > 0f)
        {
            velocityChange.y = 0;
        }
        rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
        CheckHeight();
    }
    public void CheckHeight()
    {
        currHeight = charCtnr.charCtrl.heightFromGround;
        // The curve is sampled at the height above the limit: at height 20 with heightLimit 15 it
        // is evaluated at 5, and below the limit at a negative value.
        glideUpSpeed = glideUpSpeedCurve.Evaluate(charCtnr.charCtrl.heightFromGround - heightLimit);
    }
    public void GlideIdle()
    {
        currStatus = GlideStatus.Idle;
        forwardVelo = transform.forward * forwardSpeed;
        targetVelocity = forwardVelo;
        innerObj.transform.localRotation = Quaternion.Lerp(
           innerObj.transform.localRotation,
           CommonContainer.Constants.InnerObjInitialRotation,
           turningLerpSpeed * Time.deltaTime);
        // While moving, the body's up axis is slerped toward world up at five times deltaTime per
        // call, levelling it out.
        if (rigidbody.velocity.magnitude > 0f)
        {
            transform.rotation = Quaternion.Slerp(
                transform.rotation,
                Quaternion.FromToRotation(transform.up, Vector3.up) * transform.rotation,
                Time.deltaTime * 5f);
        }
    }
    public void GlideUp()
    {
        currStatus = GlideStatus.Up;
        forwardVelo = transform.forward * forwardSpeed;
        // The vertical target becomes the curve-derived climb speed, which FixedUpdate lets
        // through because the status is now Up.
        forwardVelo.y = glideUpSpeed;
        targetVelocity = forwardVelo;
    }
    public void GlideLeft()
    {
        currStatus = GlideStatus.Left;
        // Yaw around world up, pivoting on the tail; at 20 degrees per second and a deltaTime of
        // 0.02 s, each call turns 0.4 degrees.
        transform.RotateAround(charTail.position, Vector3.up, -turningSpeed * Time.deltaTime);
        innerObj.transform.localRotation = Quaternion.Lerp(
            innerObj.transform.localRotation,
            Quaternion.Euler(0f, 0f, 45f) * CommonContainer.Constants.InnerObjInitialRotation,
            turningLerpSpeed * Time.deltaTime);
        // The target follows the forward axis after rotating, so the next FixedUpdate swings the
        // velocity into the turn.
        targetVelocity = transform.forward * forwardSpeed;
    }
    public void GlideRight()
    {
        currStatus = GlideStatus.Right;
        transform.RotateAround(charTail.position, Vector3.up, turningSpeed * Time.deltaTime);
        innerObj.transform.localRotation = Quaternion.Lerp(
            innerObj.transform.localRotation,
            Quaternion.Euler(0f, 0f, -45f) * CommonContainer.Constants.InnerObjInitialRotation,
            turningLerpSpeed * Time.deltaTime);
        targetVelocity = transform.forward * forwardSpeed;
    }
    public void GlideDown()
    {
        Debug.LogWarning("Gliding Down");
    }
    public void GlideLanding()
    {

    }

    public void ShowBoard()
    {
        if (!innerObj)
        {
            innerObj = transform.Find("RollContainer").gameObject;
        }
        if (!innerObj)
        {
            return;
        }
        if (!boardObj && innerObj && innerObj.transform.GetChild(0)
            && innerObj.transform.GetChild(0).Find("Bip001/Dummy001"))
        {
            boardObj = innerObj.transform.GetChild(0).Find("Bip001/Dummy001").gameObject;
        }
        if (!boardObj.active)
        {
            boardObj.SetActiveRecursively(true);
        }
    }
    public void HideBoard()
    {
        if (!innerObj)
        {
            innerObj = transform.Find("RollContainer").gameObject;
        }
        if (!innerObj)
        {
            return;
        }
        if (!boardObj)
        {
            boardObj = innerObj.transform.GetChild(0).Find("Bip001/Dummy001").gameObject;
        }
        if (boardObj.active)
        {
            boardObj.SetActiveRecursively(false);
        }
    }

    public void ShowGlider()
    {
        if (!gliderObj.active)
        {
            gliderObj.SetActiveRecursively(true);
        }
    }
    public void HideGlider()
    {
        if (gliderObj.active)
        {
            gliderObj.SetActiveRecursively(false);
        }
    }
}

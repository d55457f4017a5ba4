/*
 * Turns one-finger or mouse drags into changes on a SmoothFollow camera: a horizontal drag changes
 * its angle, and a vertical drag changes either its distance or its height. Start tunes the
 * SmoothFollow dampings and hands offectTarget to the target's CameraTargetFollow. Each Update
 * builds a scaled drag delta, keeps only its larger axis, and applies it only if the drag began
 * outside NGUI widgets. isflag picks the mode: while it is true, vertical drags zoom between
 * minDistance and maxDistance; reaching maxDistance switches to height mode, and lowering the
 * height to minHeight switches back.
 */
using UnityEngine;
/// <summary>
/// 触摸屏控制摄像机移动角度
/// </summary>
public class MainCityTouch : MonoBehaviour
{
    public float minHeight = 1f;
    public float maxHeight = 10f;
    public float maxDistance = 10f;
    public float minDistance = 1f;
    public float scale = 0.08f;
    public Vector3 offectTarget = Vector3.zero;
    public bool isTouch = true;
    public static VoidObjectDelegate TouchObjectEvent;

    Vector2 touchDeltaPosition = Vector2.zero;
    Vector3 startPosition = Vector3.zero;
    Vector3 endPosition = Vector3.zero;

    SmoothFollow smoothFollow;

    bool isflag;
    /// <summary>
    /// Vector3.zero means no mouse drag is in progress; the first held frame only records the
    /// position and tests the UI.
    /// </summary>
    Vector3 lastTouchPos = Vector3.zero;
    /// <summary>
    /// Set when a press begins; false means the press started on an NGUI widget and the drag is
    /// ignored.
    /// </summary>
    bool isMove = false;
    CameraTargetFollow follow;

    void Start()
    {
        smoothFollow = transform.GetComponent<SmoothFollow>();
        if (smoothFollow == null)
        {
            return;
        }
        smoothFollow.heightDamping = 5f;
        smoothFollow.rotationDamping = 5f;
        smoothFollow.distanceDamping = 5f;
        scale = 0.08f;
        smoothFollow.isDirectSet = false;
        follow = smoothFollow.target.GetComponent<CameraTargetFollow>();
        if (follow != null)
        {
            follow.offsetPos = this.offectTarget;
        }
        // Starts in zoom mode only when the camera is closer than maxDistance, pinning the height
        // to minHeight; otherwise vertical drags change the height.
        if (smoothFollow.distance < maxDistance)
        {
            smoothFollow.height = minHeight;
            isflag = true;
        }
    }

    /// <summary>
    /// With a CameraTargetFollow found in Start, the offset goes straight to it. Otherwise it is
    /// only stored, and stored values reach a follower only during Start.
    /// </summary>
    public void SetCameraOffset(Vector3 _offectTarget)
    {
        if (follow != null)
        {
            follow.offsetPos = _offectTarget;
        }else
        this.offectTarget = _offectTarget;
    }

    void Update()
    {
        if (smoothFollow == null)
        {
            return;
        }
        if (!isTouch)
        {
            return;
        }

        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                isMove = !UICamera.Raycast(Input.mousePosition);
            }
            if (Input.GetTouch(0).phase == TouchPhase.Moved && isMove)
            {
                this.touchDeltaPosition = Input.GetTouch(0).deltaPosition * this.scale;
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (lastTouchPos == Vector3.zero)
            {
                isMove = !UICamera.Raycast(Input.mousePosition);
            }
            else
            {
                // Example: with scale 0.08, a 50-pixel horizontal mouse move adds 4 to the angle.
                touchDeltaPosition = (Input.mousePosition - lastTouchPos) * scale;
            }
            lastTouchPos = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            lastTouchPos = Vector3.zero;
        }

        // Example: a delta of (3, 1) becomes (3, 0), so one frame changes either the angle or the
        // distance/height. On a tie, x is cleared.
        if (Mathf.Abs(touchDeltaPosition.x) > Mathf.Abs(touchDeltaPosition.y))
        {
            touchDeltaPosition.y = 0;
        }
        else
        {
            touchDeltaPosition.x = 0;
        }

        if (touchDeltaPosition != Vector2.zero && isMove)
        {
            smoothFollow.angle += touchDeltaPosition.x;
            if (isflag)
            {
                smoothFollow.distance += touchDeltaPosition.y;
                if (smoothFollow.distance < minDistance)
                {
                    smoothFollow.distance = minDistance;
                }

                // The height is set just above minHeight, so a later frame with no vertical delta
                // does not meet the <= minHeight test and flip straight back.
                if (smoothFollow.distance >= maxDistance)
                {
                    isflag = false;
                    smoothFollow.distance = maxDistance;
                    smoothFollow.height = minHeight + 0.01f;
                }
            }
            else
            {
                // Example: with minHeight 1, a height of 1.5 and a delta of -0.6, the height
                // becomes 0.9. It is clamped to 1 and zoom mode resumes.
                smoothFollow.height += touchDeltaPosition.y;
                if (smoothFollow.height <= minHeight)
                {
                    isflag = true;
                    smoothFollow.height = minHeight;
                }
                if (smoothFollow.height > maxHeight)
                {
                    smoothFollow.height = maxHeight;
                }

            }

            touchDeltaPosition = Vector2.zero;

        }
        // Cleared every frame, so deltas never build up across frames.
        touchDeltaPosition = Vector2.zero;



    }
}

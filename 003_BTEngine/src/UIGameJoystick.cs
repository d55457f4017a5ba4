/*
 * On-screen joystick fed by NGUI press/drag messages and by the keyboard in Update. OnPress shows
 * the small ball at the touch point, and also moves the big ball there when gIsAllowBigBallMove is
 * set. OnDrag keeps the small ball at most mDragSize from the big ball, clamping the big ball into
 * mBoundsRect. Both store mForward (small ball minus big or original ball) and pass it to the
 * static delegates. Update turns WASD into a direction for OnJoystickPositionChange, and, with
 * _dev set, keys into onKeyDown codes. Touch pixels are divided by screenScale to get UI Root
 * units.
 */
using UnityEngine;
/// <summary>
/// 摇杆
/// </summary>
public class UIGameJoystick : MonoBehaviour
{
	/// <summary>
	/// When false the big ball stays where it is and only the small ball follows the finger.
	/// </summary>
	public static bool gIsAllowBigBallMove = true;
	/// <summary>
	/// Gates the keypad/J/Space shortcuts forwarded to onKeyDown.
	/// </summary>
	public static bool _dev = true;

    /// <summary>
	/// 大球中心位置变化时委托
	/// </summary>
    public static VoidVector3Delegate OnJoystickPositionChangeIM;
    public static VoidVector3Delegate OnJoystickPositionChangeBegin;
    /// <summary>
	/// 大球中心位置变化时委托
	/// </summary>
    public static VoidVector3Delegate OnJoystickPositionChange;
    public static VoidVector3Delegate OnJoystickPositionChangeEnd;
	public static VoidIntDelegate onKeyDown;
    /// <summary>
	/// 大球
	/// </summary>
    public GameObject mBigBall;
    /// <summary>
	/// 小球
	/// </summary>
    public Transform mSmallBall;
    /// <summary>
	/// 小球透明度
	/// </summary>
    public UIWidget mAlphaCtrl;
    /// <summary>
	/// 拖动范围控件
	/// </summary>
    public UIWidget mBoundsRectObj;
    /// <summary>
	/// 拖动范围
	/// </summary>
    private Rect mBoundsRect;
    /// <summary>
    /// Screen pixels per UI unit on each axis. A 1920-pixel-wide screen with manualWidth 960 gives
    /// x = 2, so a touch at x 960 becomes 480.
    /// </summary>
    private Vector3 screenScale;//屏幕比例
    /// <summary>
	/// 大球初始位置
	/// </summary>
    private Vector3 mOriginalPosition;
    /// <summary>
	/// 大球半径
	/// </summary>
    private float mBigBallRadius;
    /// <summary>
	/// 小球半径
	/// </summary>
    private float mSmallBallRadious;
    /// <summary>
	/// 8个方向的向量
	/// </summary>
    private Vector2[] mMoveValue = new Vector2[] {
	    Vector2.right,((Vector2.right + Vector2.up).normalized + Vector2.right).normalized,(Vector2.right + Vector2.up).normalized,((Vector2.right + Vector2.up).normalized + Vector2.up).normalized,
	    Vector2.up,((Vector2.up + -Vector2.right).normalized + Vector2.up).normalized,(Vector2.up + -Vector2.right).normalized,((Vector2.up + -Vector2.right).normalized + -Vector2.right).normalized,
	    -Vector2.right,((-Vector2.up + -Vector2.right).normalized + -Vector2.right).normalized,(-Vector2.up + -Vector2.right).normalized,((-Vector2.up + -Vector2.right).normalized + -Vector2.up).normalized,
	    -Vector2.up,((Vector2.right + -Vector2.up).normalized + -Vector2.up).normalized, (Vector2.right + -Vector2.up).normalized,((Vector2.right + -Vector2.up).normalized + Vector2.right).normalized,
	    Vector2.right
    };
    /// <summary>
	/// touch偏移的大小达到多少才会向MoveController传消息
	/// </summary>
    float mDragDistance = 2f;
    /// <summary>
    /// 拖拽时 小球距离大球（大球不动）
    /// </summary>
    float mDragSize = 45;
    /// <summary>
    /// Single live instance. Awake sets it, OnDestroy clears it, and SetStop reads it.
    /// </summary>
    static UIGameJoystick _Instance;
    public static Vector3 mForward;

    /// <summary>
    /// Forces the released state (balls reset, End delegate fired) from anywhere; does nothing when
    /// no instance exists.
    /// </summary>
    public static void SetStop()
    {
        if (_Instance != null)
            _Instance.OnPress(false);
    }

    public static void UpdateIM()
    {
    }

    /// FUNCTIONS
    void Awake()
    {
        // A second instance logs and returns before any setup, so its own fields stay
        // uninitialised and _Instance keeps pointing at the first.
        if (_Instance != null)
        {
            Debug.LogError("UIGameJoystick不能重复构造");
            return;
        }
        // Needs a scene object named "UI Root" carrying UIRoot. Find returns null otherwise, and
        // the GetComponent call then throws.
        UIRoot uiRoot = GameObject.Find("UI Root").GetComponent<UIRoot>();
        screenScale = new Vector3(
            (float)Screen.width / (float)uiRoot.manualWidth,
            (float)Screen.height / (float)uiRoot.manualHeight);
        _Instance = this;
        mAlphaCtrl.alpha = 0.5f;
        mOriginalPosition = mBigBall.transform.localPosition;
		// The drag bounds take the widget's size and are centred on its local position.
		mBoundsRect.size = mBoundsRectObj.localSize;
        mBoundsRect.center = mBoundsRectObj.transform.localPosition;
        mBigBallRadius = mBigBall.GetComponent<UISprite>().width / 2f;
        mSmallBallRadious = mSmallBall.GetComponent<UISprite>().width / 2f;
		// The joystick stays enabled only when the saved platform type is 1 (the default when
		// nothing is saved). Disabling here also triggers OnDisable.
		int platformType = c_savefile.instance.GetInt ("c_localverinfoeditor.platformType", 1);
		enabled = platformType == 1;
    }

	static int id = -1;
	// Update is called once per frame
	public void Update () 
	{
		if (onKeyDown != null && _dev)
        {
        	// Keypad0 or J sends -1 on release and 0 on press. The release check runs first, so
        	// both can fire in the same frame in that order.
        	if(Input.GetKeyUp(KeyCode.Keypad0) || Input.GetKeyUp(KeyCode.J))
        	{
				onKeyDown(-1);
        	}
        	if(Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.J))
        	{
				onKeyDown(0);
			}
			if(Input.GetKeyDown(KeyCode.Keypad1))
			{
				onKeyDown(1);
			}
			if(Input.GetKeyDown(KeyCode.Keypad2))
			{
				onKeyDown(2);
			}
			if(Input.GetKeyDown(KeyCode.Keypad3))
			{
				onKeyDown(3);
			}
			if(Input.GetKeyDown(KeyCode.Keypad4))
			{
				onKeyDown(4);
			}
			if(Input.GetKeyDown(KeyCode.Keypad7))
			{
				onKeyDown(7);
			}
			if(Input.GetKeyDown(KeyCode.Keypad8))
			{
				onKeyDown(8);
			}
			if(Input.GetKeyDown(KeyCode.Keypad9))
			{
				onKeyDown(9);
			}
			// Space and keypad period both map to code 5.
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.KeypadPeriod))
			{
				onKeyDown(5);
			}
		}
        // Without a move listener the keyboard movement below is skipped, but the shortcuts above
        // still ran.
        if (OnJoystickPositionChange == null)
            return;
        //摇杆
        bool ismove = false;
        Vector3 direction = Vector3.zero;
        // W beats S and A beats D when both are held. Diagonals are not normalised: W+D gives
        // (1,1,0), length about 1.414.
        if (Input.GetKey(KeyCode.W))
        {
            ismove = true;
            direction += Vector3.up;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            ismove = true;
            direction -= Vector3.up;
        }

        if (Input.GetKey(KeyCode.A))
        {
            ismove = true;
            direction -= Vector3.right;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            ismove = true;
            direction += Vector3.right;
        }
        // Holding a key marks the stick pressed through the shared statics. mIsKeyDown makes the
        // End delegate fire once, on the first frame with no movement key held.
        if (ismove)
        {
            mForward = direction;
            bPress = true;
            mIsKeyDown = true;
            OnJoystickPositionChange(direction);
        }
        else if (mIsKeyDown)
        {
            bPress = false;
            mIsKeyDown = false;
            if (OnJoystickPositionChangeEnd != null) OnJoystickPositionChangeEnd(Vector3.zero);
        }
	}
    void OnDestroy()
    {
        if (_Instance == this)
            _Instance = null;
    }

    /// <summary>
    /// Returns the highest-index touch that began this frame. If none began, even with touches
    /// still held, it falls back to the mouse position.
    /// </summary>
    public static Vector2 GetTouchPosition()
    {
        for (int i = Input.touchCount - 1; i >= 0; i--)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                return Input.GetTouch(i).position;
            }
        }
        return Input.mousePosition;
    }

    public Vector2 GetTouchPositionScreenScale()
    {
        var t = GetTouchPosition();
        t.x /= screenScale.x;
        t.y /= screenScale.y;
        return t;
    }

    /// <summary>
    /// Picks the touch closest to dot by squared pixel distance. The 1e8 starting value ignores
    /// touches more than 10000 pixels away, and with no match the mouse position is returned.
    /// </summary>
    public static Vector2 GetTouchPosition(Vector2 dot)
    {
        int index = -1;
        float distance = 100000000f;
        for (int i = Input.touchCount - 1; i >= 0; i--)
        {
            var v = Input.GetTouch(i).position - dot;
            var d = v.x * v.x + v.y * v.y;
            if (distance > d)
            {
                index = i;
                distance = d;
            }
        }
        if (index.Equals(-1))
            return Input.mousePosition;
        return Input.GetTouch(index).position;
    }

    public Vector2 GetTouchPositionScreenScale(Vector2 dot)
    {
        var t = GetTouchPosition(dot);
        t.x /= screenScale.x;
        t.y /= screenScale.y;
        return t;
    }

    /// <summary>
    /// Shared by keyboard and touch input and exposed through isPress.
    /// </summary>
    static bool bPress = false;
	public static bool isPress{get{
			return bPress;
		}}
    /// <summary>
	/// 开始拖动摇杆
	/// </summary>
	/// <param name="value"></param>
    static bool mIsKeyDown = false;
    float onKeyDownTime;
	void OnPress(bool value)
    {
        mSmallBall.gameObject.SetActive(value);
        // Assigns the new press state to bPress and branches on it.
        if (bPress = value)
        {
            // The touch nearest the screen origin (bottom-left), converted to UI units.
            var dot = GetTouchPositionScreenScale(Vector2.zero);
            mSmallBall.localPosition = dot;
            if (gIsAllowBigBallMove)
            {
                mBigBall.transform.localPosition = dot;
            }
            mAlphaCtrl.alpha = 1f;
            // On press the direction is measured from the big ball's original position, not from
            // the spot it may just have moved to.
            mForward = mSmallBall.localPosition - mOriginalPosition;
            float angle = Vector3.Angle(Vector3.right, mForward);
            // Vector3.Angle is unsigned (0–180), so points below the origin use 360 minus it.
            // Straight down gives angle 90 and rotation 270.
            if (mSmallBall.localPosition.y > mOriginalPosition.y)
                mSmallBall.localEulerAngles = new Vector3(0, 0, angle);
            else
                mSmallBall.localEulerAngles = new Vector3(0, 0, 360 - angle);
            if (OnJoystickPositionChangeBegin != null) OnJoystickPositionChangeBegin(mForward);
        }
        else
        {
            // On release both balls return to the original position and the small ball fades back
            // to half alpha.
            if (gIsAllowBigBallMove)
                mBigBall.transform.localPosition = mOriginalPosition;
            mSmallBall.localPosition = mOriginalPosition;
            if (OnJoystickPositionChangeEnd != null) OnJoystickPositionChangeEnd(Vector3.zero);
            mAlphaCtrl.alpha = 0.5f;

        }
	}

	/// <summary>
	/// Releases on disable so listeners always receive an End call.
	/// </summary>
	void OnDisable()
	{
		if (bPress)
				OnPress (false);
	}


    /// <summary>
	/// 获取摇杆的八方向向量
	/// </summary>
	/// <param name="angle"></param>
	/// <returns></returns>
    private Vector2 GetMoveValue(float angle)
    {
        // Clamps to 0–360, then rounds to the nearest 22.5° step. For example, 100° gives 4.44,
        // which rounds to index 4 (up), and 360 gives index 16.
        if (angle > 360)
            angle = 360;
        else if (angle < 0)
            angle = 0;
        int index = Mathf.RoundToInt(angle / 22.5f);
        return mMoveValue[index];
    }

    public void OnDrag(Vector2 delta)
    {

        if (!bPress)
            return;
        //大球偏移量没有超过设置值不向MoveController传消息
        var actualDragMagnitude = Mathf.Abs(delta.x) + Mathf.Abs(delta.y);
        if (actualDragMagnitude < mDragDistance)
            return;

        Vector2 tc = GetTouchPositionScreenScale(Vector2.zero);
        mSmallBall.transform.localPosition = tc;

        Vector2 bigCenter = mBigBall.transform.localPosition;
        var distance = Vector3.Distance(tc, bigCenter);
        // When the touch is farther than mDragSize from the big ball, the big centre is pulled
        // along the line toward the touch to sit exactly mDragSize from it.
        if (distance > mDragSize)
        {
            bigCenter = tc + (bigCenter - tc).normalized * mDragSize;
            // The offset returned by ConstrainRect, added back to bigCenter, gives that centre
            // clamped into mBoundsRect.
            Vector2 constrain = NGUIMath.ConstrainRect(bigCenter, bigCenter, mBoundsRect.min, mBoundsRect.max) + bigCenter;
            // Compares the squared distances from the origin of the clamped centre and the touch.
            // When they differ by more than 0.05, the clamped centre is used and the small ball is
            // pulled back to mDragSize from it. Otherwise the unclamped centre is kept.
            var e = constrain.x * constrain.x + constrain.y * constrain.y - (tc.x * tc.x + tc.y * tc.y);
            if (e > 0.05f || e < -0.05f)
            {
                if (gIsAllowBigBallMove)
                    mBigBall.transform.localPosition = constrain;
                mSmallBall.transform.localPosition = constrain + (tc - constrain).normalized * mDragSize;
            }
            else
            {
                if (gIsAllowBigBallMove)
                    mBigBall.transform.localPosition = bigCenter;
            }
        }
        // Same angle rule as OnPress, but measured from the big ball's current position.
        var a = Vector3.Angle(Vector3.right, mSmallBall.localPosition - mBigBall.transform.localPosition);

        if (mSmallBall.localPosition.y > mBigBall.transform.localPosition.y)
            mSmallBall.localEulerAngles = new Vector3(0, 0, a);
        else
            mSmallBall.localEulerAngles = new Vector3(0, 0, 360 - a);


        mForward = mSmallBall.localPosition - mBigBall.transform.localPosition;
        if (OnJoystickPositionChange != null)
            OnJoystickPositionChange(mForward);


    }

    public delegate void VoidVector3Delegate(Vector3 v3Pos);
}

/*
 * Runs a debug panel for previewing character animations. Each frame Update turns W/S/A/D into
 * direction callbacks and copies the focused Animator's clip name, frame counts and progress into
 * static fields. It also tells SaveSkillPosition when a clip starts or ends while recording is on.
 * OnGUI draws those values and raises static events for type changes, unit building, attacks,
 * skills, named actions, pause and scrubbing. Playback speed is the product of two static factors,
 * the speed slider and the pause/scrub state, pushed into CameraSlow whenever either one changes.
 */
using UnityEngine;

/// <summary>
/// Unity also calls Start, Update and OnGUI in the editor outside play mode, so SaveSkillPosition
/// and the static events run there too.
/// </summary>
[ExecuteInEditMode]
public class _skill_editor_gui : MonoBehaviour
{
    public delegate void BoolDelegate(bool flag);
    public delegate void FloatDelegate(float val);
    public delegate void StringDelegate(string str);
    /// <summary>
    /// Signature of BuidGameUnitEvent: type index, unit id, and a third value that the panel always
    /// passes as 0.
    /// </summary>
    public delegate void IntIntDelegate(int val, int val1, int val2);
    /// <summary>
    /// Every label, field, button and slider in OnGUI draws with this skin, so it must be assigned,
    /// or the first skin.label access throws.
    /// </summary>
    public GUISkin skin;

    /// <summary>
    /// Update fills these from the first clip on layer 0 of the focused Animator. They keep their
    /// last values while no Animator is focused or it reports no clip.
    /// </summary>
    public static float frameRate =0 ;
    public static int curFrameCount = 0;
    public static int totalFrameCount = 0;
    public static string curPlayActionName= string.Empty;

    /// <summary>
    /// Passed to SaveSkillPosition.SetAnimationPosition when a recording starts, then cleared at
    /// once, so it has to be set again before each recording.
    /// </summary>
    public static string curPlayerAnimationName = string.Empty;
    /// <summary>
    /// Normalized progress (0 to 1) bound to the bottom slider. tmpCurPlayfps mirrors it after
    /// every update from code and every handled drag, so OnGUI treats only a difference between the
    /// two as a user scrub.
    /// </summary>
    public static float curPlayfps = 0;
    private static float tmpCurPlayfps = 0;
    /// <summary>
    /// One-shot arm for starting a recording. Update clears it after its single
    /// SetAnimationPosition call, and only OnClickBtnEvent sets it again.
    /// </summary>
    private static bool isSaveTxt =true;
    
    /// <summary>
    /// Flipped by the pause/play button and sent through PlayEvent. It starts false, so the first
    /// press reports true.
    /// </summary>
    private bool isPlay = false;

    /// <summary>
    /// Starts at 0 while curPlayerSpd starts at 1, so the first OnGUI call sees a change and sets
    /// spdParam_1 to 1.
    /// </summary>
    private float tmpCurPlayerSpd = 0;

    #region event
    /// <summary>
    /// Static hooks raised from OnGUI. Every call site checks for null, so any of them can stay
    /// unsubscribed.
    /// </summary>
    public static BoolDelegate PlayEvent;
    public static FloatDelegate PlayFpsEvent;
    public static FloatDelegate PlayerChangEvent;
    public static StringDelegate ClickBtnEvent;
    public static IntIntDelegate BuidGameUnitEvent;
    public static StringDelegate PlayActionEvent;
    #endregion

    #region position param
    private static float _spdParam_1 = 1; // gui

    private static float _spdParam_2 = 1; // animation

    /// <summary>
    /// Setting either factor writes their product to CameraSlow._intance.timeScaleParam when that
    /// instance exists. Example: slider 0.5 with the animation factor at 1 gives 0.5, and a pause
    /// (factor 0) gives 0 whatever the slider says. With no instance only the field changes, and
    /// the product is pushed on the next set.
    /// </summary>
    public static float spdParam_1
    {
        set 
        {
            _spdParam_1 = value;
            if (CameraSlow._intance != null)
            {
                CameraSlow._intance.timeScaleParam = spdParam_2 * _spdParam_1;
            }
      
        }

        get { return _spdParam_1; }
    }

    /// <summary>
    /// Zero means paused or scrubbing. Update follows the Animator's progress only while this is
    /// above zero.
    /// </summary>
    public static float spdParam_2
    {
        set
        {
            _spdParam_2 = value;
            if (CameraSlow._intance != null)
            {
                CameraSlow._intance.timeScaleParam = _spdParam_2 * spdParam_1;
            }
        }

        get { return _spdParam_2; }
    }




    #endregion

    private bool IsshowGUI = false;
    /// <summary>
    /// Index of the selected type toggle, sent to both PlayerChangEvent and BuidGameUnitEvent.
    /// radioState holds one entry per radioName label, and entry 0 starts on to match radioInt = 0.
    /// </summary>
    private int radioInt = 0;
    private string[] radioName = new string[] { "主角","怪物","伙伴" };
    private bool[] radioState = new bool[] { true,false,false};
    private string curPlayAction = string.Empty;
    /// <summary>
    /// Bound to the 0 to 1 speed slider and pushed into spdParam_1 when it changes.
    /// </summary>
    private float curPlayerSpd = 1;

    #region animator param
    /// <summary>
    /// Set by the recording toggle. While false, Update never calls SaveSkillPosition's set or save
    /// methods, but SaveSkillPosition.Update still runs every frame.
    /// </summary>
    private static bool isSaveAnimatorPosition = false;

    #endregion
    private string playerIdText = string.Empty;
    /// <summary>
    /// SaveSkillPosition is initialized here so it is ready before the first Update passes it the
    /// frame time.
    /// </summary>
    void Start()
    {
        SaveSkillPosition.Init();

    }

    private float FONT_BACKGROUND_HEIGHT = 20;  // 标题Label所在背景区域高度

    /// <summary>
    /// Re-arms recording: the next time the focused clip is at frame 0 or 1 with recording on,
    /// Update starts a new position record.
    /// </summary>
    public static void OnClickBtnEvent()
    {
        isSaveTxt = true;
    }

    /// <summary>
    /// Within this class only OnJoystickPositionChangeEnd is raised, with Vector3.zero on the first
    /// frame after all keys are released.
    /// </summary>
    public static VoidVector3Delegate OnJoystickPositionChangeBegin;
    public static VoidVector3Delegate OnJoystickPositionChange;
    public static VoidVector3Delegate OnJoystickPositionChangeEnd;

    /// <summary>
    /// Raised on every frame a key is held, with the direction built up so far. W/S is checked
    /// before A/D, so on W+D, On_W gets (0,1,0) and On_D gets (1,1,0).
    /// </summary>
    public static VoidVector3Delegate On_W;
    public static VoidVector3Delegate On_S;
    public static VoidVector3Delegate On_A;
    public static VoidVector3Delegate On_D;

    /// <summary>
    /// Update reads this Animator's layer 0 and OnGUI scrubs it. Recording uses its transform's
    /// parent, so with recording on it needs a parent object.
    /// </summary>
    public static Animator _focusAnimator;
    /// <summary>
    /// Sets the slider value and its mirror together, so a progress change made by code never
    /// counts as a user drag and never raises PlayFpsEvent.
    /// </summary>
    public static void SetAnimProgress(float val)
    {
        curPlayfps = val;
        tmpCurPlayfps = val;
    }

    public void Update()
    {
        // Advanced first, on every frame, whether or not recording is on or an Animator is
        // focused.
        SaveSkillPosition.Update(Time.deltaTime);

        bool hasInput = false;
        Vector3 dir = Vector3.zero;




        // wsad joystick
        if (Input.GetKey(KeyCode.W))
        {
            hasInput = true;

            dir += Vector3.up;

          
            if ( On_W != null)
                On_W(dir);
        }
        else if (Input.GetKey(KeyCode.S))
        {
            hasInput = true;

            dir -= Vector3.up;

            if (On_S != null)
                On_S(dir);
        }

        // A/D is checked separately from W/S, so diagonals add up. Within each pair, W wins over S
        // and A wins over D when both are held.
        if (Input.GetKey(KeyCode.A))
        {
            hasInput = true;
                            
            dir -= Vector3.right;
            if ( On_A != null)
                On_A(dir);
        }
        else if (Input.GetKey(KeyCode.D))
        {
            hasInput = true;
            
            dir += Vector3.right;
            if (On_D != null)
                On_D(dir);
        }
       



        // Remembers whether a key was held, so the end event fires once, on the first frame with
        // no keys, rather than on every idle frame.
        if (hasInput)
        {
            mIsKeyDown = true;
        }
        else if (mIsKeyDown)
        {
            mIsKeyDown = false;

            if (OnJoystickPositionChangeEnd != null)
                OnJoystickPositionChangeEnd(Vector3.zero);
            
        }


        if (_focusAnimator != null)
        {
            AnimatorStateInfo state = _focusAnimator.GetCurrentAnimatorStateInfo(0);
            // Stores the current state's hash so that a scrub in OnGUI can call Play on the same
            // state.
            if (_stateNameHash != state.nameHash)
            {
                _stateNameHash = state.nameHash;
            }

            // While paused or scrubbing, the slider is left alone so a drag isn't overwritten.
            // Otherwise it takes the fractional part of normalizedTime: after several loops, 2.3
            // becomes 0.3.
            if (spdParam_2 > 0)
            {
                SetAnimProgress(state.normalizedTime % 1);
                
            }

            // Only the first clip of layer 0 is read, so during a blend the values follow
            // whichever clip comes first in the array.
            AnimationInfo[] ainfos = _focusAnimator.GetCurrentAnimationClipState(0);
            if (ainfos != null && ainfos.Length > 0)
            {
                curPlayActionName = ainfos[0].clip.name;

                frameRate = ainfos[0].clip.frameRate;

                // Example: a 1.5 s clip at 30 fps has 45 frames, and at normalizedTime 2.4 the
                // current frame is (int)(45 × 0.4) = 18. The current frame tops out at total minus
                // one, here 44.
                totalFrameCount = (int)(ainfos[0].clip.length * frameRate);

                curFrameCount = (int)(totalFrameCount * (state.normalizedTime % 1));

            }
                

            // Frames 0 and 1 both start a record, so a clip first seen at frame 1 still records.
            // isSaveTxt limits this to once per arm.
            if (curFrameCount <= 1 && isSaveAnimatorPosition && isSaveTxt)
            {
                isSaveTxt = false;
                SaveSkillPosition.SetAnimationPosition(_focusAnimator.transform.parent.gameObject,curPlayerAnimationName);
                curPlayerAnimationName = string.Empty;
                      
            }

            // No one-shot flag here: SaveAnimationPosition runs on every Update while the clip is
            // on its last counted frame, e.g. 44 of 45.
            if (curFrameCount >= totalFrameCount - 1 && isSaveAnimatorPosition)
            {
                SaveSkillPosition.SaveAnimationPosition();
            }

        }
    }


    /// <summary>
    /// IMGUI calls this several times per frame, once per event. The change checks below therefore
    /// compare values against mirrors instead of acting on every call.
    /// </summary>
    void OnGUI()
    {
        GUI.Label(new Rect(Screen.width - 380, 10, 100, FONT_BACKGROUND_HEIGHT), "更换角色类型", skin.label);

        isSaveAnimatorPosition = GUI.Toggle(new Rect(Screen.width - 500, 40, 140,30), isSaveAnimatorPosition, "生成位移文件");
        for (int i = 0; i < radioName.Length; i++) //类型选择
        {
            // Toggle returns the new state, so a mismatch means a click. Clicking a different
            // toggle turns off the one at radioInt before the index moves.
            if (radioState[i] != GUI.Toggle(new Rect(Screen.width - 400 + i * 50, 40, 40, 30), radioState[i], radioName[i]))
            {
                radioState[i] = !radioState[i];
                if (radioInt != i)
                {
                    radioState[radioInt] = false;
                }
                radioInt = i;
                
                if (PlayerChangEvent != null)
                {
                    // The index widens to float to fit FloatDelegate, giving 0, 1 or 2.
                    PlayerChangEvent(radioInt);
                }
            }
        }


        GUI.Label(new Rect(Screen.width - 260, 10, 150, FONT_BACKGROUND_HEIGHT), "填写要更换角色的ID", skin.label);
        int playerId = 0;
        // The last typed text is parsed and redrawn as its number, so input that is not an int
        // shows as 0 on the next event. The button always sends the parsed value.
        int.TryParse(playerIdText,out playerId);
        playerIdText = GUI.TextField(new Rect(Screen.width - 240, 40, 100, 30), playerId.ToString(), skin.textField);
        if (GUI.Button(new Rect(Screen.width - 120, 40, 100, 30), "执行", skin.button))
        {
            // The third argument is always 0.
            if (BuidGameUnitEvent != null)
                BuidGameUnitEvent(radioInt, playerId, 0);
        }

        // One button per row slot at y = 40 + i × 40: Atk1 to Atk4 at 80 to 200, then death,
        // flawed and dodge_fwd at 240 to 320. The shown text is also the name passed to
        // ClickBtnEvent.
        for (int i = 1; i <= 7; i++)
        {
            if (i <= 4 && GUI.Button(new Rect(Screen.width - 280, 40 + i * 40, 80, 30), "Atk" + i, skin.button))
            {
                if (ClickBtnEvent != null)
                    ClickBtnEvent("Atk" + i);
            }
            if (i == 5 && GUI.Button(new Rect(Screen.width - 280, 40 + i * 40, 80, 30), "death", skin.button))
            {
                if (ClickBtnEvent != null)
                    ClickBtnEvent("death");
            }
            if (i == 6 && GUI.Button(new Rect(Screen.width - 280, 40 + i * 40, 80, 30), "flawed", skin.button))
            {
                if (ClickBtnEvent != null)
                    ClickBtnEvent("flawed");
            }
            if (i == 7 && GUI.Button(new Rect(Screen.width - 280, 40 + i * 40, 80, 30), "dodge_fwd", skin.button))
            {
                if (ClickBtnEvent != null)
                    ClickBtnEvent("dodge_fwd");
            }
            
        }

        // Second column: slot 5 has no button, so faint and escape_dod sit level with flawed and
        // dodge_fwd.
        for(int i = 1;i <= 7;i++)
        {
            if (i <= 4 && GUI.Button(new Rect(Screen.width - 140, 40 + i * 40, 80, 30), "Skill" + i + "_1", skin.button))
            {
                if (ClickBtnEvent != null)
                    ClickBtnEvent("Skill" + i + "_1");
            }
            if (i == 6 && GUI.Button(new Rect(Screen.width - 140, 40 + i * 40, 80, 30), "faint", skin.button))
            {
                if (ClickBtnEvent != null)
                    ClickBtnEvent("faint");
            }
            if (i == 7 && GUI.Button(new Rect(Screen.width - 140, 40 + i * 40, 80, 30), "escape_dod", skin.button))
            {
                if (ClickBtnEvent != null)
                    ClickBtnEvent("escape_dod");
            }
        }
        GUI.Label(new Rect(Screen.width - 280, 370, 160, FONT_BACKGROUND_HEIGHT), "输入要执行的动作", skin.label);
        curPlayAction = GUI.TextField(new Rect(Screen.width - 280, 395, 160, 30), curPlayAction, skin.textField);
        // The typed text is sent to PlayActionEvent as it is, even when empty.
        if (GUI.Button(new Rect(Screen.width - 80, 395, 60, 30), "执行", skin.button))
        {
            if (PlayActionEvent != null)
                PlayActionEvent(curPlayAction);
        }



        //界面打印信息
        GUI.Label(new Rect(20, Screen.height - 120, 200, FONT_BACKGROUND_HEIGHT), "动作名字：" + curPlayActionName, skin.label);
        GUI.Label(new Rect(240, Screen.height - 120, 120, FONT_BACKGROUND_HEIGHT), "总帧数：" + totalFrameCount, skin.label);
        // Example: frame 18 of 45 shows 40.00%, since {0:F} gives two decimals.
        GUI.Label(new Rect(400, Screen.height - 120, 200, FONT_BACKGROUND_HEIGHT), "当前帧数：" + curFrameCount + " (" + string.Format("{0:F}", totalFrameCount > 0 ? ((float)curFrameCount / (float)totalFrameCount) * 100 : 0f) + "%)", skin.label);
        curPlayerSpd = GUI.HorizontalSlider(new Rect(800, Screen.height - 120, 160, 50), curPlayerSpd, 0, 1, skin.horizontalScrollbar, skin.horizontalScrollbarThumb);
        GUI.Label(new Rect(970, Screen.height - 120, 85, FONT_BACKGROUND_HEIGHT), "速度：" + string.Format("{0:F}", curPlayerSpd), skin.label);

        // The slider is pushed into spdParam_1 only when it changes, which also keeps CameraSlow
        // from being rewritten on every GUI event.
        if (tmpCurPlayerSpd != curPlayerSpd)
        {
            tmpCurPlayerSpd = curPlayerSpd;
           
            spdParam_1 = tmpCurPlayerSpd;
        }

        // The first press sends true and sets the animation factor to 0. Each later press sets
        // the flag from the current factor (true when pausing) and flips the factor again.
        if (GUI.Button(new Rect(10, Screen.height - 75, 80, 50), "暂停/播放", skin.button))
        {
            isPlay = spdParam_2 != 0;
            if (PlayEvent != null)
            {
                PlayEvent(isPlay);
            }

            if (spdParam_2 == 0)
                spdParam_2 = 1;
            else
                spdParam_2 = 0;


        }
        //播放进度的滑动条
        curPlayfps = GUI.HorizontalSlider(new Rect(100, Screen.height - 60, Screen.width - 110, 80), curPlayfps, 0, 1, skin.horizontalScrollbar, skin.horizontalScrollbarThumb);
        // A difference can only come from a drag, since SetAnimProgress updates both values. The
        // drag raises PlayFpsEvent, pauses through the animation factor so Update stops
        // overwriting the slider, and jumps the focused state to that point.
        if (tmpCurPlayfps != curPlayfps)
        {
            if (PlayFpsEvent != null)
            {
                PlayFpsEvent(curPlayfps);
            }

            // 调整播放进度时，需要暂停播放
            spdParam_2 = 0;

            tmpCurPlayfps = curPlayfps;
            // Play on the stored hash restarts the current layer-0 state at the dragged normalized
            // time. With no Animator focused, only the event and the pause happen.
            if (_focusAnimator != null)
                _focusAnimator.Play(_stateNameHash,0,curPlayfps);
        }
    }

    /// <summary>
    /// Zero until Update first sees a focused Animator.
    /// </summary>
    private int _stateNameHash;

    /// <summary>
    /// True while any of W/S/A/D was held on the previous Update.
    /// </summary>
    bool mIsKeyDown = false;
}

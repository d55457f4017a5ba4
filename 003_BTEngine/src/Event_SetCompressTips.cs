/*
 * Shows a dialogue panel with a speaker portrait (a 2D sprite or a 3D model), a name and text. The
 * panel fades out after mShowTime or on an optional click and may start a follow-up cutscene.
 * SetCompressTips fetches the panel once and fades it in. It may overwrite the inspector values
 * with a c_storyLineCompressText row keyed by idText, then places the background bars, builds the
 * portrait and fills the labels. OnShowTimeEndClick and OnButtonClick both fade alpha to zero and
 * pass CloseCompressTip to the tween. CloseCompressTip returns or despawns the model and hides the
 * linked audio object.
 */
using UnityEngine;

[CutsceneEventOverrideName("Set Compress Tips")]
[AddComponentMenu("Cutscene/Events/Set Compress Tips")]
public class Event_SetCompressTips : CutsceneEvent
{
    //主ui
    //位置
    public int idText = -1;
    public bool isShreeD;
    public bool isPlayer;
    public Vector3 upBackPosition = Vector3.zero;
    public Vector3 downBackPosition = Vector3.zero;
    public string show2DName = string.Empty;
    public Vector3 show2DPosition = Vector3.zero;
    //模型
    public string objectName = string.Empty;
    public Vector3 localPosition = Vector3.zero;
    public Vector3 localEulerAngles = Vector3.zero;
    public Vector3 localScale = Vector3.one;
    //文字
    public string mName = string.Empty;
    public int mNameSize = 30;
    public Vector3 mNamePosition = Vector3.zero;
    public string mText = string.Empty;
    public int charsPerSecond = 20;
    public int mTextSize = 20;
    public Vector3 mTextPosition = Vector3.zero;
    public bool isShowEffect;
    public float fadeInTime;
    public float delayOnPeriod;
    public float delayOnNewLine;

    public float mShowTime = 3f;

    public string mLastStory = string.Empty;

    public eSpwanPoolName spwanType;
    public string spwanName = string.Empty;
    public string weaponName = string.Empty;
    public string talkActions = string.Empty;

    private Transform compressTips;
    private Transform prefab;
    private Transform icon2D;
    private Transform icon3D;
    private Transform tmpprefab;
    public bool isPlayAudioSource;
    public GameObject audioSourceObject;
    public bool isClickTrigger;

    public void PlayCompressTips()
    {
        SetCompressTips();
    }

    private void SetCompressTips()
    {
        // The panel is fetched only while StoryLinePrefab.instance exists. The check below returns
        // early when the panel is neither cached nor fetched.
        if (compressTips == null && StoryLinePrefab.instance != null)
        {
            compressTips = StoryLinePrefab.instance.GetCompressTips();
            compressTips.gameObject.SetActive(true);
            compressTips.localPosition = Vector3.zero;

            TweenAlpha tmpalpha = compressTips.GetComponent<TweenAlpha>();
            if (tmpalpha != null)
            {
                // In play mode the panel fades in from 0 to 1. Outside play mode both ends are 1,
                // so a preview shows it fully opaque.
                if (Application.isPlaying)
                {
                    tmpalpha.from = 0f;
                    tmpalpha.to = 1f;
                    tmpalpha.Play(true);
                    tmpalpha.enabled = true;
                }
                else
                {
                    tmpalpha.from = 1;
                    tmpalpha.to = 1;
                }
            }
        }

        if (compressTips == null)
            return;

        // When a row is found for idText, its model, weapon, name and dialogue values overwrite
        // the serialized fields. The inspector values for these are used only when the lookup
        // returns null.
        c_storyLineCompressText tmpText = c_storyLineCompressText.GetThis(idText);
        if (tmpText != null)
        {
            objectName = tmpText.PrefabName;
            weaponName = tmpText.WeaponName;
            localScale = Vector3.one * tmpText.modelScale;
            localPosition = tmpText.modelOffsetXY;
            localEulerAngles = new Vector3(0,tmpText.modelRotateY,0);
            talkActions = tmpText.talkActions;
            mNamePosition = tmpText.namePosition;
            mName = tmpText.nameText;
            mNameSize = tmpText.nameSize;
            mText = tmpText.dialogText;
            mTextSize = tmpText.dialogSize;
            mTextPosition = tmpText.dialogPosition;
        }

        icon2D = compressTips.transform.FindChild("2DIcon");
        icon3D = compressTips.transform.FindChild("3DIcon");

        Transform tmpuppoint = compressTips.transform.FindChild("upBack");
        Transform tmpdownpoint = compressTips.transform.FindChild("downBack");
        if (tmpuppoint != null)
        {
            tmpuppoint.localPosition = StoryLinePrefab.OffsetToPosition(upBackPosition);
        }
        if (tmpdownpoint != null)
        {
            tmpdownpoint.localPosition = StoryLinePrefab.OffsetToPosition(downBackPosition);
        }

        // Both portraits are hidden first and one is re-enabled, so a portrait from an earlier
        // play does not linger.
        icon2D.gameObject.SetActive(false);
        icon3D.gameObject.SetActive(false);
        Transform tmpPrefab = null;
        if (isShreeD)
        {
            icon3D.gameObject.SetActive(true);
            // The player portrait is a clone of the player's EntityController. It is stored on
            // StoryLinePrefab.instance.mPlayerPrefab so CloseCompressTip can despawn it.
            if (isPlayer)
            {
                if (CreateScene.mPlayerEntityController != null)
                {
                    EntityController controller = CreateScene.mPlayerEntityController.GetComponent<EntityController>();
                    if (controller != null)
                    {
                        EntityController cloneController = controller.Clone();
                        if (cloneController != null)
                        {
                            tmpPrefab = cloneController.transform;
                            StoryLinePrefab.instance.mPlayerPrefab = cloneController;
                        }
                    }

                }

            }
            else
            {
                // A pooled model left from an earlier play is returned before a new one is
                // spawned, so prefab holds at most one model.
                if (prefab != null)
                {
                    StoryLinePrefab.instance.DespawnPrefab(spwanName, prefab);
                }
                tmpPrefab = prefab = StoryLinePrefab.instance.SpawnPrefab(spwanName,objectName);
                if(tmpPrefab !=null)
                {
                    tmpPrefab.gameObject.SetActive(true);
                    EntityController controller = tmpPrefab.GetComponent<EntityController>();
                    if(controller)
                    {
                        // Fits weapon parts looked up by weaponName and turns off the nav agent.
                        // It then zeroes the nav, character and entity transforms so the model
                        // sits at its root, which is placed below.
                        WeaponNameParam param = StoryLinePrefab.GetPrefabWeapon(weaponName);
                        controller.SetupParts(param._partLeft, param._partRight, param._partBack,
                            param._effectLeft, param._effectRight, param._effectBack,objectName);
                        controller.EnableNavMeshAgent(false);
                        controller.navTransformCache.localPosition = Vector3.zero;
                        controller.characterTrans.localPosition = Vector3.zero;
                        controller.entityTransCache.localPosition = Vector3.zero;
                    }
                }
            }

        }
        else
        {
            icon2D.gameObject.SetActive(true);
            icon2D.transform.localPosition = StoryLinePrefab.OffsetToPosition(show2DPosition);
            UISprite CompressIcon = icon2D.FindChild("icon").GetComponent<UISprite>();
            CompressIcon.spriteName = show2DName;
            CompressIcon.MakePixelPerfect();
        }

        // The layer is set on the model object before it is parented under 3DIcon and placed with
        // the configured offset, rotation and scale.
        if (tmpPrefab != null)
        {
            int Layer = LayerMask.NameToLayer("UIStory");
            NGUITools.SetLayer(tmpPrefab.gameObject, Layer);

            tmpPrefab.transform.parent = icon3D.transform;
            tmpPrefab.localPosition = StoryLinePrefab.OffsetToPosition(localPosition);
            tmpPrefab.localEulerAngles = localEulerAngles;
            tmpPrefab.localScale = localScale;
        }

        Transform text = compressTips.transform.FindChild("Text");
        if (text != null)
        {
            UILabel textLabel = text.GetComponent<UILabel>();
            textLabel.text = mText;
            textLabel.fontSize = mTextSize;
            text.localPosition = StoryLinePrefab.OffsetToPosition(mTextPosition);
        }

        if (isShowEffect)
        {
            // The typewriter is added on first use and then reused. ResetToBeginning restarts the
            // reveal on each play.
            TypewriterEffect xx = text.GetComponent<TypewriterEffect>();
            if (xx == null)
            {
                xx = text.gameObject.AddComponent<TypewriterEffect>();
            }
            xx.charsPerSecond = charsPerSecond;
            xx.fadeInTime = fadeInTime;
            xx.delayOnPeriod = delayOnPeriod;
            xx.delayOnNewLine = delayOnNewLine;
            xx.ResetToBeginning();
        }

        Transform tmpname = compressTips.transform.FindChild("Name");
        if (tmpname != null)
        {
            UILabel nameLabel = tmpname.GetComponent<UILabel>();
            nameLabel.text = mName;
            nameLabel.fontSize = mNameSize;
            tmpname.localPosition = StoryLinePrefab.OffsetToPosition(mNamePosition);
        }

        Transform btn = compressTips.transform.FindChild("Button");

        // The handler is always removed and re-added only when isClickTrigger is set. A play
        // without click triggering therefore drops a handler left by an earlier play.
        StoryLinePrefab.OnClickStoryLineEvent -= OnButtonClick;
        if (isClickTrigger)
        {
            StoryLinePrefab.OnClickStoryLineEvent += OnButtonClick;
        }

        // Cancelling first makes a repeated play restart the mShowTime countdown.
        CancelInvoke("OnShowTimeEndClick");
        Invoke("OnShowTimeEndClick", mShowTime);
    }

    /// <summary>
    /// Applies the same layer, parent and placement steps as the portrait block in SetCompressTips
    /// to a given transform.
    /// </summary>
    private void LoadFinish(Transform trans)
    {
        if (trans != null)
        {
            int Layer = LayerMask.NameToLayer("UIStory");
            NGUITools.SetLayer(trans.gameObject, Layer);

            trans.parent = icon3D.transform;
            trans.localPosition = StoryLinePrefab.OffsetToPosition(localPosition);
            trans.localEulerAngles = localEulerAngles;
            trans.localScale = localScale;
        }
    }

    /// <summary>
    /// Timeout path. It unsubscribes the click handler so a late click cannot start a second close.
    /// The follow-up cutscene starts at once, not after the fade.
    /// </summary>
    void OnShowTimeEndClick()
    {
        StoryLinePrefab.OnClickStoryLineEvent -= OnButtonClick;
        TweenAlpha tmpalpha = compressTips.GetComponent<TweenAlpha>();
        if (tmpalpha != null)
        {
            // The fade starts from the previous target alpha (1 after the fade-in), so it begins
            // at what is shown and ends at 0.
            tmpalpha.from = tmpalpha.to;
            tmpalpha.to = 0f;
            tmpalpha.Play(true);
            tmpalpha.enabled = true;
            tmpalpha.SetOnFinished(this.CloseCompressTip);
        }
        if (!mLastStory.Equals(string.Empty))
        {
            StoryLinePrefab.instance.PlayCutscene(mLastStory);
        }

    }

    /// <summary>
    /// Runs when the fade-out finishes: hides both portraits, then releases whichever model this
    /// play created.
    /// </summary>
    private void CloseCompressTip()
    {
        icon3D.gameObject.SetActive(false);
        icon2D.gameObject.SetActive(false);
        if (!isPlayer)
        {
            if (isShreeD && prefab !=null)
            {
                EntityController controller = prefab.GetComponent<EntityController>();
                if(controller !=null)
                {
                    controller.DespawnParts();
                }
                // DespawnPrefab returns false when the prefab could not be returned under
                // spwanName; that case is logged. The reference is then cleared either way.
                bool result = StoryLinePrefab.instance.DespawnPrefab(spwanName, prefab);
                if(!result)
                {
                    Debug.LogError(prefab.name + " 没有找到孩子物体 ");
                }
                prefab = null;
            }
        }
        else
        {
            // Player path: the clone stored during setup despawns itself and the shared reference
            // is cleared.
            if(StoryLinePrefab.instance.mPlayerPrefab !=null)
            {
                StoryLinePrefab.instance.mPlayerPrefab.DespawnSelf();
                StoryLinePrefab.instance.mPlayerPrefab = null;
            }
        }
        // Hides the object referenced by the linked Event_AudioSource, if both are present.
        if (audioSourceObject != null)
        {
            Event_AudioSource mSource = audioSourceObject.GetComponent<Event_AudioSource>();
            if (mSource != null)
            {
                if (mSource.mGameObject != null)
                    mSource.mGameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Click path, matched by name prefix. It unsubscribes before anything else so it runs once.
    /// </summary>
    void OnButtonClick(string surName)
    {
        if (!surName.StartsWith("btn_compressTips"))
            return;
        StoryLinePrefab.OnClickStoryLineEvent -= OnButtonClick;
        // Unity's overloaded equality reports a destroyed component as null, so a handler still on
        // the static event stops here.
        if (this == null)
            return;

        // Cancelling the pending timeout keeps OnShowTimeEndClick from fading and starting
        // mLastStory a second time.
        base.CancelInvoke("OnShowTimeEndClick");
        TweenAlpha tmpalpha = compressTips.GetComponent<TweenAlpha>();
        if (tmpalpha != null)
        {
            tmpalpha.from = tmpalpha.to;
            tmpalpha.to = 0f;
            tmpalpha.ResetToBeginning();
            tmpalpha.Play(true);
            tmpalpha.enabled = true;
            tmpalpha.SetOnFinished(this.CloseCompressTip);
        }
        if (!mLastStory.Equals(string.Empty))
        {
            StoryLinePrefab.instance.PlayCutscene(mLastStory);
        }
    }

}

/*
 * Shows a generic tip panel with either a 2D icon or a pooled 3D model playing an animator state,
 * plus a name and text, and hides it after mShowTime. SetGenericTips caches the panel, positions
 * it and swaps the model. It then fills the labels and schedules OnButtonClick, which takes no
 * argument here and hides the panel, returns the model to its pool and disables the linked audio
 * object.
 */
using UnityEngine;

[CutsceneEventOverrideName("Set Generic Tips ")]
[AddComponentMenu("Cutscene/Events/Set Generic Tips")]
public class Event_SetGenericTips : CutsceneEvent
{
    public bool isShreeD;
    //模型
    public string mModelName = string.Empty;
    public Vector3 mModelPosition = Vector3.zero;
    public Vector3 mModelRotate = Vector3.zero;
    public Vector3 mModelSize = Vector3.one;
    public string mAnimatorName = string.Empty;
    public string mIconName = string.Empty;
    public Vector3 mIconPosition = Vector3.zero;
    //文字
    public string mName = string.Empty;
    public int mNameSize = 30;
    public Vector3 mNamePosition = Vector3.zero;
    public string mText = string.Empty;
    public int mTextSize = 20;
    public Vector3 mTextPosition = Vector3.zero;
    public bool isShowEffect;
    public float fadeInTime;
    public float delayOnPeriod;
    public float delayOnNewLine;

    public float mShowTime = 3f;
    public Vector3 mPosition = Vector3.zero;
    public int charsPerSecond = 20;

    public eSpwanPoolName spwanType;
    public string spwanName = string.Empty;

    private Transform genericTips;
    private Transform icon2D;
    private Transform icon3D;
    private Transform prefab;



    public bool isPlayAudioSource;
    public GameObject audioSourceObject;

    public void PlayGenericTips()
    {
        SetGenericTips();
    }

    private void SetGenericTips()
    {
        if (genericTips == null)
        {
            genericTips = StoryLinePrefab.instance.GetGenericTips();
            genericTips.gameObject.SetActive(true);
        }
        // Only the whole panel goes through OffsetToPosition. The model, icon, name and text
        // positions are applied as raw local positions.
        genericTips.localPosition = StoryLinePrefab.OffsetToPosition(mPosition);
        icon2D = genericTips.FindChild("2DIcon");
        icon3D = genericTips.FindChild("3DIcon");
        // Both portraits are turned off, then the one matching isShreeD is turned back on.
        icon2D.gameObject.SetActive(false);
        icon3D.gameObject.SetActive(false);

        if (isShreeD)
        {
            icon3D.gameObject.SetActive(true);
            // The previous model is despawned and deactivated before a new spawn, so repeated
            // plays do not stack models under 3DIcon.
            if (prefab != null)
            {
                StoryLinePrefab.instance.DespawnPrefab(spwanName,prefab);
                prefab.gameObject.SetActive(false);
            }
            prefab = StoryLinePrefab.instance.SpawnPrefab(spwanName,mModelName);
            if (prefab != null)
            {
                prefab.gameObject.SetActive(true);
                prefab.transform.parent = icon3D.transform;
                prefab.localPosition = mModelPosition;
                prefab.localEulerAngles = mModelRotate;
                prefab.localScale = mModelSize;
                // The first Animator found in the model's hierarchy, including its root, plays the
                // state named by mAnimatorName.
                Animator anim = prefab.GetComponentInChildren<Animator>();
                if (anim != null)
                {
                    anim.Play(mAnimatorName);
                }
                // The layer is set after parenting, on the model object and not on 3DIcon.
                int Layer = LayerMask.NameToLayer("UIStory");
                NGUITools.SetLayer(prefab.gameObject, Layer);
            }

        }
        else
        {
            icon2D.gameObject.SetActive(true);
            icon2D.transform.localPosition = mIconPosition;
            UISprite CompressIcon = icon2D.FindChild("icon").GetComponent<UISprite>();
            CompressIcon.spriteName = mIconName;
        }

        UILabel tmpName = genericTips.FindChild("name").GetComponent<UILabel>();
        tmpName.text = mName;
        tmpName.transform.localPosition = mNamePosition;
        tmpName.fontSize = mNameSize;

        UILabel tmpText = genericTips.FindChild("text").GetComponent<UILabel>();
        tmpText.text = mText;
        tmpText.transform.localPosition = mTextPosition;
        tmpText.fontSize = mTextSize;

        if (isShowEffect)
        {
            // The typewriter is added on first use and reused afterwards. ResetToBeginning
            // restarts the reveal for each new text.
            TypewriterEffect xx = tmpText.GetComponent<TypewriterEffect>();
            if (xx == null)
            {
                xx = tmpText.gameObject.AddComponent<TypewriterEffect>();
            }
            xx.charsPerSecond = charsPerSecond;
            xx.fadeInTime = fadeInTime;
            xx.delayOnPeriod = delayOnPeriod;
            xx.delayOnNewLine = delayOnNewLine;
            xx.ResetToBeginning();
        }

        // This OnButtonClick is the timed close, not a click handler. Cancelling first restarts
        // the countdown on a repeated play.
        CancelInvoke("OnButtonClick");
        Invoke("OnButtonClick", mShowTime);
    }

    /// <summary>
    /// Applies the same placement, animator and layer steps as the spawn block in SetGenericTips to
    /// a given transform.
    /// </summary>
    private void LoadFinish(Transform trans)
    {
        if (trans != null)
        {
            trans.gameObject.SetActive(true);
            trans.transform.parent = icon3D.transform;
            trans.localPosition = mModelPosition;
            trans.localEulerAngles = mModelRotate;
            trans.localScale = mModelSize;
            Animator anim = trans.GetComponentInChildren<Animator>();
            if (anim != null)
            {
                anim.Play(mAnimatorName);
            }
            int Layer = LayerMask.NameToLayer("UIStory");
            NGUITools.SetLayer(trans.gameObject, Layer);
        }
    }

    private void OnButtonClick()
    {
        // The panel is deactivated but stays cached in genericTips.
        genericTips.gameObject.SetActive(false);
        if (prefab != null)
        {
            StoryLinePrefab.instance.DespawnPrefab(spwanName,prefab);
            prefab.gameObject.SetActive(false);
            // Clearing the reference keeps the next SetGenericTips from despawning the same model
            // again.
            prefab = null;
        }
        if (audioSourceObject != null)
        {
            Event_AudioSource mSource = audioSourceObject.GetComponent<Event_AudioSource>();
            if (mSource != null)
            {
                mSource.mGameObject.SetActive(false);
            }
        }
    }
}

/*
 * Draws a temporary range marker with Vectrosity: a circle, a rectangle, or a fan made of an arc
 * and two radii, relative to this transform. Each draw method destroys the previous line, builds a
 * new one with the given tint, moves its object under this object's parent, and schedules
 * DespawnObject after delay seconds, which hides this object and the line. When alphaFlag is set,
 * Update pulses the tint alpha along a sine wave. Start draws a default red circle of radius 10
 * for 100 seconds only if no shape has been drawn yet.
 */
using UnityEngine;
using Vectrosity;

/// <summary>
/// 范围提示
/// </summary>
public class PromptScope : MonoBehaviour
{
    public Material mLineMaterial;

    private VectorLine mVectorLine;
    private Transform mTransformCache;
    private GameObject mGameOnject;
    private float mDataTime;

    public float mAlphaspeed = 10;
    private bool mAlphaFlag;


    /// <summary>
    /// Colour of the last draw; Update changes only its alpha.
    /// </summary>
    private Color tmpColor = new Color();

    void Awake()
    {
        mTransformCache = transform;
    }

    void Start()
    {
        if (mVectorLine == null)
            DrawCircle(10, 100, Color.red);

    }

    public GameObject DrawCircle(float radius, float delay, Color color, bool alphaFlag = false)
    {
        tmpColor = color;
        // Removes the previous line before a new one is built, so one component shows one shape at
        // a time.
        VectorLine.Destroy(ref mVectorLine);
        mVectorLine = new VectorLine("OrbitLine", new Vector3[150], color, mLineMaterial, 8.0f, LineType.Continuous);
        mVectorLine.drawTransform = this.transform;
        mVectorLine.material.SetColor("_TintColor", tmpColor);
        mVectorLine.active = true;
        mVectorLine.MakeCircle(Vector3.zero, Vector3.up, radius);

        mVectorLine.Draw3DAuto();
        mVectorLine.vectorObject.transform.parent = transform.parent;
        mAlphaFlag = alphaFlag;
        Invoke("DespawnObject", delay);
        return gameObject;
    }

    public GameObject DrawRect(Vector3 topLeft, Vector3 bottomRight, float delay, Color color, bool alphaFlag = false)
    {
        tmpColor = color;
        VectorLine.Destroy(ref mVectorLine);
        mVectorLine = new VectorLine("OrbitLine", new Vector3[60], color, mLineMaterial, 8.0f, LineType.Continuous);
        mVectorLine.drawTransform = this.transform;
        mVectorLine.material.SetColor("_TintColor", tmpColor);
        mVectorLine.active = true;
        mVectorLine.MakeRect(topLeft, bottomRight);
        mVectorLine.Draw3DAuto();
        mVectorLine.vectorObject.transform.parent = transform.parent;
        mAlphaFlag = alphaFlag;
        Invoke("DespawnObject", delay);
        return gameObject;
    }

    /// <summary>
    /// angle is the full opening in radians, since it is halved before Sin and Cos. pos1 and pos2
    /// are the arc ends at distance radius, mirrored about +Z, and pos3 and pos4 are control
    /// points. Example: radius 10 and angle π/2 give ends at (∓7.07, 0, 7.07) and controls at
    /// (∓5.66, 0, 8.49).
    /// </summary>
    public GameObject MakeCurve(float radius, float angle, float delay, Color color, bool alphaFlag = false)
    {
        tmpColor = color;
        VectorLine.Destroy(ref mVectorLine);
        mVectorLine = new VectorLine("OrbitLine", new Vector3[130], color, mLineMaterial, 8.0f, LineType.Continuous);
        mVectorLine.drawTransform = this.transform;
        mVectorLine.material.SetColor("_TintColor", tmpColor);
        mVectorLine.active = true;

        Vector3[] linePoints = new Vector3[4];
        float sin = Mathf.Sin(angle / 2);
        float cos = Mathf.Cos(angle / 2);
        Vector3 pos = Vector3.zero;
        Vector3 pos1 = new Vector3(-radius * sin, 0, radius * cos);
        Vector3 pos2 = new Vector3(radius * sin, 0, radius * cos);
        Vector3 pos3 = new Vector3(-4 * radius * sin / 5, 0, radius * cos + (radius / cos - radius * cos) / 5);
        Vector3 pos4 = new Vector3(4 * radius * sin / 5, 0, radius * cos + (radius / cos - radius * cos) / 5);
        // Vectrosity reads the four points as start anchor, its control, end anchor and its
        // control.
        linePoints[0] = pos1;
        linePoints[1] = pos3;
        linePoints[2] = pos2;
        linePoints[3] = pos4;
        //线段需要的点个数+1
        mVectorLine.Resize(61);
        mVectorLine.MakeCurve(linePoints, 60, 0);
        mVectorLine.Draw3DAuto();//画出第一段

        Vector3[] linePoints1 = new Vector3[4];
        // With anchors and controls on the same points, the curve is a straight radius from the
        // origin to pos1.
        linePoints1[0] = pos;
        linePoints1[1] = pos;
        linePoints1[2] = pos1;
        linePoints1[3] = pos1;
        mVectorLine.points3 = linePoints1;
        mVectorLine.Resize(122);
        mVectorLine.MakeCurve(linePoints1, 60, 61);
        mVectorLine.Draw3DAuto();//画出第二段

        Vector3[] linePoints2 = new Vector3[4];
        linePoints2[0] = pos;
        linePoints2[1] = pos;
        linePoints2[2] = pos2;
        linePoints2[3] = pos2;
        mVectorLine.points3 = linePoints2;
        mVectorLine.Resize(183);
        mVectorLine.MakeCurve(linePoints2, 60, 122);
        mVectorLine.SetDistances();
        mVectorLine.Draw3DAuto();
        mVectorLine.vectorObject.transform.parent = transform.parent;

        mAlphaFlag = alphaFlag;
        Invoke("DespawnObject", delay);
        return gameObject;
    }

    void Update()
    {
        if (mAlphaFlag)
        {
            // Example: with mAlphaspeed 10 the phase advances 10 per second, a period of about
            // 0.63 s, and the alpha swings between 0.1 and 1.1.
            mDataTime += Time.deltaTime * mAlphaspeed;
            tmpColor.a = Mathf.Sin(mDataTime) * 0.5f + 0.6f;
            mVectorLine.material.SetColor("_TintColor", tmpColor);

        }
    }

    /// <summary>
    /// The line is only deactivated here; the next draw call destroys and replaces it.
    /// </summary>
    public void DespawnObject()
    {
        this.gameObject.SetActive(false);
        mVectorLine.active = false;
    }
}

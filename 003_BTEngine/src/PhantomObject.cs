/*
 * Pooled afterimage. Fire spawns an instance from the "PhantomPool" SpawnPool, bakes the current
 * pose of a skinned mesh into that instance's own Mesh, and fades the material alpha from 0 to
 * alpha over fadeIn. After life plus fadeIn seconds, OnHide fades it back to 0 over fadeOut, and
 * the tween's completion returns the instance to the pool. The pool and the prefab are looked up
 * lazily and cached in statics.
 */
using DG.Tweening;
using UnityEngine;

public class PhantomObject : MonoBehaviour
{
    Mesh _mesh;
    MeshFilter _meshFilter;
    MeshRenderer _render;
    Material _mat;
    Color _colTemp;
    DG.Tweening.Tweener _tweener;
    Transform _transCache;
    float _fadeIn;
    float _fadeOut;
    float _alpha;

    private static SpawnPool _pool;

    private static Transform _transPrefab = null;

    public static void Fire(SkinnedMeshRenderer skin, Transform trans, float life, float fadeIn, float fadeOut, float alpha)
    {
        // Example: PhantomEffect's values (life 0.5, fadeIn 0.2, fadeOut 0.5) keep the image up
        // for 0.7 s before OnHide, then despawn it about 1.2 s after spawning.
        Transform temp = pool.Spawn(prefab, trans.position, trans.rotation);

        temp.gameObject.SetActive(true);

        PhantomObject p = temp.GetComponent<PhantomObject>();

        p.Show(skin, life, fadeIn, fadeOut, alpha);
    }

    void Awake()
    {
        // One Mesh per pooled instance, refilled by BakeMesh on every reuse.
        _mesh = new Mesh();
        _meshFilter = GetComponent<MeshFilter>();
        _render = GetComponent<MeshRenderer>();
        // Renderer.material gives this renderer its own material copy, so fading one afterimage
        // leaves the others unchanged.
        _mat = _render.material;

        this._transCache = transform;
    }

    private void Show(SkinnedMeshRenderer skin, float life, float fadeIn, float fadeOut, float alpha)
    {
        skin.BakeMesh(_mesh);
        _meshFilter.mesh = _mesh;
       
        _fadeIn = fadeIn;
        _fadeOut = fadeOut;
        _alpha = alpha;

        // Starts at 0 so a reused instance does not show its previous alpha before fading in.
        matAlpha = 0f;

        life += _fadeIn;

        DOTween.To(() => { return this.matAlpha; }, x => { this.matAlpha = x; }, _alpha, _fadeIn);

        Invoke("OnHide", life);
    }

    void OnHide()
    {
        _tweener = DOTween.To(() => { return this.matAlpha; }, x => { this.matAlpha = x; }, 0f, _fadeOut);
        _tweener.OnComplete(this.OnDespawn);
    }

    void OnDespawn()
    {
        pool.Despawn(_transCache);
    }

    /// <summary>
    /// Color is a struct, so the colour is copied into _colTemp, changed and assigned back; setting
    /// .a on _mat.color directly would not compile.
    /// </summary>
    float matAlpha
    {
        get
        {
            this._colTemp = this._mat.color;

            return this._colTemp.a;
        }

        set
        {
            this._colTemp = this._mat.color;

            this._colTemp.a = value;

            this._mat.color = this._colTemp;
        }
    }

    /// <summary>
    /// TryGetValue leaves _pool null when no pool has that name, so the lookup repeats on each
    /// access until one exists.
    /// </summary>
    private static SpawnPool pool
    {
        get
        {
            if (_pool == null)
            {
                PoolManager.Pools.TryGetValue("PhantomPool", out _pool);
            }
            return _pool;
        }
    }

    private static Transform prefab
    {
        get
        {
            if (_transPrefab == null)
            {
                pool.prefabs.TryGetValue("PhantomObject", out _transPrefab);
            }
            return _transPrefab;
        }

    }
}

/*
 * Plays a dissolve-and-scale transition on an entity. OnEffectBegin spawns an entry effect and a
 * duration particle on the entity's transform. It swaps each child renderer's material for a copy
 * of _sourceMat that carries the original main texture. It then tweens "_DissolveValue" from 1 to
 * -1 and the entity's uniform scale from 1 to the given scale. OnEffectEnd spawns an exit effect,
 * tweens both values back to 1 and schedules OnEffectFinished, which restores the backed-up
 * materials and later despawns the particle and this object. OnEffectBegin must run before
 * OnEffectEnd, because the scaleVal setter uses _targetEntity.
 */
using UnityEngine;
using System.Collections.Generic;
using DG;
using System;
using DG.Tweening;

public class GradientTransEffect : MonoBehaviour 
{
    public Material _sourceMat;

    private Renderer[] _targetRender;
    /// <summary>
    /// Copies of _sourceMat, reused across runs; the list only grows, and entry i is paired with
    /// renderer i.
    /// </summary>
    List<Material> _matBufferForModify = new List<Material>();
    /// <summary>
    /// Original renderer materials in renderer order; cleared once they are put back.
    /// </summary>
    List<Material> _matBackupForRecover = new List<Material>();

    EntityController _targetEntity;
    Transform _transParticle;

    /// <summary>
    /// True between OnEffectBegin and OnEffectEnd; while it is true, a repeated OnEffectBegin skips
    /// the backup and the material swap.
    /// </summary>
    bool _startFlag = false;

    float _dissVal = 1;

    float _sacle = 1;
    float _scaleVal = 1;

    private string _effIn = string.Empty;
    private string _effOut = string.Empty;
    private string _effDur = string.Empty;

    /// <summary>
    /// Slots 0 and 1 hold the begin tweens; slots 2 and 3 hold the end tweens.
    /// </summary>
    private Tweener[] _tweener = new Tweener[4];

    float _fadeIn = 0;
    float _fadeOut = 0;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    #region Public
    /// <summary>
    /// 特效开始
    /// </summary>
    /// <param name="fadeIn">fadeIn.</param>
    /// <param name="fadeOut">fadeOut.</param>
    /// <param name="scale">Scale.</param>
    /// <param name="effIn">Eff in.</param>
    /// <param name="effDur">Eff dur.</param>
    /// <param name="effOut">Eff out.</param>
    public void OnEffectBegin(EntityController entity, float fadeIn, float fadeOut, float scale, string effDur, string effIn, string effOut)
    {
        if (entity == null) return;

        // Kill(true) completes each running tween before killing it, so a pending end tween jumps
        // straight to dissolve 1 and scale 1.
        for (int i = 0, max = _tweener.Length; i < max; i++)
        {
            if (_tweener[i] != null)
            {
                _tweener[i].Kill(true);
                _tweener[i] = null;
            }
        }

        // A previous end is still waiting, so its materials are restored and its particle
        // despawned now; this leaves the backup list empty before it is refilled below.
        if (IsInvoking("OnEffectFinished"))
        {
            CancelInvoke("OnEffectFinished");
            for (int i = 0, max = _matBackupForRecover.Count; i < max; i++)
            {
                _targetRender[i].material = _matBackupForRecover[i];
            }
            _matBackupForRecover.Clear();
            if (_transParticle != null)
            {
                EffectManager.DespawnEff(_transParticle);
            }
        }

        _effIn = effIn;
        _effOut = effOut;
        _effDur = effDur;

        _sacle = scale;
        _fadeIn = fadeIn;
        _fadeOut = fadeOut;

        _targetEntity = entity;

        EffectManager.NewEffect(_effIn, entity.entityTransCache, 3, true);

        // Only the duration effect is kept, so it can be stopped and despawned later.
        _transParticle = EffectManager.NewEffect(_effDur, entity.entityTransCache);

        _targetRender = entity.allChildrenRenderer;

        if (!_startFlag)
        {
            if (_targetRender != null)
            {
                for (int i = 0; i < _targetRender.Length; i++)
                {
                    _matBackupForRecover.Add(_targetRender[i].material);
                }
            }

            // Example: 5 renderers and 3 buffered copies give 5 - 3 = 2 new materials.
            if (_matBufferForModify.Count < _matBackupForRecover.Count)
            {
                for (int i = 0, max = _matBackupForRecover.Count - _matBufferForModify.Count; i < max; i++)
                    _matBufferForModify.Add(new Material(_sourceMat));
            }
                
            for (int i = 0, max = _matBackupForRecover.Count; i < max; i++)
            {
                // The copy takes the original texture, so the dissolve material shows the same
                // surface.
                _matBufferForModify[i].mainTexture = _matBackupForRecover[i].mainTexture;
            }

            if (_targetRender != null)
            {
                for (int i = 0, max = _targetRender.Length; i < max; i++)
                {
                    _targetRender[i].material = _matBufferForModify[i];
                }
            }
        }



        // Setting scaleVal needs _targetEntity, which was assigned above. Example: scale 1.5 and
        // fadeIn 0.5 grow the entity from 1 to 1.5 over half a second while dissolve runs from 1
        // to -1.
        dissVal = 1;
        scaleVal = 1;

        _tweener[0] = DOTween.To(() => dissVal, x => dissVal = x, -1f, _fadeIn);
        _tweener[1] = DOTween.To(() => scaleVal, x => scaleVal = x, _sacle, _fadeIn);


        _startFlag = true;
    }

    /// <summary>
    /// 特效结束
    /// </summary>
    public void OnEffectEnd()
    {
        if (!_startFlag) return;

        EffectManager.NewEffect(_effOut, _targetEntity.entityTransCache, 3, true);

        // The delay equals the tween length, so materials are restored once the fade-out finishes.
        Invoke("OnEffectFinished", _fadeOut);

        _tweener[2] = DOTween.To(() => dissVal, x => dissVal = x, 1, _fadeOut);
        _tweener[3] = DOTween.To(() => scaleVal, x => scaleVal = x, 1, _fadeOut);

        _startFlag = false;

    }

    public void ShutDown()
    {
        // With no arguments, this cancels every pending Invoke on this behaviour, including
        // OnEffectFinished and DespawnParticle.
        CancelInvoke();
        for (int i = 0, max = _tweener.Length; i < max; i++)
        {
            if (_tweener[i] != null)
            {
                // Killing without completing leaves dissolve and scale at whatever value they had
                // reached.
                _tweener[i].Kill();
                _tweener[i] = null;
            }
        }
        _startFlag = false;

        for (int i = 0, max = _matBackupForRecover.Count; i < max; i++)
        {
            _targetRender[i].material = _matBackupForRecover[i];
        }
        _matBackupForRecover.Clear();

        DespawnParticle();
    }

    #endregion

    #region Private

    void OnEffectFinished()
    {
        for (int i = 0, max = _targetRender.Length; i < max; i++)
        {
            _targetRender[i].material = _matBackupForRecover[i];
        }
        _matBackupForRecover.Clear();

        if (_transParticle != null)
        {
            ParticleSystem particleSys = _transParticle.GetComponent<ParticleSystem>();
            if (particleSys != null)
            {
                // Emission stops first, and the particle is despawned two seconds later so
                // existing particles can play out.
                particleSys.Stop();
            }
        }

        Invoke("DespawnParticle", 2f);
    }

    void DespawnParticle()
    {
        if (_transParticle != null)
        {
            EffectManager.DespawnEff(_transParticle);
        }
        // Despawns this object itself through EffectManager.
        EffectManager.DespawnEff(transform);
    }

    #endregion

    #region Property
    public float dissVal
    {
        get { return _dissVal; }
        set
        {
            _dissVal = value;
            // Writes to every buffered material, including any copies not currently assigned to a
            // renderer.
            for (int i = 0, max = _matBufferForModify.Count; i < max; i++)
                _matBufferForModify[i].SetFloat("_DissolveValue", _dissVal);
        }
    }

    public float scaleVal
    {
        get { return _scaleVal; }
        set
        {
            _scaleVal = value;
            // Applies the same value to all three axes of the entity's local scale.
            _targetEntity.entityTransCache.localScale = new Vector3(_scaleVal, _scaleVal, _scaleVal);
        }
    }
    #endregion

}

/*
 * Wraps one WWW download in a component on its own GameObject and links that component into a
 * doubly linked chain of loaders. The manager calls Load to start the request. FixedUpdate, or any
 * GetProgress call, then polls the request. Once the request is done, the loader records any
 * error, marks itself finished and invokes its delegate a single time.
 */
using UnityEngine;

public class ResourceLoader : MonoBehaviour
{
    protected string _url = string.Empty;
    protected string _name = string.Empty;
    protected string _tag = string.Empty;
    protected string _lastError = string.Empty;

    protected WWW _www;
    protected bool _finished;
    protected VoidResourceLoaderDelegate _resLoaderDelegate;

    /// <summary>
    /// These are the neighbours in the queue chain. Setting next also points the new neighbour's
    /// pre back here, so callers assign only next.
    /// </summary>
    protected ResourceLoader _next;
    protected ResourceLoader _pre;


    public VoidResourceLoaderDelegate resLoaderDelegate
    {
        get
        {
            return _resLoaderDelegate;
        }
        set
        {
            _resLoaderDelegate = value;

        }
    }
    public string resUrl
    {
        get
        {
            return _url;
        }
        set
        {
            _url = value;
        }
    }

    public string resName
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    public ResourceLoader next
    {
        get
        {
            return _next;
        }
        set
        {
            _next = value;
            if (_next != null)
                _next.pre = this;
        }
    }

    public ResourceLoader pre
    {
        get
        {
            return _pre;
        }
        set
        {
            _pre = value;
        }
    }

    public WWW www
    {
        get
        {
            return _www;
        }
    }

    #region API
    public bool IsWWWNull()
    {
        if (_www == null)
            return true;

        return false;
    }

    /// <summary>
    /// Returns true as soon as the WWW reports done, even if the download failed, and false before
    /// Load has run.
    /// </summary>
    public bool IsLoadFinished()
    {
        if (_www == null)
            return false;

        if (_www.isDone)
            return true;

        return false;
    }

    public string GetWWWError()
    {
        return _lastError;
    }

    /// <summary>
    /// Polls first, so a download that has finished reports 1 right away. A failed download also
    /// reports 1 once it is done, because the poll marks it finished.
    /// </summary>
    public float GetProgress()
    {
        FixedUpdate();

        if (_finished)
            return 1.0f;

        if (_www != null)
        {
            if (_www.error == null || (_www.error != null && _www.error.Equals(string.Empty)))
                return _www.progress;
        }
        return 0.0f;
    }

    /// <summary>
    /// Joins pre to next through the next setter, which also repoints next.pre. Then it disposes
    /// the request and destroys the host object.
    /// </summary>
    public void OnDestory()
    {
        if (pre != null)
        {
            pre.next = next;
        }

        if (_www != null)
        {
            _www.Dispose();
            _www = null;
        }

        if (gameObject != null)
            Destroy(gameObject);
    }

    /// <summary>
    /// Returns this loader if Load has not run yet. Otherwise it recurses along next to the first
    /// unstarted loader, and returns null at the end of the chain.
    /// </summary>
    public ResourceLoader GetNextNotLoaded()
    {
        if (IsWWWNull())
            return this;

        if (next != null)
            return next.GetNextNotLoaded();

        return null;
    }
    #endregion

    #region MONO
    #endregion

    #region PRIVATE
    /// <summary>
    /// A request starts only once; a second call returns false and leaves the running request
    /// alone.
    /// </summary>
    internal bool Load()
    {
        if (_www != null)
            return false;

        _www = new WWW(_url);
        return true;
    }

    void FixedUpdate()
    {
        // The _finished flag makes sure the delegate fires only once, whether the download
        // succeeded or failed, even though this method runs every physics step and on every
        // GetProgress call.
        if (!_finished)
        {
            if (_www != null && _www.isDone)
            {
                if (_www.error != null && !_www.error.Equals(string.Empty) && _www.url != null)
                {
                    _lastError = _www.error;
                    MyDebug.LogError("_www.error=" + _www.error + "\t_www.url=" + _www.url);
                    _finished = true;
                    if (resLoaderDelegate != null)
                        resLoaderDelegate(this);
                }
                else
                {
                    _finished = true;
                    if (resLoaderDelegate != null)
                        resLoaderDelegate(this);
                }
            }
        }
    }
    #endregion

}

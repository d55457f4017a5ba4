/*
 * Queues named downloads as ResourceLoader objects and keeps them both in a list and in a linked
 * chain, with only a few running at a time. AddLoadTask appends a loader to the end of the chain,
 * and DoLoadTask starts unstarted loaders from the head. When a loader finishes,
 * OnResourceLoaderLoaded runs before the caller's callback: it removes the loader from the running
 * list and starts the next unstarted loader after it. Finished loaders stay in the main list until
 * they are destroyed, so progress and name lookups still count them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class WWWResourceManager
{
    /// <summary>
    /// Holds the loaders that have been started and not yet reported finished.
    /// </summary>
    static List<ResourceLoader> mLoadingList = new List<ResourceLoader>();
    /// <summary>
    /// Holds every loader ever added, in queue order, and matches the order of the next links.
    /// </summary>
    static List<ResourceLoader> mLoaderList = new List<ResourceLoader>();

    static int MAX_TASK_COUNT = 5;

    #region API
    public static ResourceLoader AddLoadTask(string strName, string strUrl, VoidResourceLoaderDelegate onLoadFinished, bool singleInst = true)
    {
        if (strUrl.Equals(string.Empty))
            return null;

        // Spaces are stripped rather than rejected, so a URL such as "a b.png" becomes "ab.png".
        if (strUrl.Contains(" "))
        {
            MyDebug.LogWarningFormat("res加载路径不允许有空格:{0}", strUrl);
            strUrl = strUrl.Replace(" ", string.Empty);
        }

        // With singleInst set, a second request for the same name returns the existing loader, and
        // the new callback is never attached.
        if (singleInst)
        {
            if (IsTaskExist(strName))
            {
                ResourceLoader lod = GetResourceLoder(strName);
                return lod;
            }
        }

        GameObject newGuy = new GameObject(strName);
        // The host object survives scene loads, so downloads continue across scenes.
        GameObject.DontDestroyOnLoad(newGuy);

        ResourceLoader newResourceLoader = newGuy.AddComponent(typeof(ResourceLoader)) as ResourceLoader;
        newResourceLoader.resName = strName;
        newResourceLoader.resUrl = strUrl.Trim();
        // The manager's handler is added first, so the next download is already starting when the
        // caller's callback runs.
        newResourceLoader.resLoaderDelegate += OnResourceLoaderLoaded;

        if (onLoadFinished != null)
            newResourceLoader.resLoaderDelegate += onLoadFinished;

        // Links the new loader after the current tail, which also sets its pre link through the
        // next setter.
        if (mLoaderList.Count > 0)
            mLoaderList[mLoaderList.Count - 1].next = newResourceLoader;
        mLoaderList.Add(newResourceLoader);

        return newResourceLoader;
    }


    /// <summary>
    /// Returns false for a loader that this manager does not hold. Otherwise the loader is removed
    /// from both lists and unlinked from the chain.
    /// </summary>
    public static bool DestoryResourceLoader(ResourceLoader resLoaderForDelete)
    {
        if (mLoaderList.Contains(resLoaderForDelete) == false)
            return false;

        mLoaderList.Remove(resLoaderForDelete);
        resLoaderForDelete.OnDestory();

        if (mLoadingList.Contains(resLoaderForDelete))
            mLoadingList.Remove(resLoaderForDelete);

        resLoaderForDelete = null;
        return true;
    }

    public static void DestoryAllResourceLoader()
    {
        ResourceLoader resLoader = null;
        for (int i = 0, c = mLoaderList.Count; i < c; i++)
        {
            resLoader = mLoaderList[i];
            if (null != resLoader)
            {
                resLoader.OnDestory();
            }
            resLoader = null;
        }

        mLoaderList.Clear();
        mLoadingList.Clear();
    }

    /// <summary>
    /// Does nothing when the running list is already at the limit. Otherwise it walks from the head
    /// and starts up to MAX_TASK_COUNT unstarted loaders. For example, with seven queued and none
    /// started, loaders one to five start, and the last two wait for finish callbacks.
    /// </summary>
    public static void DoLoadTask()
    {
        if (mLoadingList.Count >= MAX_TASK_COUNT || mLoaderList.Count == 0)
            return;

        ResourceLoader task = mLoaderList[0];

        for (int i = mLoadingList.Count; i < MAX_TASK_COUNT; i++)
        {
            // Every pass after the first begins from a loader that has just started, so
            // GetNextNotLoaded moves on past it.
            task = task.GetNextNotLoaded();
            if (task != null)
            {
                task.Load();
                mLoadingList.Add(task);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Reports only the head loader of the queue.
    /// </summary>
    public static float GetCurTaskProgress()
    {
        if (mLoaderList.Count <= 0)
            return 0.0f;

        return mLoaderList[0].GetProgress();
    }

    /// <summary>
    /// Averages GetProgress over all loaders. For example, four loaders at 1, 1, 0.5 and 0 give 2.5
    /// / 4 = 0.625.
    /// </summary>
    public static float GetTaskProgress()
    {
        float size = mLoaderList.Count;
        float progress = 0.0f;

        if (size == 0)
            return 0.0f;

        ResourceLoader loader = null;
        for (int i = 0, count = mLoaderList.Count; i < count; i++)
        {
            // GetProgress can fire finish callbacks, and a callback may destroy loaders. This
            // check stops the loop when the list shrinks below the cached count.
            if (i >= mLoaderList.Count)
                break;

            loader = mLoaderList[i];
            progress += loader.GetProgress();
        }
        progress = progress / size;

        return progress;
    }

    /// <summary>
    /// Checks only the first loader with a matching name. A failed download also counts as loaded.
    /// </summary>
    public static bool IsResourceLoaded(string strName)
    {
        ResourceLoader loader = null;
        for (int i = 0, count = mLoaderList.Count; i < count; i++)
        {
            loader = mLoaderList[i];
            if (loader != null)
            {
                if (loader.resName.Equals(strName))
                {
                    return loader.IsLoadFinished();
                }
            }
        }

        return false;
    }

    public static bool IsTaskExist(string strName)
    {
        ResourceLoader loader = null;
        for (int i = 0, count = mLoaderList.Count; i < count; i++)
        {
            loader = mLoaderList[i];
            if (loader != null)
            {
                if (loader.resName.Equals(strName))
                    return true;
            }
        }

        return false;
    }

    public static ResourceLoader GetResourceLoder(string strName)
    {
        ResourceLoader loader = null;
        for (int i = 0, count = mLoaderList.Count; i < count; i++)
        {
            loader = mLoaderList[i];
            if (loader != null)
            {
                if (loader.resName.Equals(strName))
                    return loader;
            }
        }

        return null;
    }
    #endregion

    #region PRIVATE
    /// <summary>
    /// For example, loaders A to F are queued and A to E are running. When A finishes, F is found
    /// through the chain, A leaves the running list, and F starts.
    /// </summary>
    static void OnResourceLoaderLoaded(ResourceLoader resLoader)
    {
        if (resLoader == null)
            return;

        ResourceLoader retLoader = resLoader.GetNextNotLoaded();

        if (mLoadingList.Count > 0)
            mLoadingList.Remove(resLoader);

        if (retLoader != null)
        {
            retLoader.Load();
            mLoadingList.Add(retLoader);
        }
    }
    #endregion
}

/*
 * Runs a queue of load tasks in order. Start resets the counters and calls LoadNext. LoadNext
 * begins tasks until it reaches one that cannot run synchronously. Each task's OnEnd runs its own
 * callback and then calls LoadNext on the singleton manager. Once every task has finished, the
 * queue is cleared and the finish callback runs.
 */
using System;
using System.Collections.Generic;

public class ILoadTask {
	private VoidDelegate mCallBack;
	public  bool  mCanSync = false;
	
	public ILoadTask(VoidDelegate callback, bool canSync)

	{
		mCallBack = callback;
		mCanSync = canSync;
	}
	
	public void Begin()
	{
		OnBegin();
	}
	
	virtual protected void OnBegin(){}
	
	public void OnEnd()
	{
		if(mCallBack != null)
			mCallBack();
		
		// The callback is cleared so that a repeated OnEnd cannot invoke it again. LoadNext still
		// runs and counts another finish.
		mCallBack = null;
		
		Singleton<LoadTaskMgr>.Instance.LoadNext();
	}
}

public class LoadTaskMgr {
	private VoidDelegate mCallBack;
	public List<ILoadTask> mLoadQueue = new List<ILoadTask>();
	private TemplateVoidDelegate<ILoadTask> mCallBackBeginLoadTask;
	private int mIdx = 0;
	private int mFinishCount = 0;
	
	public  void LoadNext()
	{
		// Every call counts as one finished task, except the first call made from Start.
		mFinishCount++;
		
	    if(mIdx < mLoadQueue.Count)
		{
			ILoadTask task;
			while(mIdx < mLoadQueue.Count)
			{
				task = mLoadQueue[mIdx ++];
				
				task.Begin();
				
				if(mCallBackBeginLoadTask != null)
					mCallBackBeginLoadTask(task);
				
				// Tasks marked mCanSync are started back to back without waiting. The loop stops
				// after starting the first task that is not marked.
				if(!task.mCanSync)
					break;
			}
				
		}
		else if(mFinishCount >= mLoadQueue.Count)
		{
			mLoadQueue.Clear();
			if(mCallBack != null)
				mCallBack();
		}
		
	}
	
	public  void AddLoadTask(ILoadTask task)
	{
	    mLoadQueue.Add(task );
	}
	
	//加入到加载队列后执行开始加载
	public  void Start(VoidDelegate finishCallback, TemplateVoidDelegate<ILoadTask> beginNewLoadCallBack)
	{
		// The count starts at -1 because Start's own call to LoadNext raises it to 0 before any
		// task has finished.
		mFinishCount = -1;
		mIdx = 0;
		mCallBack = finishCallback;
		mCallBackBeginLoadTask = beginNewLoadCallBack;
	    LoadNext( );
	}
}

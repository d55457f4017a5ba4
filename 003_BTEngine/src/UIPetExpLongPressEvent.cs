/*
 * Turns a tap into one added point and a long press into repeated additions. OnPressed waits 2
 * seconds, then OnBeginAddnum counts up every 0.3 seconds. OnClicked ends either mode and
 * dispatches event -988 with num, while CancelAll stops both timers without dispatching.
 */
using UnityEngine;
public class UIPetExpLongPressEvent : MonoBehaviour {
	public UIWrapper mWarpper = null; //技能下的btn
	public int num = 0; //需要添加的经验多
	public int maxnum = 0;
	public bool isPressed = false;

	// Use this for initialization
	void Start () {
		isPressed = false;
	}

	public void OnPressed()
	{
		if (!isPressed)
		{
			isPressed = true;
			num = 0;
			CancelInvoke("OnExpLongPress");
			Invoke("OnExpLongPress", 2);
		}
	}
	public void OnExpLongPress()
	{
		CancelInvoke("OnExpLongPress");
		InvokeRepeating("OnBeginAddnum", 0f, 0.3f);
	}
	public void OnBeginAddnum()
	{
		num++;

		// Holding with maxnum 10 gives num 1, 2 and 3 at 2.0, 2.3 and 2.6 seconds; from the third
		// tick on, every tick dispatches.
		if(num >= 3 || num >= maxnum)
        {
            EventDispatcher.Dispatch(-988, (Object)this);    
		}
	}
	public void OnReleased()
	{
	}
	public void CancelAll()
	{
		CancelInvoke("OnExpLongPress");
		isPressed = false;
		CancelInvoke("OnBeginAddnum");
		num = 0;
	}
	public void OnClicked()
	{
		isPressed = false;
		CancelInvoke("OnExpLongPress");
		if (IsInvoking("OnBeginAddnum"))
		{
			CancelInvoke("OnBeginAddnum");
			if(num !=0)
			{
                EventDispatcher.Dispatch(-988, (Object)this);   
			}
		}
		else
		{
			num = 1;
            EventDispatcher.Dispatch(-988, (Object)this);   
		}
	}
}

/*
 * Shows a rule button only when the IsShowRuleButton hook approves its sysname, hides it when no
 * hook is set, and forwards clicks to OnRuleEvent.
 */
using UnityEngine;

public class SystemRule : MonoBehaviour 
{
	public string sysname = string.Empty;
	
	void Awake()
	{
		if (SysOpenCallEvent.IsShowRuleButton != null)
			gameObject.SetActive(SysOpenCallEvent.IsShowRuleButton(sysname));
		else
			gameObject.SetActive(false);
	}
	
	void Start()
	{
	
	}
	
	void Update()
	{
		
	}
	
	public void OnClick()
	{ 
		if(SysOpenCallEvent.OnRuleEvent !=null)
		{
			SysOpenCallEvent.OnRuleEvent(sysname);
		}
	}

}

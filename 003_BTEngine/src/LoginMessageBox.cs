/*
 * Shows one shared login message box. A caller passes the text and a callback to SetBoxMsg, and
 * the OK or Close button sends true or false to that callback before hiding the box.
 */
using UnityEngine;

public class LoginMessageBox : MonoBehaviour
{
	public static LoginMessageBox instance = null;
	public UILabel msgText;
	public GameObject mBox;
	public UILabel lab_ok;
	public UILabel lab_close;
	/// <summary>
	/// Static, so each SetBoxMsg call replaces the previous callback.
	/// </summary>
	private static VoidBoolDelegate eventDelegate;
	private void Awake()
	{
		LoginMessageBox.instance = this;
	}
	private void Start()
	{
		this.lab_ok.text = c_init_info.GetValue("cstr_ok", "Ok");
		this.lab_close.text = c_init_info.GetValue("cstr_cancel", "Cancel");
	}
	public void OnClickOk()
	{
		if (LoginMessageBox.eventDelegate != null)
		{
			LoginMessageBox.eventDelegate(true);
		}
		this.mBox.SetActive(false);
	}
	public void OnClickClose()
	{
		if (LoginMessageBox.eventDelegate != null)
		{
			LoginMessageBox.eventDelegate(false);
		}
		this.mBox.SetActive(false);
	}
	/// <summary>
	/// Needs Awake to have set instance first.
	/// </summary>
	public static void SetBoxMsg(string textMsg, VoidBoolDelegate _eventDelegate)
	{
		LoginMessageBox.eventDelegate = _eventDelegate;
		LoginMessageBox.instance.msgText.text = textMsg;
		LoginMessageBox.instance.mBox.SetActive(true);
	}
}

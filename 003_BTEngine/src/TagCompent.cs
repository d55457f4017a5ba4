/*
 * Drives a strip of tabs held in mGameObject. Each tab root has child sprites for its released and
 * pressed backgrounds, a title label and an optional marker. The one tab whose GameObject name
 * matches is drawn as selected and all others as unselected. _Init must run first, because it
 * stores the label texts and finds the UIWrapper that OnClick notifies after repainting through
 * SetTagState.
 */
using UnityEngine;


public class TagCompent : MonoBehaviour {
    /// <summary>
    /// Children are looked up by these indices: 0 is the released background, 1 the pressed
    /// background, 2 the title label and 3 the optional marker. A tab missing any of the first
    /// three throws when it is repainted.
    /// </summary>
    public static string[] TagChildName = { "releasetbg", "pressbg", "titlelbl", "dangqian" };//子物体名
    /// <summary>
    /// NGUI color markup wraps the tab text: tagcolor1 for the selected tab, tagcolor2 for the
    /// others.
    /// </summary>
    public static string tagcolor1 = "[f4f6f5]{0}[-]";
    public static string tagcolor2 = "[d5d4d2]{0}[-]";
	
	public GameObject[] mGameObject;	
	
	private UIWrapper uwp;
	
	private string[] mcontenst;
	
	private string curselectname = string.Empty;
	
	public void _Init( string[] contents , string defaultselectname )
	{
        // contents[i] is the title for mGameObject[i], so the two counts must match. On a mismatch
        // the method logs and returns with nothing initialised.
        if (contents.Length != mGameObject.Length) { Debug.Log("TagCompent Num error"); return; }
        mcontenst = contents;
        uwp = NGUITools.FindInParents<UIWrapper>(gameObject);
        for (int i = 0; i < mGameObject.Length; i++)
        {
            // Selection is by name. If no tab is called defaultselectname, every tab is drawn
            // unselected and curselectname stays empty. Tabs sharing a name would all be drawn
            // selected.
            if (mGameObject[i].name == defaultselectname)
            {
                curselectname = defaultselectname;
                mGameObject[i].transform.FindChild(TagChildName[0]).GetComponent<UISprite>().gameObject.SetActive(false);
                mGameObject[i].transform.FindChild(TagChildName[1]).GetComponent<UISprite>().gameObject.SetActive(true);
                mGameObject[i].transform.FindChild(TagChildName[2]).GetComponent<UILabel>().text = string.Format(tagcolor1, contents[i]);

                Transform yincangxian = mGameObject[i].transform.FindChild(TagChildName[3]);
                if (yincangxian != null)
                {
                    yincangxian.gameObject.GetComponent<UISprite>().gameObject.SetActive(true);
                }
            }
            else
            {
                mGameObject[i].transform.FindChild(TagChildName[0]).GetComponent<UISprite>().gameObject.SetActive(true);
                mGameObject[i].transform.FindChild(TagChildName[1]).GetComponent<UISprite>().gameObject.SetActive(false);
                UIEventTrigger uet = mGameObject[i].GetComponent<UIEventTrigger>();
                mGameObject[i].transform.FindChild(TagChildName[2]).GetComponent<UILabel>().text = string.Format(tagcolor2, contents[i]);
                Transform yincangxian = mGameObject[i].transform.FindChild(TagChildName[3]);
                if (yincangxian != null)
                {
                    yincangxian.gameObject.GetComponent<UISprite>().gameObject.SetActive(false);
                }
            }
        }
	}
	
	/// <summary>
	/// Repaints every tab, not just the old and new ones, so no record of the previous selection is
	/// needed.
	/// </summary>
	public void SetTagState( string selectname )
	{
        for (int i = 0; i < mGameObject.Length; i++)
        {
            if (mGameObject[i].name == selectname)
            {
                mGameObject[i].transform.FindChild(TagChildName[0]).GetComponent<UISprite>().gameObject.SetActive(false);
                mGameObject[i].transform.FindChild(TagChildName[1]).GetComponent<UISprite>().gameObject.SetActive(true);
                mGameObject[i].transform.FindChild(TagChildName[2]).GetComponent<UILabel>().text = string.Format(tagcolor1, mcontenst[i]);

                Transform yincangxian = mGameObject[i].transform.FindChild(TagChildName[3]);
                if (yincangxian != null)
                {
                    yincangxian.gameObject.GetComponent<UISprite>().gameObject.SetActive(true);
                }
            }
            else
            {
                mGameObject[i].transform.FindChild(TagChildName[0]).GetComponent<UISprite>().gameObject.SetActive(true);
                mGameObject[i].transform.FindChild(TagChildName[1]).GetComponent<UISprite>().gameObject.SetActive(false);
                mGameObject[i].transform.FindChild(TagChildName[2]).GetComponent<UILabel>().text = string.Format(tagcolor2, mcontenst[i]);

                Transform yincangxian = mGameObject[i].transform.FindChild(TagChildName[3]);
                if (yincangxian != null)
                {
                    yincangxian.gameObject.GetComponent<UISprite>().gameObject.SetActive(false);
                }
            }
        }
	}
	

	
	public void OnClick()
	{		
		// Clicking the tab that is already selected is ignored, so the wrapper is notified only
		// when the selection changes.
		if(curselectname == UIEventTrigger.current.gameObject.name )
		{
			return ;
		}
		
		curselectname = UIEventTrigger.current.gameObject.name;
		
		SetTagState( UIEventTrigger.current.gameObject.name );
		
		uwp.OnTrigClick();
	}
}

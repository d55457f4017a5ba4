/*
 * Holds references to the icon sprite and the name and description labels of one info bar.
 */
using UnityEngine;

public class UIInfoBar : MonoBehaviour {

	public UISprite mIcon;
	public UILabel mName;
	public UILabel mDesc;
}

/// <summary>
/// Plain data: a weapon name plus right, left and back part and effect names, each defaulting to an
/// empty string.
/// </summary>
public class WeaponNameParam
{
	public  string _weaponName = string.Empty;
	public  string _partRight = string.Empty;
	public  string _partLeft = string.Empty;
	public string _partBack = string.Empty;
	public string _effectRight = string.Empty;
	public string _effectLeft = string.Empty;
	public string _effectBack = string.Empty;
}

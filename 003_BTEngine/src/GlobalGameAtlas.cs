/// <summary>
/// Holds shared NGUI fonts and atlases as static fields. Each starts as null, so code that reads
/// one must handle the case where it was never assigned.
/// </summary>
public static class GlobalGameAtlas
{
	// text
	public static    UIFont muifont1 = null; //YaHei16;
	public static  UIFont mmsyh16 = null;
    public static  UIFont muifonthurt = null;
    public static  UIFont mfontBattle = null;
	
	public static  UIAtlas  mItemIconAtlas = null;
	
	public static  UIAtlas  mMaxMapAtlas = null;
	
	public static  UIAtlas  mUILogin_Atlas = null;
	
	public static  UIAtlas  mCom2Atlas = null;
	
}

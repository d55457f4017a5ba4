/*
 * Number-to-text helpers for labels (UISpriteFillAmount, TweenNumber).
 */
public static class sString
{
    public static string Parse(int value)
    {
        return value.ToString();
    }

    public static string GetString(int value)
    {
        return value.ToString();
    }
}

// Stand-in for the Arabic shaping tool ArabicFixerTool: shaping is not rebuilt, lines come back as given.
public static class ArabicFixerTool
{
    public static bool showTashkeel = true;
    public static bool useHinduNumbers = false;

    public static string FixLine(string str)
    {
        return str;
    }
}

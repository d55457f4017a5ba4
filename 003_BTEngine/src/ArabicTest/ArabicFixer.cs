/*
 * Prepares Arabic text for display by passing each line to ArabicFixerTool.FixLine after setting
 * its static showTashkeel and useHinduNumbers flags, which stay set for later calls. With rtl
 * false, Latin words stay where they are and only the runs of other words between them are fixed.
 */
using System;
using System.Linq;

namespace ArabicTest
{
    public class ArabicFixer
    {
        public static string Fix(string str)
        {
            // Defaults are tashkeel hidden and Hindu numbers on.
            return Fix(str, false, true);
        }
        
        public static string Fix(string str, bool rtl)
        {
            if (rtl)
                return Fix(str);

            else
            {
                string[] lines = str.Split(' ');
                string newstr = "";
                string tmpstr = "";
                foreach (var line in lines)
                {
                    // A word counts as Latin when its middle character is lowercase after ToLower;
                    // uncased Arabic letters and digits fail this, so a word like "hello" ends the
                    // current run, which goes through Fix before the word is appended unchanged.
                    if (line.Length > 0 && char.IsLower(line.ToLower()[line.Length/2]))
                    {
                        newstr +=  Fix(tmpstr) + line + " ";
                        tmpstr = "";
                    }
                    else
                     tmpstr += line + " ";

                }
                if (tmpstr != "")
                    newstr += Fix(tmpstr);
                return newstr;
            }
        }
        
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            ArabicFixerTool.showTashkeel = showTashkeel;
            ArabicFixerTool.useHinduNumbers = useHinduNumbers;
            // A bare "\n" becomes Environment.NewLine so both kinds of break split below; "a\nb"
            // gives FixLine("a"), a newline, then FixLine("b").
            if (str.Contains("\n"))
                str = str.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            if (str.Contains(Environment.NewLine))
            {
                var lines = str.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                if (lines.Length == 0)
                    return ArabicFixerTool.FixLine(str);
                else if (lines.Length == 1)
                    return ArabicFixerTool.FixLine(str);
                else
                {
                    var result = ArabicFixerTool.FixLine(lines[0]);
                    for (int i = 1; i < lines.Length; i++)
                    {
                        result += Environment.NewLine + ArabicFixerTool.FixLine(lines[i]);
                    }
                    return result;
                }
            }
            else
                return ArabicFixerTool.FixLine(str);
        }
    }
}

/*
 * Loads the text table once, on the first Tem call, into a dictionary keyed by the first column; a
 * later row with the same key replaces an earlier one.
 */
using System.Collections.Generic;

/// <summary>
/// The game's texts, a row each in Resources/Data/StringTemplate.txt: key, text.
/// </summary>
public class StringTemplate
{
    private static Dictionary<string, StringTemplate> s_templates;

    public string key;
    public string text;

    public static StringTemplate Tem(string key)
    {
        if (s_templates == null)
        {
            s_templates = new Dictionary<string, StringTemplate>();
            foreach (string[] row in CandyUtils.LoadTable("Data/StringTemplate"))
                s_templates[row[0]] = new StringTemplate { key = row[0], text = row[1] };
        }
        StringTemplate tem;
        // An unknown key gives null rather than an exception.
        s_templates.TryGetValue(key, out tem);
        return tem;
    }
}

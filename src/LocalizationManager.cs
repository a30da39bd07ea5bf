using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Words by key in every language of Localization.tsv, whose first line names the language tags.
/// The chosen language is kept in PlayerPrefs across launches.
/// </summary>
public class LocalizationManager
{
    public static readonly LocalizationManager instance = new LocalizationManager();

    public string[] tags;
    private Dictionary<string, string[]> words = new Dictionary<string, string[]>();

    private LocalizationManager()
    {
        using (StreamReader reader = new StreamReader(typeof(LocalizationManager).Assembly.GetManifestResourceStream("Localization.tsv")))
        {
            tags = reader.ReadLine().Split('\t').Skip(1).ToArray();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] cells = line.Split('\t');
                words[cells[0]] = cells.Skip(1).ToArray();
            }
        }
    }

    public string GetLang()
    {
        return PlayerPrefs.GetString("Language", tags[0]);
    }

    public void SetLang(string tag)
    {
        PlayerPrefs.SetString("Language", tag);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A key with no words is shown as it is.
    /// </summary>
    public string GetWord(string key)
    {
        string[] word;
        return words.TryGetValue(key, out word) ? word[Math.Max(0, Array.IndexOf(tags, GetLang()))] : key;
    }
}

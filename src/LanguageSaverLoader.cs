/*
 * Exports and imports LeanLocalization translations as plain text files, one per language, in the
 * folder given by path. Save walks the phrases in their current order and, for each language,
 * writes every matching translation text followed by a "~" line. Load reads every .txt file back,
 * registers its language, splits the contents on "~" and assigns the pieces in the same phrase
 * order. A file therefore only lines up with the phrase list it was saved from.
 */
using Lean.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[RequireComponent(typeof(LeanLocalization))]
public class LanguageSaverLoader : MonoBehaviour
{

    private LeanLocalization leanLocalization;

    [Header("Путь к выгружаемой/загружаемой папке")]
    public string path;

    #region Properties
    private LeanLocalization LeanLocalization
    {
        get
        {
            if (leanLocalization == null)
                leanLocalization = GetComponent<LeanLocalization>();

            return leanLocalization;
        }
    }
    #endregion

    /// <summary>
    /// Сохранение последнего загруженного языка
    /// </summary>
    public void Save()
    {
        List<string> languages = new List<string>();
        languages.AddRange(LeanLocalization.Languages);
        for (int i = 0; i < languages.Count; i++)
        {
            TextWriter writer = new StreamWriter(path + "/" + languages[i] + ".txt");

            for (int j = 0; j < LeanLocalization.Phrases.Count; j++)
            {
                for (int k = 0; k < LeanLocalization.Phrases[j].Translations.Count; k++)
                {
                    if (LeanLocalization.Phrases[j].Translations[k].Language == languages[i])
                    {
                        writer.WriteLine(LeanLocalization.Phrases[j].Translations[k].Text);
                        // A line holding only "~" separates entries, so a translation may span
                        // several lines.
                        writer.WriteLine("~");
                    }
                }
            }
            writer.Close();
        }
    }
    [Serializable]
    public class LoadedWords
    {
        public string language;
        public List<string> words;
    }

    public void Load()
    {
        // Every .txt file in the folder is taken as a language, named after the file with ".txt"
        // removed.
        string[] languages = Directory.GetFiles(path, "*.txt");
        for (int langID = 0; langID < languages.Length; langID++)
        {
            languages[langID] = Path.GetFileName(languages[langID]);
            languages[langID] = languages[langID].Replace(".txt", "");
            LeanLocalization.AddLanguage(languages[langID], null);

            StreamReader reader = new StreamReader(path + "/" + languages[langID] + ".txt");

            List<string> words = new List<string>();
            // Turns each newline-~-newline separator into a bare "~"; e.g. "Hi", "~", "Bye", "~"
            // on separate lines becomes "Hi~Bye~", which splits into "Hi", "Bye" and a trailing
            // empty entry.
            string text = reader.ReadToEnd().Replace(Environment.NewLine + "~" + Environment.NewLine, "~");

            reader.Close();

            words.AddRange(text.Split('~'));
            // wordIndex advances only on assignment, so the n-th translation of this language,
            // counted across all phrases, gets the n-th entry.
            int wordIndex = 0;
            for (int i = 0; i < LeanLocalization.Phrases.Count; i++)
            {
                for (int j = 0; j < LeanLocalization.Phrases[i].Translations.Count; j++)
                {
                    if (LeanLocalization.Phrases[i].Translations[j].Language == languages[langID])
                    {
                        // Stops assigning once the entries run out and leaves the remaining
                        // translations unchanged.
                        if (LeanLocalization.Phrases[i].Translations.Exists((t) => t.Language == languages[langID]) && (words.Count - 1) >= wordIndex)
                        {
                            LeanLocalization.Phrases[i].Translations[j].Text = words[wordIndex];
                            wordIndex++;
                        }
                    }
                }
            }
        }
    }
}

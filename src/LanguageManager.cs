using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Gives the texts of the current language from the string table in Resources/Localization: one
/// line an id, a tab-separated column a language, the first line naming the languages.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    private const string TABLE_PATH = "Localization";

    [SerializeField]
    [Tooltip("The culture name of the language column to use, such as en-US.")]
    private string language = "en-US";

    private Dictionary<string, string> strings;

    public CultureInfo culture
    {
        get { return new CultureInfo(language); }
    }

    void Awake()
    {
        LoadStrings();
    }

    private void LoadStrings()
    {
        strings = new Dictionary<string, string>();
        TextAsset table = Resources.Load<TextAsset>(TABLE_PATH);
        if (table == null)
        {
            Debug.LogErrorFormat("[LanguageManager] Cannot find the string table (path = '{0}')", TABLE_PATH);
            return;
        }

        string[] lines = table.text.Split('\n').Select(line => line.TrimEnd('\r')).ToArray();
        int column = System.Array.IndexOf(lines[0].Split('\t'), language);
        foreach (string line in lines.Skip(1))
        {
            string[] cells = line.Split('\t');
            if (column > 0 && cells.Length > column)
                strings[cells[0]] = cells[column];
        }
    }

    /// <summary>
    /// The id itself stands in for a text the table lacks.
    /// </summary>
    public string GetString(string id)
    {
        string text;
        return strings.TryGetValue(id, out text) ? text : id;
    }

    /// <summary>
    /// A canvas shown late missed the first update, so every localizable element in the scene is
    /// refreshed whenever a canvas shows.
    /// </summary>
    public void HackFixLocalizationInitialization()
    {
        foreach (ILocalizable localizable in Resources.FindObjectsOfTypeAll<MonoBehaviour>().OfType<ILocalizable>())
        {
            if (((MonoBehaviour)localizable).gameObject.scene.IsValid())
                localizable.UpdateLocalization();
        }
    }
}

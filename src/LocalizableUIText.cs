using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the text of its string id, followed by suffix, into the Text beside it.
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizableUIText : MonoBehaviour, ILocalizable
{
    public string stringID;
    public string suffix = "";

    public void UpdateLocalization()
    {
        GetComponent<Text>().text = Toolbox.FindRequiredComponent<LanguageManager>().GetString(stringID) + suffix;
    }
}

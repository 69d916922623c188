using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes its amount in the current language's currency format into the Text beside it.
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizableUICurrency : MonoBehaviour, ILocalizable
{
    public float amount;

    public void UpdateLocalization()
    {
        GetComponent<Text>().text = amount.ToString("C", Toolbox.FindRequiredComponent<LanguageManager>().culture);
    }
}

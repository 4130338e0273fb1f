/*
 * On wake, gives the attached text the font for the current localization language.
 */
using UnityEngine;
using Lean.Localization;
using TMPro;

public class SwitchFonts : MonoBehaviour
{
    private void Awake()
    {
		GetComponent<TextMeshProUGUI>().font = FontsManager.instance.GetFont(LeanLocalization.CurrentLanguage);
    }
}

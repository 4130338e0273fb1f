using System;
using UnityEngine;
using TMPro;

/// <summary>
/// A message popup.
/// </summary>
public class PopUpUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;

    public void Open(string text, Action onClose = null)
    {
        this.text.text = text;
        gameObject.SetActive(true);
    }
}

using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A message popup; its close button hides it and then runs the callback given to Open.
/// </summary>
public class PopUpUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private Button closeBtn;

    private Action onClose;

    private void Start()
    {
        closeBtn.onClick.AddListener(Close);
    }

    public void Open(string text, Action onClose = null)
    {
        this.text.text = text;
        this.onClose = onClose;
        gameObject.SetActive(true);
    }

    private void Close()
    {
        gameObject.SetActive(false);
        if (onClose != null)
        {
            onClose();
        }
    }
}

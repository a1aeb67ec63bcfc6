/*
 * Shows exactly one of three note panels inside this view. Each public Show method opens the view,
 * clears every note, then activates its own note, so only the last one requested stays visible.
 * Start wires the close button to Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuyNoteView : UIView
{
    public Button btn_close;
    public GameObject note_crystal, note_health, note_card;

    protected override void Start()
    {
        base.Start();
        btn_close.onClick.AddListener(Hide);
    }

    public void ShowCrystalNote()
    {
        Show();
        HideAllNote();
        note_crystal.SetActive(true);
    }

    public void ShowHealthNote()
    {
        Show();
        HideAllNote();
        note_health.SetActive(true);
    }

    public void ShowCardNote()
    {
        Show();
        HideAllNote();
        note_card.SetActive(true);
    }

    /// <summary>
    /// Turns off only the notes that are currently active, so calling it when all notes are hidden
    /// changes nothing.
    /// </summary>
    void HideAllNote()
    {
        if (note_crystal.activeSelf)
        {
            note_crystal.SetActive(false);
        }
        if (note_health.activeSelf)
        {
            note_health.SetActive(false);
        }
        if (note_card.activeSelf)
        {
            note_card.SetActive(false);
        }
    }
}

using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One linked account in the account chooser; its toggle carries the row as id, so a pick reports
/// which account it was.
/// </summary>
public class UISelectUserItem : BaseTableViewCell
{
    public Toggle tog_select;

    public UnityAction<Toggle, bool> onValueChanged;

    protected override void Awake()
    {
        base.Awake();
        tog_select.onValueChanged2.AddListener(OnValueChanged);
    }

    public void SetModel(User user, bool isSelected, ToggleGroup group)
    {
        tog_select.id = id;
        tog_select.text = user.nickname;
        // Set without events, so filling a recycled cell does not count as a pick.
        tog_select.group = group;
        tog_select.SetState(isSelected);
    }

    void OnValueChanged(Toggle toggle, bool isOn)
    {
        if (onValueChanged != null)
        {
            onValueChanged(toggle, isOn);
        }
    }
}

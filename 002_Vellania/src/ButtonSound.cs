using UnityEngine;

/// <summary>
/// The click sound of a button; a check-in day turns it off while the day can't be pressed.
/// </summary>
public class ButtonSound : MonoBehaviour
{
}

using UnityEngine;
using UnityEngine.UI;
using Model;

/// <summary>
/// The player's health and crystals, as saved in the game user; UpdateData shows them again after
/// they changed.
/// </summary>
public class UIHealthCrystalManager : MonoBehaviour
{
    public Text txt_health;
    public Text txt_crystal;

    void OnEnable()
    {
        UpdateData();
    }

    public void UpdateData()
    {
        GameUser gameUser = GameArchive.GetGameUser();
        txt_health.text = gameUser.HP.ToString();
        txt_crystal.text = gameUser.crystal.ToString();
    }
}

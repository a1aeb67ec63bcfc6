using Model;
using UnityEngine;

/// <summary>
/// Shows the monster of the card just won: its GIF and voice from the game's resources.
/// </summary>
public class MonsterManager : MonoBehaviour
{
    public UIMonsterGif monsterGif;

    /// <summary>
    /// The monster shown last.
    /// </summary>
    public Monster monster;

    public void LoadMonster(Monster monster)
    {
        this.monster = monster;
        TextAsset gif = Resources.Load<TextAsset>("Monster/" + monster.id);
        AudioClip clip = Resources.Load<AudioClip>("Audio/Monster/" + monster.id);
        monsterGif.SetGifAndAudio(gif.bytes, clip);
    }
}

// Stand-in for PlayMaker's namespace (HutongGames.PlayMaker): the game only imports it and uses nothing from it.
namespace HutongGames.PlayMaker
{
}

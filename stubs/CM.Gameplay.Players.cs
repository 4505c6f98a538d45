// Stand-in for a game type that the plug-in names in a using alias only.
namespace CM.Gameplay.Players;

public class PlayersManager
{
}

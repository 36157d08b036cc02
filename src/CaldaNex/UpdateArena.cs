/*
 * Asks the leaderboard controller to fill ArenaRectTransform with arena spots on Start, and
 * forwards defensive squad choices to the squad controller. Both controllers come from Zenject
 * injection, which must run before Start.
 */
using CaldaNex;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex
{
public class UpdateArena : MonoBehaviour {
    
    private ILeaderboardController _leaderboardController;
    private ISquadController _squadController;

    
    [Inject]
    public void Construct(ILeaderboardController aLeaderboardController, ISquadController squadController)
    {
        _squadController = squadController;
        _leaderboardController = aLeaderboardController;
    }

	// Use this for initialization
	void Start ()
	{
	    _leaderboardController.PopulateSpotList(ArenaRectTransform);
	}

    public RectTransform ArenaRectTransform;
    
    public void SetDefensiveSquad(int squad)
    {
        _squadController.SubmitDefensiveSquad(squad);
    }
}
}

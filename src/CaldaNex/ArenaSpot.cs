/*
 * Holds one arena leaderboard entry: four text labels plus the player's identifier, display name,
 * alliance and nullable rank, exposed as plain get/set properties. Construct receives the battle
 * controller through Zenject injection and wires the sibling Button's click to Switch.
 */
using CaldaNex.Interfaces;
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex
{
	public class ArenaSpot : MonoBehaviour
	{
		private IBattleController _battleController;
		public TextMeshProUGUI rank;
		public TextMeshProUGUI playerName;
		public TextMeshProUGUI power;
    	public TextMeshProUGUI level;
		private string _playerID;
    	public string PlayerID {
			get => _playerID;
			set => _playerID = value;
		}
		
		private string _playerDisplayName;
    	public string PlayerDisplayName {
			get => _playerDisplayName;
			set => _playerDisplayName = value;
		}
		
		private string _playerAlliance;
		public string PlayerAlliance {
			get => _playerAlliance;
			set => _playerAlliance = value;
		}

		private long? _Rank;
		public long? Rank {
			get => _Rank;
			set => _Rank = value;
		}

		[Inject]
		public void Construct(IBattleController battleController)
		{
			_battleController = battleController;
			// The null-conditional skips wiring when no Button component sits on the same
			// GameObject.
			GetComponent<UnityEngine.UI.Button>()?.onClick.AddListener(Switch);
		}
		
		public void Switch()
		{
		}
	}
}

/*
 * Shows one character as a selectable card: the injected character and server data fill the text
 * fields, the rank sprite and a population colour, and clicks fire signals on the shared
 * SignalBus. Cards share selection state only through that bus. ShowInfo fires a Signal carrying
 * this card's character and its current Activation. Every enabled, subscribed card then recolours
 * itself: the matching card by the Activation flags, all others back to the default colour. Cards
 * with _ignoreStateChanges set never subscribe, so their colours stay as they are.
 */
using CaldaNex.Data.UI;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Servers;

using CaldaNex.Interfaces;

using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Sirenix.Utilities;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Character
{
	public class Character_Card : MonoBehaviour
	{
		#region SerializedFields

		[SerializeField, TabGroup("Player")]
		Image _rank;
		[SerializeField, TabGroup("Player")]
		TextMeshProUGUI _position;
		[SerializeField, TabGroup("Player")]
		TextMeshProUGUI _starRating;
        [SerializeField, TabGroup("Player")]
        TextMeshProUGUI _name;
        [SerializeField, TabGroup("Player")]
        TextMeshProUGUI _level;
        [SerializeField, TabGroup("Player")]
		TextMeshProUGUI _team;
		[SerializeField, TabGroup("Server")]
		TextMeshProUGUI _server;
		[SerializeField, TabGroup("Server")]
		Image _population;
		[SerializeField, TabGroup("Server")]
		Color _lowPop;
		[SerializeField, TabGroup("Server")]
		Color _medPop;
		[SerializeField, TabGroup("Server")]
		Color _highPop;
		[SerializeField, TabGroup("States")]
		Image[] _images;
		[SerializeField, TabGroup("States")]
		bool _ignoreStateChanges;
		[SerializeField, TabGroup("States")]
		Color _defaultColor;
		[SerializeField, TabGroup("States")]
		Color _selectedColor;
		[SerializeField, TabGroup("States")]
		Color _warningColor;

		#endregion SerializedFields

		#region ClassAttributes

		IAssetController _assetController;
		CharacterOverview _characterOverview;
		ServerInfo _serverInfo;
		SignalBus _signalBus;
		Activation _activation;

		#endregion ClassAttributes

		#region Constructors

		/// <summary>
		/// The three factory arguments reach Construct as character, server and parent; the asset
		/// controller and signal bus come from the container.
		/// </summary>
		public class Factory : PlaceholderFactory<CharacterOverview, ServerInfo, RectTransform, Character_Card> { }

		public class Signal
		{
			public readonly CharacterOverview CharacterOverview;
			public readonly Activation Activation;

			public Signal(CharacterOverview characterOverview, Activation activation)
			{
				CharacterOverview = characterOverview;
				Activation = activation;
			}
		}

		/// <summary>
		/// Flags that decide the colour Select gives the matching card: warning needs both Delete
		/// and Select, and selected needs Select alone. Deletion sets only Delete, so a matching
		/// card that receives it falls to the default colour; Selection and Changing both give the
		/// selected colour.
		/// </summary>
		public class Activation
		{
			public readonly bool Delete;
			public readonly bool Select;
			public readonly bool Change;

			public Activation(bool delete, bool select, bool change = false)
			{
				Delete = delete;
				Select = select;
				Change = change;
			}

			public static Activation Deletion { get { return new Activation(true, false); } }
			public static Activation Selection { get { return new Activation(false, true); } }
			public static Activation Changing { get { return new Activation(false, true, true); } }
		}

		#endregion Constructors

		[Inject]
		public void Construct(CharacterOverview character, ServerInfo server, IAssetController assetController, RectTransform parent, SignalBus signalBus)
		{
			_signalBus = signalBus;
			// Until SetType is called, clicks report a plain selection.
			_activation = new Activation(false, true);
			_assetController = assetController;
			// SetParent keeps the world transform by default, which can change the local scale
			// under a scaled canvas, so the scale is reset to one afterwards.
			transform.SetParent(parent);
			transform.localScale = Vector3.one;
			SetData(character, server);
		}

		#region PrivateMethods

		void SetData(CharacterOverview character, ServerInfo serverInfo)
		{
			// Without server info the population colour is left as it is; the character is still shown.
			if (serverInfo != null)
			{
				// Fill ratio from the player counts; e.g. 80 of 100 gives 0.8 and the high colour,
				// 50 of 100 the medium, and 33 of 100 the low, since the test is strictly greater
				// than 0.33. With MaxPlayers at 0 the float division gives infinity (high colour),
				// or NaN when there are no players either, which fails both tests and lands on
				// low.
				float population = serverInfo.CurrentPlayers / (float)serverInfo.MaxPlayers;
				if (population > .70f)
				{
					_population.color = _highPop;
				}
				else if (population > .33f)
				{
					_population.color = _medPop;
				}
				else
				{
					_population.color = _lowPop;
				}
			}

			_serverInfo = serverInfo;
			_characterOverview = character;
			_rank.overrideSprite = _assetController.GetRank(character.Rank);
			_position.text = character.Rank.ToString();
			_starRating.text = character.AvgStarRating.ToString("F2");
			_name.text = character.DisplayName;
			// A character without a team leaves the team text null.
			_team.text = character.Team?.Tag;
			_level.text = character.PlayerLevel.ToString();
			_server.text = character.Instance ?? "";
		}

		public void SetType(Activation activation)
		{
			_activation = activation;
		}

		public void ShowInfo()
		{
			_signalBus.Fire(new Signal(_characterOverview, _activation));
		}

		public void ShowServerInfo()
		{
			_signalBus.Fire(new ServerInfoPopup.Signal(_serverInfo));
		}
		
		void Select(bool selected, bool delete = false)
		{
			// Delete only matters together with selected: (true, true) gives warning, (true, any)
			// gives selected, and anything else gives default.
			_images.ForEach(x => x.color = (delete && selected) ? _warningColor : (selected) ? _selectedColor : _defaultColor);
		}

		#endregion PrivateMethods

		#region UnityMethods

		void OnEnable()
		{
			if (!_ignoreStateChanges)
			{
				_signalBus.Subscribe<Signal>(OnSelectedCard);
			}
		}

		void OnDisable()
		{
			if (!_ignoreStateChanges)
			{
				_signalBus.Unsubscribe<Signal>(OnSelectedCard);
			}
		}

		#endregion UnityMethods

		#region SignalMethods

		void OnSelectedCard(Signal payload)
		{
			// Only the card showing the signalled character takes the signal's flags; every other
			// subscribed card resets to the default colour.
			if (_characterOverview == payload.CharacterOverview)
			{
				Select(payload.Activation.Select, payload.Activation.Delete);
				return;
			}

			Select(false);
		}

		#endregion SignalMethods
	}
}

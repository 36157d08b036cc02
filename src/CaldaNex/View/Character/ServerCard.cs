/*
 * Shows one server segment as a card. Factory.Create hands the ServerInfo and parent to Construct,
 * which parents the card and fills country, name, creation date, flag and a population colour.
 * Clicking calls ShowInfo or Select, which fire ServerInfoPopup.Signal. Every enabled card listens
 * for that signal and highlights itself only when the signal's ServerInfo is its own, so the
 * latest click moves the highlight. Each card holds its subscription from OnEnable to OnDisable.
 */
using CaldaNex.Data.Servers;
using CaldaNex.Interfaces;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UI = UnityEngine.UI;
using TMP = TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Character
{
    public class ServerCard : MonoBehaviour
    {
        /// <summary>
        /// Fired by ShowInfo just before the selection signal. It carries the card's ServerInfo.
        /// </summary>
        public class Signal
        {
            public readonly ServerInfo ServerInfo;

            public Signal(ServerInfo serverInfo)
            {
                ServerInfo = serverInfo;
            }
        }
        /// <summary>
        /// The ServerInfo and RectTransform arguments of Create arrive in Construct as info and
        /// parent.
        /// </summary>
        public class Factory : PlaceholderFactory<ServerInfo, RectTransform, ServerCard>
        {
        }

        private ServerInfo _serverInfo;
        private SignalBus _signalBus;

        [SerializeField] private UnityEngine.UI.Image _flag;
        [SerializeField] private TMP.TextMeshProUGUI _server;
        [SerializeField] private TMP.TextMeshProUGUI _serverName;
        [SerializeField] private TMP.TextMeshProUGUI _creationDate;
        [TabGroup("Population"), SerializeField] private UnityEngine.UI.Image _population;
        [TabGroup("Population"), SerializeField] private Color _lowPop;
        [TabGroup("Population"), SerializeField] private Color _medPop;
        [TabGroup("Population"), SerializeField] private Color _highPop;
        [TabGroup("States"), SerializeField] private UnityEngine.UI.Image[] _images;
        [TabGroup("States"), SerializeField] private Color _defaultColor;
        [TabGroup("States"), SerializeField] private Color _selectedColor;

        [Inject]
        public void Construct(SignalBus signalBus, ServerInfo info, ILocalizationController localizationController, RectTransform parent)
        {
            _signalBus = signalBus;
            transform.SetParent(parent);
            // SetParent keeps the world transform, which can change the local scale. Resetting it
            // makes the card take its layout size inside the parent.
            transform.localScale = Vector3.one;

            _serverInfo = info;
            _server.text = info.Country.ToUpper();
            _serverName.text = info.DisplayName;
            // Shown as day-month and two-digit year.
            _creationDate.text = $"{info.CreationDate.ToDateTime():dd-MM-yy}";

            // The float cast avoids integer division. Examples: 80/100 = 0.8 is high, 50/100 = 0.5
            // is medium, and 33/100 = 0.33 is not above 0.33, so it is low. With MaxPlayers 0, a
            // float division by zero gives infinity (high) or, for 0/0, NaN, which fails both
            // tests and shows low.
            var status = (float)info.CurrentPlayers / info.MaxPlayers;
            if (status > 0.7f)
            {
                _population.color = _highPop;
            }
            else if (status > 0.33f)
            {
                _population.color = _medPop;
            }
            else
            {
                _population.color = _lowPop;
            }

            _flag.overrideSprite = localizationController.GetFlag(info.Country);
        }

        public void ShowInfo()
        {
            // ServerCard.Signal is fired here; Select fires ServerInfoPopup.Signal, which the
            // highlighting, the info popup and the character view's chosen server react to.
            _signalBus.Fire(new Signal(_serverInfo));
            Select();
        }

        public void Select()
        {
            // A card without server data fires nothing, so no popup or highlight change happens.
            if (_serverInfo == null)
            {
                return;
            }

            _signalBus.Fire(new ServerInfoPopup.Signal(_serverInfo));
        }

        /// <summary>
        /// Paints every image in _images with the selected or default colour.
        /// </summary>
        private void Select(bool selected)
        {
            _images.ForEach(x =>
            {
                x.color = selected ? _selectedColor : _defaultColor;
            });
        }

        private void OnEnable()
        {
            _signalBus.Subscribe<ServerInfoPopup.Signal>(OnSelectedCard);
        }

        private void OnDisable()
        {
            _signalBus.Unsubscribe<ServerInfoPopup.Signal>(OnSelectedCard);
        }

        private void OnSelectedCard(ServerInfoPopup.Signal obj)
        {
            // Uses == to compare this card's ServerInfo with the signalled one. Cards that do not
            // match return to the default colour.
            Select(_serverInfo == obj.ServerInfo);
        }
    }
}

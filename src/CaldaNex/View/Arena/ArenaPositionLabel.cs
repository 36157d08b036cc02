/*
 * Drives one leaderboard row, filling its rank, level, name, average rating and team texts either
 * from a leaderboard Position or from the local character controller. SetData(Position, int) sizes
 * the rank column from the digit count the caller passes, so every row in a list lines up. The
 * isPlayer flag is set by both SetData overloads and by SetAsPlayer, and it picks the materials in
 * SetHighlighted and SetAsPlayer. Team text is hidden after each fill; the team name then either
 * sits in the name as a "[Team]" prefix or is revealed again through ShowTeam. Clicks reach the
 * owner through OnClickAction, and the label stays subscribed to character changes from Construct
 * until OnDestroy.
 */
namespace CaldaNex.View.Arena
{
    using System;
    using Data.Leaderboard;
    using Interfaces;
    using MovementEffects;
    using Sirenix.OdinInspector;
    using UI.Animation;
    using UnityEngine;
    using UnityEngine.UI;
    using View;
    using Zenject;
    using static Sirenix.Utilities.LinqExtensions;

    public class ArenaPositionLabel : MonoBehaviour
    {
        /// <summary>
        /// Fixed part of the rank column's preferred width; SetData(Position, int) adds
        /// CharacterWidth once for each digit of the widest rank.
        /// </summary>
        private const float RankWidth = 40;

        private const float CharacterWidth = 15.75f;

        /// <summary>
        /// True when this row stands for the local character; it picks the player materials and
        /// lets OnCharacterChanged refresh the row.
        /// </summary>
        private bool isPlayer;
        [SerializeField]
        private TMPro.TextMeshProUGUI _rank;

        [SerializeField]
        private TMPro.TextMeshProUGUI _level;

        [SerializeField]
        private TMPro.TextMeshProUGUI _name;

        [SerializeField]
        private TMPro.TextMeshProUGUI _avgRating;

        [SerializeField]
        private TMPro.TextMeshProUGUI _team;

        [SerializeField]
        private RectTransform _teamContainer;

        [SerializeField]
        private Image _rankImage;

        [SerializeField, TabGroup("States")]
        private Image[] _images;

        [SerializeField, TabGroup("States")]
        private Material _defaultColor;

        [SerializeField, TabGroup("States")]
        private Material _selectedColor;

        [SerializeField, TabGroup("States")]
        private Material _playerColor;

        [SerializeField, TabGroup("States")]
        private Material _playerSelectedColor;

        [SerializeField]
        private LayoutElement _rankLayoutElement;

        [TabGroup("Animation")]
        public UIAnimationGroup ShowAnimationGroup;

        private IAssetController _assetController;

        private ICharacterController _characterController;

        /// <summary>
        /// The row data from the last SetData(Position, int) call; it stays null for a label filled
        /// only from the character controller, and ShowTeam(bool) reads it.
        /// </summary>
        public Position Position { get; private set; }

        /// <summary>
        /// Only the label reads this; OnClicked passes the label itself so the owner knows which
        /// row was picked.
        /// </summary>
        public Action<ArenaPositionLabel> OnClickAction { private get; set; }

        [Inject]
        private void Construct(
            ICharacterController characterController,
            IAssetController assetController)
        {
            _assetController = assetController;
            _characterController = characterController;
            // Paired with the unsubscribe in OnDestroy, so a destroyed label is no longer called
            // when the character changes.
            _characterController.OnCharacterChanged += CharacterController_OnCharacterChanged;
        }

        private void OnDestroy()
        {
            _characterController.OnCharacterChanged -= CharacterController_OnCharacterChanged;
        }

        private void CharacterController_OnCharacterChanged(object sender, EventArgs eventArgs)
        {
            // Only the player's row follows character changes, and it refreshes from the
            // controller, not from Position.
            if (!isPlayer)
            {
                return;
            }

            this.SetData(_characterController);
        }

        public void SetData(ICharacterController characterController)
        {
            // Set before the null check, so the row counts as the player even when the controller
            // is missing and nothing else is filled.
            isPlayer = true;
            if (characterController == null)
            {
                Debug.LogError("Set arena position label data controller issue.");
                return;
            }

            if (_rank)
            {
                // A rank of 0 or less shows "-", and the image below asks GetRank for int.MaxValue
                // instead of the rank.
                _rank.text = characterController.Rank > 0 ? characterController.Rank.ToString() : "-";
            }

            if (_rankImage)
            {
                _rankImage.overrideSprite =
                    _assetController.GetRank(characterController.Rank > 0 ? characterController.Rank : int.MaxValue);
            }

            if (_level)
            {
                _level.text = characterController.Level.ToString();
            }

            if (_name)
            {
                // Keeps the text before the first '#': "Ace#12" gives "Ace"; a name with no '#' or
                // one starting with '#' stays whole, and a null name stays null.
                var i = characterController.Name?.IndexOf('#');
                _name.text = i.GetValueOrDefault(-1) > 0 ? characterController.Name?.Substring(0, i.GetValueOrDefault(-1)) : characterController.Name;
            }

            if (_avgRating)
            {
                _avgRating.text = characterController.AvgStarRating.ToString("F2");
            }

            if (_team)
            {
                _team.text = characterController.Team != null ? characterController.Team.Name : string.Empty;
                _teamContainer?.gameObject.SetActive(true);
            }

            // If combined team set the player name to combined team names
            if (_name && (_teamContainer == null || _team == null || !_teamContainer.gameObject.activeInHierarchy))
            {
                // The container was just activated when _team exists, so this replacement only
                // happens with no team text or container, or when a parent keeps the container
                // inactive in the hierarchy.
                var combinedNames = I2.Loc.ScriptLocalization.Parameter.combinedTeamPlayerNames;
                I2.Loc.LocalizationManager.ApplyLocalizationParams(ref combinedNames);
                _name.text = combinedNames;
            }

            // The team container ends hidden after every fill; ShowTeam brings it back.
            HideTeam();
        }

        public void SetData(Position data, int digits)
        {
            // Needs the injected controller, so Construct must have run before rows are filled.
            this.isPlayer = data.PlayerId == this._characterController.Id;
            Position = data;
            if (_rank)
            {
                if (_rankLayoutElement)
                {
                    // Example: 3 digits and margins of 5 left and 5 right give 40 + 15.75 * 3 + 5
                    // + 5 = 97.25; margin x and z are the left and right margins.
                    _rankLayoutElement.preferredWidth = RankWidth + CharacterWidth * digits + _rank.margin.x +
                                                        _rank.margin.z;
                }

                _rank.text = data.Rank.ToString();
            }

            if (_rankImage)
            {
                _rankImage.overrideSprite = this._assetController.GetRank(data.Rank);
            }

            if (_level)
            {
                _level.text = data.Level.ToString();
            }

            if (_name)
            {
                _name.text = data.NameWithoutNumber;
            }

            if (_avgRating)
            {
                _avgRating.text = data.Average.ToString("F2");
            }

            if (_team)
            {
                _team.text = data.Team != null ? data.Team.Name : string.Empty;
                _teamContainer?.gameObject.SetActive(true);
            }

            // The label's own object is activated only at the end, so a hidden label reports the
            // container as inactive in the hierarchy and its name gets the prefix, for example
            // "[Wolves]Ace".
            if (_teamContainer == null || _team == null || !_teamContainer.gameObject.activeInHierarchy)
            {
                if (data.Team != null)
                {
                    _name.text = $"[{data.Team.Name}]" + _name.text;
                }
            }

            HideTeam();

            // Re-shows a row that Hide turned off, which makes reused labels visible again.
            gameObject.SetActive(true);
        }

        public void ShowTeam()
        {
            if (_teamContainer != null)
            {
                _teamContainer.gameObject.SetActive(true);
            }
        }

        public void HideTeam()
        {
            if (_teamContainer != null)
            {
                _teamContainer.gameObject.SetActive(false);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnClicked()
        {
            OnClickAction?.Invoke(this);
        }

        public void SetHighlighted(bool shouldHighlight)
        {
            // Picks one of four materials: selected or not, each in a player and a non-player
            // variant.
            _images?.ForEach(x =>
                x.material = shouldHighlight ? (isPlayer ? _playerSelectedColor : _selectedColor) : (isPlayer ? 
                                                                                 _playerColor : _defaultColor));
        }

        public void SetAsPlayer(bool isPlayer)
        {
            this.isPlayer = isPlayer;
            // Applies only the unselected materials; a later SetHighlighted(true) is needed to
            // show the selection.
            _images?.ForEach((x) => x.material = isPlayer ? _playerColor : _defaultColor);
        }

        public void ShowTeam(bool shouldShow)
        {
            if (_team)
            {
                // Uses the Position from the last SetData(Position, int), so a row filled from the
                // character controller gets empty team text.
                _team.text = (shouldShow && this.Position?.Team != null) ? this.Position.Team.Name : string.Empty;
            }

            if (!shouldShow)
            {
                // When hiding, the team moves into the name as "[Team]Name"; when showing, the
                // name text is left as it is.
                var nameWithoutNumber = this.Position?.NameWithoutNumber;
                var teamname = this.Position?.Team != null ? $"[{this.Position.Team.Name}]" : string.Empty;
                this._name.text = $"{teamname}{nameWithoutNumber}";
            }

            _teamContainer?.gameObject.SetActive(shouldShow);
        }

        /// <summary>
        /// Zenject factory; rows made through Create get their Construct injection before the
        /// caller fills them.
        /// </summary>
        public class Factory : PlaceholderFactory<ArenaPositionLabel>
        {
        }
    }
}

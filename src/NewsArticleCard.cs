/*
 * Displays one news article as a card: its title, subtitle, descriptions, an image downloaded into
 * the icon, and a button that can open an external URL, switch to another in-app view, or both.
 * Construct stores the download controller and signal bus and then calls SetArticle; a null
 * article blanks the card. The OnClick setter hands the current article to the owning list, and
 * ChangeBorder picks among four materials by selection and read state.
 */
using System;
using CaldaNex;
using CaldaNex.Data.News;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using I2.Loc;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class NewsArticleCard : MonoBehaviour
{
    #region Config

    [SerializeField] [TabGroup("References")] private Image _eventIcon;
    [SerializeField] [TabGroup("References")] private Localize _titleLabel;
    [SerializeField] [TabGroup("References")] private Localize _sublineLabel;
    [SerializeField] [TabGroup("References")] private Localize _descriptionLabel;
    [SerializeField] [TabGroup("References")] private Localize _shortDescriptionLabel;
    [SerializeField] [TabGroup("References")] private Button _button;
    [SerializeField] [TabGroup("References")] private Button _openLinkButton;
    [SerializeField] [TabGroup("References")] private Image _boarderImage;
    [SerializeField] [TabGroup("References")] private Material _selectedColor;
    [SerializeField] [TabGroup("References")] private Material _selectedUnreadColor;
    [SerializeField] [TabGroup("References")] private Material _defaultColor;
    [SerializeField] [TabGroup("References")] private Material _defaultUnreadColor;

    /// <summary>
    /// Zenject factory whose NewsArticle argument is passed to Construct.
    /// </summary>
    public class Factory : PlaceholderFactory<NewsArticle, NewsArticleCard>
    {
    }

    public NewsArticle NewsArticle { get; private set; }

    /// <summary>
    /// Assigning replaces all _button listeners with one that passes NewsArticle as it is at click
    /// time.
    /// </summary>
    public UnityAction<NewsArticle> OnClick
    {
        set
        {
            _button?.onClick.RemoveAllListeners();
            _button?.onClick.AddListener(() => { value?.Invoke(NewsArticle); });
        }
    }
    
    private IDownloadController _downloadController;
    private SignalBus _stateSignal;
    
    [UsedImplicitly]
    [Inject]
    public void Construct(
        NewsArticle article,
        IDownloadController downloadController, 
        SignalBus stateSignal
    )
    {
        _downloadController = downloadController;
        _stateSignal = stateSignal;
        // The services are stored first because PopulateData uses _downloadController.
        SetArticle(article);
    }

    #endregion

    #region Public

    public void SetArticle(NewsArticle article)
    {
        NewsArticle = article;
        if (article == null)
        {
            Empty();
            return;
        }

        PopulateData(article);
    }

    /// <summary>
    /// Blank state: transparent icon, link button hidden and labels set to the "EMPTY" term; the
    /// short description is left unchanged.
    /// </summary>
    private void Empty()
    {
        _eventIcon.color = Color.clear;
        _openLinkButton?.gameObject?.SetActive(false);
        _titleLabel.Term = "EMPTY";
        _sublineLabel.Term = "EMPTY";
        if (_descriptionLabel)
        {
            _descriptionLabel.Term = "EMPTY";
        }
    }

    private void PopulateData(NewsArticle article)
    {
        if (_titleLabel)
        {
            _titleLabel.Term = article.Title;
        }
        
        if (_sublineLabel)
        {
            _sublineLabel.Term = article.SubTitle;
        }

        if (_descriptionLabel)
        {
            _descriptionLabel.Term = article.Description;
        }
        
        if (_shortDescriptionLabel)
        {
            _shortDescriptionLabel.Term = article.DescriptionShort;
        }

        // Hidden by default and shown only when the article has a link; an earlier article's
        // links are dropped.
        _openLinkButton?.gameObject?.SetActive(false);
        _openLinkButton?.onClick.RemoveAllListeners();
        
        if (!string.IsNullOrWhiteSpace(article.Link))
        {
            _openLinkButton?.gameObject?.SetActive(true);
            _openLinkButton?.onClick.AddListener(
                () => Application.OpenURL(article.Link)
            );
        }
        
        // When both Link and InAppLink are set, the button gets both listeners, so one click opens
        // the URL and also fires the signal. InAppLink is parsed case-insensitively as a States
        // value at click time, and nothing is fired if parsing fails.
        if (!string.IsNullOrWhiteSpace(article.InAppLink))
        {
            _openLinkButton?.gameObject?.SetActive(true);
            _openLinkButton?.onClick.AddListener(
                () =>
                {
                    if (Enum.TryParse(article.InAppLink, true, out States navigationState))
                    {
                        _stateSignal.Fire((ChangeViewSignal)navigationState);
                    }
                }
            );
        }

        if (!string.IsNullOrWhiteSpace(article.Image))
        {
            // new Uri throws on a string that is not an absolute URI.
            _downloadController.GetImage(new Uri(article.Image), _eventIcon);
        }
    }

    /// <summary>
    /// Reads NewsArticle.WasRead, so it needs an article to be set. For example, active and unread
    /// gives _selectedUnreadColor, and inactive and read gives _defaultColor.
    /// </summary>
    public void ChangeBorder(bool active)
    {
        _boarderImage.material = active 
            ? NewsArticle.WasRead
                ? _selectedColor
                : _selectedUnreadColor
            : NewsArticle.WasRead
                ? _defaultColor
                : _defaultUnreadColor;
    }

    #endregion
}

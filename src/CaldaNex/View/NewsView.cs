/*
 * Builds the news screen on load and keeps every card so a later selection can reach them all.
 * OnLoad asks the news controller for its articles, has the injected factory make a card for each,
 * parents it in the container and routes its click to Select. Select reports the article read,
 * then lights the border of the matching card only and clears the others.
 */
using System.Collections.Generic;
using CaldaNex.Data.News;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.View
{
    /// <summary>
    /// News screen: one card per article the news controller builds; tapping a card selects it and
    /// marks the article read.
    /// </summary>
    public class NewsView : BaseView
    {
        [SerializeField]
        private RectTransform _articleContainer;

        private readonly List<NewsArticleCard> _cards = new List<NewsArticleCard>();
        private INewsController _newsController;
        private NewsArticleCard.Factory _cardFactory;

        [Inject]
        public void Construct(INewsController newsController, NewsArticleCard.Factory cardFactory)
        {
            _newsController = newsController;
            _cardFactory = cardFactory;
        }

        protected override void OnLoad(params object[] parameters)
        {
            foreach (NewsArticle article in _newsController.GetNewsArticles())
            {
                NewsArticleCard card = _cardFactory.Create(article);
                // The card's object name is the identifier's last segment, so "feed/welcome" gives
                // "welcome"; with no '/', LastIndexOf gives -1, the start becomes 0 and the whole
                // identifier is kept.
                card.name = article.Identifier.Substring(article.Identifier.LastIndexOf('/') + 1);
                card.transform.SetParent(_articleContainer, false);
                card.OnClick = Select;
                card.ChangeBorder(false);
                _cards.Add(card);
            }
            IsLoadingCompleted = true;
        }

        private void Select(NewsArticle article)
        {
            _newsController.MarkAsRead(article);
            foreach (NewsArticleCard card in _cards)
            {
                card.ChangeBorder(card.NewsArticle == article);
            }
        }
    }
}

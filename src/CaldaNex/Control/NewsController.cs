/*
 * Builds news articles from localization terms in the "News" category and tracks which ones the
 * player has read, storing read identifiers in PlayerPrefs as one semicolon-joined string. Each
 * term key is split on underscores: the first segment groups terms into one article, and the last
 * segment picks which article field the term fills. Title, subtitle and description fields keep
 * the term key itself, while link, image and in-app link fields store the translated value. The
 * read list is loaded before the first article build so read flags resolve from the start, and
 * MarkAsRead rewrites the stored list on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.News;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class NewsController : INewsController
    {
        /// <summary>
        /// Counts articles whose WasRead is false; three articles with one read gives 2.
        /// </summary>
        public int UnreadArticles => _articles?.Sum(x => x.WasRead ? 0 : 1) ?? 0;

        public event EventHandler OnNewsChanged;

        private const string ReadNewsKey = "readNews";
        private const string NewsCategory = "News";

        private readonly SignalBus _signalBus;
        private readonly ILocalizationController _localizationController;

        private readonly List<NewsArticle> _articles = new List<NewsArticle>();
        /// <summary>
        /// Identifiers of articles the player has opened, mirrored to PlayerPrefs under
        /// ReadNewsKey; it must be assigned before GetNewsArticles runs because the read check
        /// calls Contains on it.
        /// </summary>
        private List<string> _readArticles;

        [Inject]
        public NewsController(SignalBus signalBus, ILocalizationController localizationController)
        {
            _signalBus = signalBus;
            _localizationController = localizationController;

            if (PlayerPrefs.HasKey(ReadNewsKey))
            {
                // The stored form "a;b;c" splits back into the list ["a", "b", "c"].
                _readArticles = PlayerPrefs.GetString(ReadNewsKey).Split(';').ToList();
            }
            else
            {
                _readArticles = new List<string>();
            }

            // Fills _articles at construction so UnreadArticles has a value before any caller
            // requests the list.
            GetNewsArticles();
        }

        public void MarkAsRead(NewsArticle article)
        {
            article.WasRead = true;
            _readArticles.AddIfNotContained(article.Identifier);

            // The whole list is rewritten and saved at once, so the read state survives a restart.
            PlayerPrefs.SetString(ReadNewsKey, string.Join(";", _readArticles));
            PlayerPrefs.Save();
        }

        public List<NewsArticle> GetNewsArticles()
        {
            // Rebuilds from scratch on each call, so earlier NewsArticle instances are dropped.
            _articles.Clear();

            var allArticles = _localizationController.GetTermsList(NewsCategory);
            foreach (var id in allArticles)
            {
                // For a key like "spring_title", the identifier is "spring" and the type is
                // "title". Middle segments of longer keys are ignored, and keys without an
                // underscore are skipped.
                var news = id.Split('_');

                if (news.Length >= 2)
                {
                    // Several terms share one identifier, so an article created by an earlier term
                    // is reused.
                    var article = _articles.FirstOrDefault(x => x.Identifier.Equals(news.FirstOrDefault()));

                    if (article == null)
                    {
                        article = new NewsArticle()
                        {
                            Identifier = news.FirstOrDefault()
                        };
                        _articles.Add(article);
                    }

                    var type = news.LastOrDefault() ?? string.Empty;
                    if (type.Equals(NewsValues.desc, StringComparison.OrdinalIgnoreCase))
                    {
                        article.Description = id;
                    }
                    else if (type.Equals(NewsValues.descShort, StringComparison.OrdinalIgnoreCase))
                    {
                        article.DescriptionShort = id;
                    }
                    else if (type.Equals(NewsValues.title, StringComparison.OrdinalIgnoreCase))
                    {
                        article.Title = id;
                    }
                    else if (type.Equals(NewsValues.sub, StringComparison.OrdinalIgnoreCase))
                    {
                        article.SubTitle = id;
                    }
                    else if (type.Equals(NewsValues.link, StringComparison.OrdinalIgnoreCase))
                    {
                        // Only these three fields hold translated text; the fields above keep the
                        // term key.
                        article.Link = _localizationController.GetTranslation(id);
                    }
                    else if (type.Equals(NewsValues.img, StringComparison.OrdinalIgnoreCase))
                    {
                        article.Image = _localizationController.GetTranslation(id);
                    }
                    else if (type.Equals(NewsValues.inAppLink, StringComparison.OrdinalIgnoreCase))
                    {
                        article.InAppLink = _localizationController.GetTranslation(id);
                    }

                    // Recomputed after every term, so each article's flag follows the persisted
                    // list.
                    article.WasRead = WasArticleRead(article.Identifier);
                }
            }

            // Returns a new list so callers cannot change the internal collection.
            return _articles.ToList();
        }

        private bool WasArticleRead(string identifier)
        {
            var article = _articles.FirstOrDefault(x => x.Identifier.Equals(identifier));
            if (article == null) return false;

            // A persisted identifier always counts as read; otherwise the article's current flag
            // is kept.
            if (_readArticles.Contains(identifier)) return true;

            return article.WasRead;
        }

        private static class NewsValues
        {
            public const string title = "title";
            public const string desc = "desc";
            public const string descShort = "descShort";
            public const string sub = "sub";
            public const string link = "link";
            public const string img = "img";
            public const string inAppLink = "inAppLink";
        }
    }
}

/*
 * News contract: list articles, mark one as read, an unread count, and OnNewsChanged
 * notifications.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.News;

namespace CaldaNex.Interfaces
{
  public interface INewsController
  {
    int UnreadArticles { get; }

    List<NewsArticle> GetNewsArticles();

    void MarkAsRead(NewsArticle article);

    event EventHandler OnNewsChanged;
  }
}

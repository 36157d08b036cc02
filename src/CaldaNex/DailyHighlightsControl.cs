/*
 * Shows the daily highlights as a slide presentation, with one slide per highlight from the
 * server. The last response and its expiry are static, so they outlive this component and are
 * shared by every instance. Initialize reuses them until the expiry passes, and otherwise requests
 * fresh data from the GamesparksController. ProcessResponseData turns each highlight into a
 * localized title and description, a target state taken from its type, and the seconds left until
 * its end. With no highlights, the group is hidden and the presentation is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Components.SlideShow;
using CaldaNex.Control;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex
{
    public class DailyHighlightsControl : MonoBehaviour, IInitializable, IDisposable
    {
        [SerializeField]
        private Presentation _presentation;
        [SerializeField]
        private CanvasGroup _canvasGroup;
        private FusionTimer _timer;
        private const string highlightDescFormat = "Notices/Highlights/{0}_desc";
        private const string highlightTitleFormat = "Notices/Highlights/{0}_title";
        private static GetDailyHighlightsResponse responseData;
        private static DateTime? expireTime;
        private ILocalizationController _localizationController;
        private GamesparksController _gamesparksController;

        private const string dailyChallenge = "dailyChallenge";
        private const string dailyTask = "dailyTask";
        private const string news = "news";

        [Inject]
        public void Construct(GamesparksController gamesparksController, ILocalizationController localizationController, FusionTimer timer)
        {
            _gamesparksController = gamesparksController;
            _localizationController = localizationController;
            _timer = timer;
        }

        public void Initialize()
        {
            // Missing data, a missing expiry or an expiry already in the past all lead to a new
            // request instead of reusing the cache.
            if (responseData == null || expireTime == null || (expireTime < DateTime.Now))
            {
                _gamesparksController.GetDailiyHighlights(OnGetHighlights);
                return;
            }

            if ((expireTime.Value - DateTime.Now).TotalSeconds < 0)
            {
                _gamesparksController.GetDailiyHighlights(OnGetHighlights);
                return;
            }
            ProcessResponseData();
        }

        public void Dispose()
        {
        }

        private void OnGetHighlights(GetDailyHighlightsResponse payload)
        {
            responseData = payload;
            if (responseData?.dailyHighlights != null && responseData.dailyHighlights.Length > 0)
            {
                // Highlights without an end date are left out of the expiry calculation; if none
                // has one, expireTime keeps its previous value, which is null on the first load.
                var dated = responseData.dailyHighlights.Where(x => x?.endDate?.date != null  ).ToArray();
                if (dated.Length > 0)
                {
                    // The earliest end date wins, so the cache expires as soon as any highlight
                    // ends. Example: end dates 2 and 5 hours away give an expiry 2 hours away.
                    expireTime = dated.Min((x) => x.endDate.date.Value);
                }
            }
            ProcessResponseData();
        }

        private void ProcessResponseData()
        {
            if (responseData?.dailyHighlights == null || responseData.dailyHighlights.Length == 0)
            {
                // With nothing to show, the group is made invisible through alpha rather than
                // deactivated.
                _canvasGroup.alpha = 0f;
                _presentation.Close();
                return;
            }

            var slides = new List<Slide.Data>(responseData.dailyHighlights.Length);
            foreach (var highlight in responseData.dailyHighlights)
            {
                // Type strings that match none of the three constants map to States.None.
                States state;
                if (highlight.type == dailyChallenge)
                {
                    state = States.Challenges;
                }
                else if (highlight.type == dailyTask)
                {
                    state = States.Dailies;
                }
                else if (highlight.type == news)
                {
                    state = States.News;
                }
                else
                {
                    state = States.None;
                }
                DateTime now = DateTime.Now;
                // Seconds counts down to the end date, and a highlight without one gets 0. Index
                // comes from the server's order field, and locaID fills the key patterns, so ID x
                // reads Notices/Highlights/x_title and x_desc.
                slides.Add(new Slide.Data()
                {
                    Description = LocalizationManager.GetTranslation(string.Format(highlightDescFormat, highlight.locaID)),
                    Title = LocalizationManager.GetTranslation(string.Format(highlightTitleFormat, highlight.locaID)),
                    Index = highlight.order,
                    State = state,
                    SubLine = string.Empty,
                    Sprite = null,
                    Seconds = (long)((highlight.endDate?.date ?? now) - now).TotalSeconds,
                });
            }
            _presentation.StartPresentation(new Presentation.Data(slides));
            _canvasGroup.alpha = 1;
        }
    }
}

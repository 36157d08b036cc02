/*
 * Plain holder for one news entry's text, image, links and a read flag; it has no JSON attributes
 * and no logic.
 */
namespace CaldaNex.Data.News
{
    public class NewsArticle
    {
        public string Identifier { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Link { get; set; }
        public string Image { get; set; }
        public string Description { get; set; }
        public string DescriptionShort { get; set; }
        public bool WasRead { get; set; }
        public string InAppLink { get; set; }
    }
}

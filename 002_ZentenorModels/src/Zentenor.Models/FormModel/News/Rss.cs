/*
 * Lowercase class and property names match the feed's XML element names, which is how
 * XmlSerializer pairs them by default.
 */
using System.Xml.Serialization;

namespace Zentenor.Models.FormModel.News
{
    /// <summary>
    /// An RSS 2.0 feed, as the XmlSerializer reads it
    /// </summary>
    public class rss
    {
        public rssChannel channel { get; set; }
    }

    public class rssChannel
    {
        /// <summary>
        /// Reads each repeated item element straight into the array, with no wrapper element around
        /// them.
        /// </summary>
        [XmlElement("item")]
        public rssChannelItem[] item { get; set; }
    }

    public class rssChannelItem
    {
        public string title { get; set; }
        public string link { get; set; }
        public string description { get; set; }
        public string pubDate { get; set; }
    }
}

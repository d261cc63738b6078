/*
 * Shapes for reading a Google Custom Search JSON response with Newtonsoft.Json, plus a flat row
 * for a person tied to a company. GoogleCustomSearchMdl takes the response's items array as
 * DataSearch entries. Each entry's pagemap holds lists of thumbnails, images and Open Graph
 * metatags. JsonProperty attributes map JSON keys, including ones with colons, to C# names.
 */
using Zentenor.Models.FormModel.Common;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zentenor.Models.FormModel.Personal
{
    public class CseThumbnail
    {

        [JsonProperty("src")]
        public string SrcImage { get; set; }
        /// <summary>
        /// width and height have no JsonProperty, so they bind by name; Newtonsoft matches names
        /// case-insensitively and keeps the values as strings.
        /// </summary>
        public string width { get; set; }
        public string height { get; set; }
    }

    public class CseImage
    {

        [JsonProperty("src")]
        public string SrcImage { get; set; }
    }

    public class Metatag
    {

        [JsonProperty("og:title")]
        public string Title { get; set; }


        [JsonProperty("og:description")]
        public string Description { get; set; }
    }

    public class DataSearch
    {

        [JsonProperty("title")]
        public string Title { get; set; }


        [JsonProperty("link")]
        public string Link { get; set; }


        [JsonProperty("snippet")]
        public string Snippet { get; set; }


        [JsonProperty("pagemap")]
        public Pagemap Pagemaps { get; set; }
    }

    public class Pagemap
    {

        /// <summary>
        /// Each pagemap list stays null when its key is missing from the JSON, since none is
        /// created here.
        /// </summary>
        [JsonProperty("cse_thumbnail")]
        public List<CseThumbnail> CseThumbnails { get; set; }


        [JsonProperty("metatags")]
        public List<Metatag> Metatags { get; set; }


        [JsonProperty("cse_image")]
        public List<CseImage> CseImages { get; set; }
    }
    public class GoogleCustomSearchMdl
    {
        [JsonProperty("items")]
        public List<DataSearch> DataSearchs { get; set; }

    }
    public class PersonCompanyMdl
    {
        public int PersonalId { get; set; }
        /// <summary>
        /// These strings start as string.Empty and Birthday as null, so an unset row gives empty
        /// text for them, while the other string properties stay null.
        /// </summary>
        public string PersonalCode { get; set; } = string.Empty;
        public DateTime? Birthday { get; set; } = null;
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string ImagePath { get; set; } = string.Empty;
        public int PositionId { get; set; }
        public string PositionName { get; set; }
        public int PositionIndex { get; set; }
        public int GroupId { get; set; }
        public string GroupName { get; set; }
        public string FullImg { get; set; }
        public string Position { get; set; }
        public string Introduct { get; set; }

    }
}

/*
 * Carries one corporate event of a stock code: its title, content, note, file and three optional
 * dates. Each date is null when the event does not have it.
 */
using System;

namespace Zentenor.Models.FormModel.Event
{
    public class EventMdl
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Note { get; set; }
        public string File { get; set; }
        public DateTime? Date_TH { get; set; }
        public DateTime? Date_GDKHQ { get; set; }
        public DateTime? Date_DKCC { get; set; }
    }
}

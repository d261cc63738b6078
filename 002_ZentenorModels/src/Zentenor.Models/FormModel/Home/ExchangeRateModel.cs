/*
 * Describes one displayed item as settable properties: text fields, a value with its change and
 * percent change, an int status and display order, and a Files list that stays null until
 * assigned.
 */
using System.Collections.Generic;

namespace Zentenor.Models.FormModel.Home
{
    public class ExchangeRateModel
    {
        public string Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public double Value { get; set; }
        public double Change { get; set; }
        public double PerChange { get; set; }
        public int Status { get; set; }
        public int DisplayOrder { get; set; }
        public List<string> Files { get; set; }
    }
}

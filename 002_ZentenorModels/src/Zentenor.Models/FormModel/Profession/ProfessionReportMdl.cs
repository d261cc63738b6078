/*
 * Holds one row of a profession report as plain settable properties, with no logic of its own, so
 * callers fill and read every value directly.
 */
using System;

namespace Zentenor.Models.FormModel.Profession
{
    public class ProfessionReportMdl
    {
        /// <summary>
        /// Index has no initializer, so it stays null until set, unlike the string properties below
        /// it, which start as empty strings.
        /// </summary>
        public string Index { get; set; }
        public int ProfessionParrentId { get; set; }
        public int ProfessionId { get; set; }
        public string ProfessionName { get; set; } = string.Empty;
        public double AverageProfession { get; set; }
        public double PercentUp { get; set; }
        public string CodeTopUp { get; set; } = string.Empty;
        public int ExChangeUpId { get; set; }
        public string ExChangeUpName { get; set; } = string.Empty;
        public double PercentDown { get; set; }
        public string CodeTopDown { get; set; } = string.Empty;
        public int ExChangeDownId { get; set; }
        public string ExChangeDownName { get; set; } = string.Empty;
        public double MaketCap { get; set; }
        public double PercentMaketCapProfession { get; set; }
        public double Volume { get; set; }
        public double Value { get; set; }
        public int CountUp { get; set; }
        public int CountDown { get; set; }
        public double AverageEPS { get; set; }
    }
    
}

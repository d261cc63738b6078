// Stand-in for M.Common.Helpers.NumberHelper of the maker's library: how the site shows prices, values,
// percents and volumes, the floor and ceiling prices of a session and the colour of a price.
// Prices are in thousands of VND; values in VND are shown in billions (tỷ).
using System;

namespace M.Common.Helpers
{
    public static class NumberHelper
    {
        public static double? GetStockPrice(double? price)
        {
            return price.HasValue ? Math.Round(price.Value, 2) : (double?)null;
        }

        public static double? GetStockValue(double? value)
        {
            return value.HasValue ? Math.Round(value.Value / 1000000000, 2) : (double?)null;
        }

        public static double? GetStockPercent(double? percent)
        {
            return percent.HasValue ? Math.Round(percent.Value, 2) : (double?)null;
        }

        public static double? GetStockVolume(double? volume)
        {
            return volume.HasValue ? Math.Round(volume.Value) : (double?)null;
        }

        /// <summary>"HH:mm dd/MM/yyyy" of a date and time written as text; the text itself when it is no date.</summary>
        public static string GetValidTime(string lastUpdate)
        {
            return DateTime.TryParse(lastUpdate, out var date) ? date.ToString("HH:mm dd/MM/yyyy") : lastUpdate;
        }

        /// <summary>
        /// The floor (type 0) or ceiling (type 1) price, in VND, of a session whose reference price is basicPrice (VND)
        /// and whose band is step (0.07 on HOSE, 0.1 on HNX, 0.15 on UPCoM): inside the band, on the price step
        /// (100 VND on HNX and UPCoM; on HOSE 10, 50 or 100 VND as the price is under 10,000, under 50,000 or more).
        /// </summary>
        public static double GetFlooringCelling(double basicPrice, double step, int type)
        {
            var tick = step >= 0.1 || basicPrice >= 50000 ? 100 : basicPrice < 10000 ? 10 : 50;
            return type == 0
                ? Math.Ceiling(Math.Round(basicPrice * (1 - step) / tick, 6)) * tick
                : Math.Floor(Math.Round(basicPrice * (1 + step) / tick, 6)) * tick;
        }

        /// <summary>
        /// "celling" or "flooring" at the session's ceiling or floor, else "green", "red" or "yellow" as the price is
        /// above, below or at the reference price (prices in VND); with no reference price, as change is.
        /// </summary>
        public static string GetStockColor(double price, double change, string exchangeCode, double basic)
        {
            if (basic <= 0)
            {
                return change > 0 ? "green" : change < 0 ? "red" : "yellow";
            }
            var exchange = (exchangeCode ?? "").ToUpper();
            var step = exchange == "HNX" ? 0.1 : exchange == "UPCOM" ? 0.15 : 0.07;
            if (price >= GetFlooringCelling(basic, step, 1))
            {
                return "celling";
            }
            if (price <= GetFlooringCelling(basic, step, 0))
            {
                return "flooring";
            }
            return price > basic ? "green" : price < basic ? "red" : "yellow";
        }
    }
}

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;



namespace Zentenor.Models.Entities
{
	#region StockMarketTotal
	/// <summary>
	/// Đối tượng thể hiện bảng <c>stock_market_total</c>
	/// </summary>
	public class stock_market_total
	{
		/// <summary>
		/// There is one row per day, and the date type drops the time part.
		/// </summary>
		[Key]
		[Column(TypeName = "date")]
		public DateTime date { get; set; }
		public double? market_cap { get; set; }
	}
	#endregion
}

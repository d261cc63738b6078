/*
 * Maps each row of stock_world: an int id with a code, name, location byte and two lookup codes,
 * all optional since none is marked Required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;



namespace Zentenor.Models.Entities
{
	#region StockWorld
	/// <summary>
	/// Đối tượng thể hiện bảng <c>stock_world</c>
	/// </summary>
	public class stock_world
	{
		public int id { get; set; }
		[StringLength(20)]
		public string code { get; set; }
		[StringLength(50)]
		public string name { get; set; }
		/// <summary>
		/// A nullable byte; no values for it are defined here.
		/// </summary>
		public byte? location { get; set; }
		[StringLength(50)]
		public string investing_code { get; set; }
		[StringLength(20)]
		public string yahoo_code { get; set; }
	}
	#endregion
}

/*
 * Maps each row of technical_terms: a title, content, link and source, with an optional stateId, a
 * view count and a last_update time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;



namespace Zentenor.Models.Entities
{
	#region TechnicalTerms
	/// <summary>
	/// Đối tượng thể hiện bảng <c>technical_terms</c>
	/// </summary>
	public class technical_terms
	{
		public int id { get; set; }
		[StringLength(200)]
		public string title { get; set; }
		/// <summary>
		/// Has no StringLength, so this class sets no length limit on content, unlike title, link
		/// and source.
		/// </summary>
		public string content { get; set; }
		/// <summary>
		/// A non-nullable int, so a new entity holds 0 until it is set.
		/// </summary>
		public int terms_24money_id { get; set; }
		[StringLength(200)]
		public string link { get; set; }
		[StringLength(100)]
		public string source { get; set; }
		public int? stateId { get; set; }
		public long? view { get; set; }
		public DateTime? last_update { get; set; }
	}
	#endregion
}

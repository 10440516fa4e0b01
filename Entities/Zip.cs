/*
 * A zip code entity holding location, tax rate and a byte timestamp. ZipCode is marked as its key
 * through the metadata class.
 */
using System.ComponentModel.DataAnnotations;

namespace Entities
{
	#region Metadata classes

	internal class ZipMetadata
	{
		[Key]
		public string ZipCode { get; set; }
	}

	#endregion

	[MetadataType(typeof(ZipMetadata))]
	public class Zip
	{
		public virtual string ZipCode { get; set; }
		public virtual string City { get; set; }
		public virtual string County { get; set; }
		public virtual string State { get; set; }
		public virtual byte[] tstamp { get; set; }
		public virtual decimal TaxRate { get; set; }
	}
}

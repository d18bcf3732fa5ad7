/*
 * One geocoded match deserialized from a Result element; the mapping service turns its decimal
 * Latitude and Longitude into doubles through their string form.
 */
namespace SOAExample.Services.Mapping.Yahoo{
	using System.Xml.Serialization;

/// Yahoo API XML result serializer class <see cref="http://developer.yahoo.net/maps/rest/V1/geocode.html"/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:yahoo:maps")]public class ResultType{
		public decimal Latitude;
		public decimal Longitude;
		public string Address;
		public string City;
		public string State;
		public string Zip;
		public string Country;
		/// <summary>
		/// Read from XML attributes on the Result element, not from child elements.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]public string precision;
		[System.Xml.Serialization.XmlAttributeAttribute()]public string warning;

		public ResultType() {
		}
	}
}

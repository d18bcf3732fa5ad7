/*
 * Root of the geocode XML response: XmlSerializer collects each Result element under
 * urn:yahoo:maps into the Result array, and the mapping service reads only its first entry.
 */
namespace SOAExample.Services.Mapping.Yahoo{
	using System.Xml.Serialization;

	/// Yahoo API XML result serializer class <see cref="http://developer.yahoo.net/maps/rest/V1/geocode.html"/>
	[System.Xml.Serialization.XmlRootAttribute(Namespace="urn:yahoo:maps", IsNullable=false)][System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:yahoo:maps")]
	public class ResultSet{
		[System.Xml.Serialization.XmlElementAttribute("Result")]public ResultType[] Result;
		public ResultSet() {
		}
	}
}

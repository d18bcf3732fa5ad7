/*
 * Tests the SOAExample web application and its two services over HTTP. AddOnThePage fetches the
 * form page and posts it back with the address filled in, returning the body or, on an HTTP error,
 * the status and the error page. The service tests call the generated proxies directly and compare
 * the coordinates that come back. One test reaches the private URL builder of the mapping service
 * by reflection to check which query fields it adds.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using SOAExample.WebReferences.AddressService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Against the application hosted by 001_SOAExample/start.sh, with the geocoder stand-in.
    /// </summary>
    public class SOAExampleTests
    {
        private const string PageUrl = "http://localhost/SOAExample/AddAddressForm.aspx";

        // Loads the page, then posts its form with the fields filled in and Add pressed.
        private static string AddOnThePage(string street, string city, string state, string zip, string country)
        {
            using (WebClient client = new WebClient())
            {
                string page = client.DownloadString(PageUrl);
                NameValueCollection form = new NameValueCollection();
                // The page's hidden fields, such as view state, are sent back so the server
                // accepts the post as a postback of that page. The pattern expects the attributes
                // in the order type, name, id, value.
                foreach (Match hidden in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\""))
                    form.Add(hidden.Groups[1].Value, hidden.Groups[2].Value);
                form.Add("StreetTextBox", street);
                form.Add("CityTextBox", city);
                form.Add("StateTextBox", state);
                form.Add("ZipcodeTextBox", zip);
                form.Add("CountryTextBox", country);
                // The button's name and value in the post make the server run its Add handler.
                form.Add("AddButton", "Add");
                try
                {
                    return Encoding.UTF8.GetString(client.UploadValues(PageUrl, form));
                }
                catch (WebException e)
                {
                    // The status code is kept in front of the error page, so a test can assert on
                    // a 500 and on the exception text.
                    return "HTTP " + (int)((HttpWebResponse)e.Response).StatusCode + ": " + new System.IO.StreamReader(e.Response.GetResponseStream()).ReadToEnd();
                }
            }
        }

        [Fact]
        public void ThePageShowsTheCoordinatesOfTheAddedAddress()
        {
            Assert.Contains("<span id=\"MessageLabel\">Successfully added address: lat=37.4056, long=-122.0775</span>", AddOnThePage("1600 Amphitheatre Pkwy", "Mountain View", "CA", "94043", "US"));
        }

        [Fact]
        public void AnAddressThatCannotBePlacedEndsInTheGeocodeError()
        {
            string answer = AddOnThePage("1 Nowhere Road", "Atlantis", "ZZ", "", "");
            // A geocoding failure surfaces as a server error rather than as a message on the page.
            Assert.StartsWith("HTTP 500: ", answer);
            Assert.Contains("System.Exception: Failed to geocode address.", answer);
            Assert.DoesNotContain("Successfully added address", answer);
        }

        [Fact]
        public void TheAddressServiceFillsInTheCoordinatesOfTheAddressItWasSent()
        {
            Address sent = new Address { ID = 7, Street = "1 Main St", City = "Sunnyvale", State = "CA", Zipcode = "", Country = "" };

            Address added = new AddressService().add(sent);

            // ID, street, city and state come back unchanged, and only the coordinates are filled
            // in.
            Assert.Equal(new object[] { 7, "1 Main St", "Sunnyvale", "CA", 37.3886, -122.0177 }, new object[] { added.ID, added.Street, added.City, added.State, added.Latitude, added.Longitude });
        }

        [Fact]
        public void TheMappingServiceSendsZipAndCountryOnlyWhenGivenAndReturnsThePoint()
        {
            SOAExample.WebReferences.MappingService.LatitudeLongitudePoint point = new SOAExample.WebReferences.MappingService.MappingService().geocode("1 Main St", "Anywhere", "NY", "10001", "US");
            Assert.Equal(new[] { 40.7484, -73.9967 }, new[] { point.Latitude, point.Longitude });

            // The private URL builder is called by reflection on a fresh service object, with the
            // zip and country varying per call.
            MethodInfo request = typeof(SOAExample.Services.Mapping.MappingService).GetMethod("createBaseGeocodeURLString", BindingFlags.Instance | BindingFlags.NonPublic);
            Func<string, string, string> url = (zip, country) => (string)request.Invoke(new SOAExample.Services.Mapping.MappingService(), new object[] { "1 Main St", "New York", "NY", zip, country });
            Assert.EndsWith("&street=1+Main+St&city=New+York&state=NY&zip=10001&country=US", url("10001", "US"));
            // An empty zip and a null country are both left out of the query.
            Assert.EndsWith("&street=1+Main+St&city=New+York&state=NY", url("", null));
        }
    }
}

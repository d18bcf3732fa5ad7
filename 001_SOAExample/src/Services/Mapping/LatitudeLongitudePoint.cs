namespace SOAExample.Services.Mapping {

	/// <summary>
	/// The point that the mapping web service returns; the fields match the proxy's
	/// LatitudeLongitudePoint.
	/// </summary>
	public class LatitudeLongitudePoint {
		public double Latitude;
		public double Longitude;

		// XML serialization needs this one.
		public LatitudeLongitudePoint() {
		}

		public LatitudeLongitudePoint(double latitude, double longitude) {
			this.Latitude = latitude;
			this.Longitude = longitude;
		}
	}
}

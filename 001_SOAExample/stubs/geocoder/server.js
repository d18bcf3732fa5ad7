// Stand-in for the public REST geocoding service that MappingService calls, which can't be had
// here. It answers the same GET (appid, street, city, state, and zip and country when given) with
// the same XML ResultSet in the namespace urn:yahoo:maps. It places US addresses offline through
// the zipcodes package: by zip when one is given, else by city and state, at the centre of that
// zip or city. An address that it can't place gets a ResultSet with no Result.
const http = require('http');
const zipcodes = require('zipcodes');

const port = Number(process.env.GEOCODER_PORT || 8081);

function escape(text) {
  return String(text).replace(/[<>&"']/g, c => '&#' + c.charCodeAt(0) + ';');
}

http.createServer((request, response) => {
  const query = new URL(request.url, 'http://localhost').searchParams;
  const street = query.get('street') || '';
  const zip = query.get('zip');
  const place = zip ? zipcodes.lookup(zip) : zipcodes.lookupByName(query.get('city') || '', query.get('state') || '')[0];
  let result = '';
  if (place) {
    const precision = zip ? 'zip' : 'city';
    const warning = street ? ` warning="The street could not be found. Here is the center of the ${precision}."` : '';
    result = `<Result precision="${precision}"${warning}><Latitude>${place.latitude}</Latitude><Longitude>${place.longitude}</Longitude>` +
      `<Address>${escape(street)}</Address><City>${escape(place.city)}</City><State>${escape(place.state)}</State>` +
      `<Zip>${escape(place.zip)}</Zip><Country>${escape(place.country)}</Country></Result>`;
  }
  response.writeHead(200, { 'Content-Type': 'text/xml; charset=utf-8' });
  response.end(`<?xml version="1.0" encoding="UTF-8"?>\n<ResultSet xmlns="urn:yahoo:maps">${result}</ResultSet>\n`);
}).listen(port, 'localhost');

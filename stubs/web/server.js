// Stands in for the two public services that Hello Max calls, api.mathjs.org and api.weatherstack.com.
// The program reaches it through http_proxy; it tells the two apart by the request's host.
const http = require('http');
const math = require('mathjs');
const weather = require('./weather.json');

const port = process.env.PORT || 8099;

http.createServer((req, res) => {
  const url = new URL(req.url, 'http://' + req.headers.host);
  const send = (status, type, body) => {
    res.writeHead(status, { 'Content-Type': type });
    res.end(body);
  };
  if (url.hostname === 'api.mathjs.org' && url.pathname === '/v4/') {
    try {
      send(200, 'text/plain', math.format(math.evaluate(url.searchParams.get('expr')), { precision: 14 }));
    } catch (err) {
      send(400, 'text/plain', 'Error: ' + err.message);
    }
  } else if (url.hostname === 'api.weatherstack.com' && url.pathname === '/current') {
    const query = url.searchParams.get('query') || '';
    const city = weather[query.toLowerCase()];
    send(200, 'application/json', JSON.stringify(city
      ? { request: { type: 'City', query, language: 'en', unit: 'm' }, ...city }
      : { success: false, error: { code: 615, type: 'request_failed', info: 'Your API request failed. Please try again or contact support.' } }));
  } else {
    send(404, 'text/plain', 'Not found');
  }
}).listen(port, '127.0.0.1', () => console.log('listening on 127.0.0.1:' + port));

// Stand-in for the three web services Freeway Ultra calls, which can't be reached here: the Yahoo! weather
// feed (xml.weather.yahoo.com/forecastrss), the Yahoo! WAP movie listings (us.wap.yahoo.com/p/movies/det)
// and the Amazon album search and covers (webservices.amazon.com/onca/xml, ec1.images-amazon.com/images/P/).
// It is an HTTP proxy on 127.0.0.1 (http_proxy=http://127.0.0.1:PORT) that answers those URLs itself, from the
// files in data/, in the form frmSkin.cs parses, and answers 404 Not Found for anything it doesn't know.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace FreewayUltra.Stubs {
    public class WebServices {
        const string CoverSuffix = ".01._AA240_SCLZZZZZZZ_.jpg";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        readonly string dataDir;
        TcpListener listener;

        public WebServices(string dataDir) {
            this.dataDir = dataDir;
        }

        // Listens on 127.0.0.1:port (0 = any free port) and returns the port listened on.
        public int Start(int port) {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop() {
            listener.Stop();
        }

        public static void Main(string[] args) {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            int port = new WebServices(dir).Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
            Console.WriteLine("listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }

        void AcceptLoop() {
            try {
                while (true) {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            } catch (SocketException) {
            } catch (ObjectDisposedException) {
            }
        }

        void Serve(TcpClient client) {
            using (client) {
                try {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    // A proxied request line holds the whole URL: GET http://host/path?query HTTP/1.1
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine())) {
                    }
                    string type = "text/plain";
                    Uri uri;
                    byte[] body = null;
                    if (request.Length > 1 && Uri.TryCreate(request[1], UriKind.Absolute, out uri)) {
                        body = Answer(uri, ref type);
                    }
                    string status = "200 OK";
                    if (body == null) {
                        status = "404 Not Found";
                        type = "text/plain";
                        body = Encoding.ASCII.GetBytes("Not found\n");
                    }
                    // No Content-Length: the body ends when the connection closes. With a Content-Length, Mono keeps
                    // each connection until its response is closed, and GetUrl never closes them: from the third
                    // request on, every request would wait for a free connection until it timed out.
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type +
                        "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                    client.Client.Shutdown(SocketShutdown.Send);
                } catch (Exception e) {
                    Console.Error.WriteLine(e.Message);
                }
            }
        }

        // The body for a known URL (and its content type), or null for 404.
        byte[] Answer(Uri uri, ref string type) {
            Dictionary<string, string> q = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in uri.Query.TrimStart('?').Split('&')) {
                int eq = pair.IndexOf('=');
                if (eq > 0) {
                    q[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }
            string host = uri.Host.ToLowerInvariant(), path = uri.AbsolutePath, text = null;
            if (host == "xml.weather.yahoo.com" && path == "/forecastrss") {
                type = "text/xml; charset=utf-8";
                text = Weather(Get(q, "p"), Get(q, "u") == "c");
            } else if (host == "us.wap.yahoo.com" && path == "/p/movies/det") {
                type = "text/html; charset=utf-8";
                text = q.ContainsKey("tid") ? Theater(q["tid"]) : Movie(Get(q, "mid"));
            } else if (host == "webservices.amazon.com" && path == "/onca/xml" && Get(q, "Operation") == "ItemSearch") {
                type = "text/xml; charset=utf-8";
                text = Search(Get(q, "Artist"), Get(q, "Title"));
            } else if (host == "ec1.images-amazon.com" && path.StartsWith("/images/P/") && path.EndsWith(CoverSuffix)) {
                type = "image/jpeg";
                return Cover(path.Substring(10, path.Length - 10 - CoverSuffix.Length));
            }
            return text == null ? null : Encoding.UTF8.GetBytes(text);
        }

        static string Get(Dictionary<string, string> q, string key) {
            string value;
            return q.TryGetValue(key, out value) ? value : "";
        }

        // The data file's lines, without comments and blank lines, split on '|'.
        List<string[]> Rows(string file) {
            return File.ReadAllLines(Path.Combine(dataDir, file))
                .Where(l => l.Trim() != "" && !l.StartsWith("#"))
                .Select(l => l.Split('|').Select(f => f.Trim()).ToArray()).ToList();
        }

        string Weather(string zip, bool metric) {
            string[] w = Rows("weather.txt").FirstOrDefault(r => r[0] == zip);
            if (w == null) {
                return null;
            }
            Func<int, double> num = i => double.Parse(w[i], Inv);
            Func<double, string> round = v => Math.Round(v, MidpointRounding.AwayFromZero).ToString(Inv);
            Func<double, string> temp = c => round(metric ? c : c * 9 / 5 + 32);
            double tempC = num(4), kph = num(6);
            // Wind chill by the North American formula (air at most 10 °C, wind over 4.8 km/h).
            double chillC = tempC <= 10 && kph > 4.8
                ? 13.12 + 0.6215 * tempC - 11.37 * Math.Pow(kph, 0.16) + 0.3965 * tempC * Math.Pow(kph, 0.16) : tempC;
            string visibility = round((metric ? num(8) : num(8) / 1.609344) * 100);
            string pressure = metric ? num(9).ToString("0.0", Inv) : (num(9) * 0.0295299831).ToString("0.00", Inv);
            DateTime now = DateTime.Now;
            string place = SecurityElement.Escape(w[1] + ", " + w[2]);
            StringBuilder x = new StringBuilder();
            x.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>\n");
            x.Append("<rss version=\"2.0\" xmlns:yweather=\"http://xml.weather.yahoo.com/ns/rss/1.0\">\n<channel>\n");
            x.Append("<title>Yahoo! Weather - " + place + "</title>\n<link>http://weather.yahoo.com/</link>\n");
            x.Append("<description>Yahoo! Weather for " + place + "</description>\n<language>en-us</language>\n<ttl>60</ttl>\n");
            x.Append(Tag("location", "city", w[1], "region", w[2], "country", w[3]));
            x.Append(metric ? Tag("units", "temperature", "C", "distance", "km", "pressure", "mb", "speed", "kph")
                : Tag("units", "temperature", "F", "distance", "mi", "pressure", "in", "speed", "mph"));
            x.Append(Tag("wind", "chill", temp(chillC), "direction", w[5], "speed", round(metric ? kph : kph / 1.609344)));
            x.Append(Tag("atmosphere", "humidity", w[7], "visibility", visibility, "pressure", pressure, "rising", w[10]));
            x.Append(Tag("astronomy", "sunrise", w[11], "sunset", w[12]));
            x.Append("<item>\n<title>Conditions for " + place + "</title>\n");
            x.Append(Tag("condition", "text", w[13], "code", w[14], "temp", temp(tempC),
                "date", now.ToString("ddd, d MMM yyyy h:mm ", Inv) + (now.Hour < 12 ? "am" : "pm")));
            for (int day = 0; day < 2; day++) {
                int i = 15 + day * 4;
                DateTime date = now.Date.AddDays(day);
                x.Append(Tag("forecast", "day", date.ToString("ddd", Inv), "date", date.ToString("d MMM yyyy", Inv),
                    "low", temp(num(i)), "high", temp(num(i + 1)), "text", w[i + 2], "code", w[i + 3]));
            }
            x.Append("</item>\n</channel>\n</rss>\n");
            return x.ToString();
        }

        static string Tag(string name, params string[] attributes) {
            StringBuilder tag = new StringBuilder("<yweather:" + name);
            for (int i = 0; i < attributes.Length; i += 2) {
                tag.Append(" " + attributes[i] + "=\"" + SecurityElement.Escape(attributes[i + 1]) + "\"");
            }
            return tag.Append(" />\n").ToString();
        }

        // A theater's page: one paragraph per movie, a link holding its 10-character id, its title and times.
        string Theater(string tid) {
            List<string[]> rows = Rows("movies.txt");
            string[] theater = rows.FirstOrDefault(r => r[0] == "T" && r[1] == tid);
            if (theater == null) {
                return null;
            }
            StringBuilder page = new StringBuilder(PageStart + "<p><b>" + theater[2] + "</b></p>\n");
            foreach (string[] show in rows.Where(r => r[0] == "S" && r[1] == tid)) {
                string[] movie = rows.First(r => r[0] == "M" && r[1] == show[2]);
                page.Append("<p><a href=\"http://us.wap.yahoo.com/p/movies/det?mid=" + movie[1] + "\">" + movie[2] +
                    "</a><br/>" + show[3] + "</p>\n");
            }
            return page.Append(PageEnd).ToString();
        }

        // A movie's page: title, running time, rating and description as paragraphs on one line.
        string Movie(string mid) {
            string[] m = Rows("movies.txt").FirstOrDefault(r => r[0] == "M" && r[1] == mid);
            if (m == null) {
                return null;
            }
            return PageStart + "<p><b>" + m[2] + "</b></p><p>" + m[4] + "</p><p>Rated " + m[3] + "</p><p>" + m[5] +
                "</p><p><a href=\"http://us.wap.yahoo.com/p/movies/\">Movies</a></p>\n" + PageEnd;
        }

        const string PageStart = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<html xmlns=\"http://www.w3.org/1999/xhtml\">\n" +
            "<head><title>Yahoo! Movies</title></head>\n<body>\n";
        const string PageEnd = "</body>\n</html>\n";

        string Search(string artist, string album) {
            // Matching is exact on artist and title, ignoring case, and takes the first matching
            // row, so the response holds at most one item and always reports one result on one
            // page; the real ItemSearch matches keywords loosely and can return many items over
            // several pages.
            string[] a = Rows("albums.txt").FirstOrDefault(r => string.Equals(r[0], artist, StringComparison.OrdinalIgnoreCase)
                && string.Equals(r[1], album, StringComparison.OrdinalIgnoreCase));
            if (a == null) {
                return null;
            }
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                "<ItemSearchResponse xmlns=\"http://webservices.amazon.com/AWSECommerceService/2006-11-08\"><Items>" +
                "<Request><IsValid>True</IsValid></Request><TotalResults>1</TotalResults><TotalPages>1</TotalPages>" +
                "<Item><ASIN>" + a[2] + "</ASIN><LargeImage><URL>http://ec1.images-amazon.com/images/P/" + a[2] + CoverSuffix +
                "</URL><Height Units=\"pixels\">240</Height><Width Units=\"pixels\">240</Width></LargeImage></Item>" +
                "</Items></ItemSearchResponse>\n";
        }

        // A blank 240x240 JPEG in a colour taken from the ASIN.
        byte[] Cover(string asin) {
            if (!Rows("albums.txt").Any(r => r[2] == asin)) {
                return null;
            }
            // The real image server returns the album's cover photo; here every ASIN listed in
            // albums.txt gets a plain image in one flat colour taken from the first three bytes of
            // its MD5 hash, so the same ASIN always gets the same colour. An ASIN not listed gives
            // 404.
            byte[] rgb = MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(asin));
            using (Bitmap bitmap = new Bitmap(240, 240))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (MemoryStream jpeg = new MemoryStream()) {
                graphics.Clear(Color.FromArgb(rgb[0], rgb[1], rgb[2]));
                bitmap.Save(jpeg, ImageFormat.Jpeg);
                return jpeg.ToArray();
            }
        }
    }
}

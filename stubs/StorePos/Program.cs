// Stand-in for a store's POS system: receives the partner orders that the API pushes to
// {POSApiUrl}/smartgrab/orders and {POSApiUrl}/smartgrabcart/orders with "Bearer {POSApiKey}".
// Usage: StorePos <port> [apiKey]   (listens on 127.0.0.1 only)
//   GET  /received     -> JSON array of the orders received so far: {"Path":..,"Body":..}
//   POST /fail?count=N -> the next N pushes answer 503, for the caller's retry path
using System.Net;
using System.Text;

int port = int.Parse(args[0]);
string apiKey = args.Length > 1 ? args[1] : "pos-standin-key";
var received = new List<string>();
int failNext = 0;
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Store POS stand-in listening on http://127.0.0.1:{port}/");

while (true)
{
    var ctx = listener.GetContext();
    var req = ctx.Request;
    string path = req.Url.AbsolutePath.TrimEnd('/');
    string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
    int status = 200;
    string answer;
    lock (received)
    {
        if (req.HttpMethod == "GET" && path == "/received")
            answer = "[" + string.Join(",", received) + "]";
        else if (req.HttpMethod == "POST" && path == "/fail")
        {
            failNext = int.Parse(req.QueryString["count"] ?? "1");
            answer = "{\"Success\":true}";
        }
        else if (req.HttpMethod == "POST" && (path.EndsWith("/smartgrab/orders") || path.EndsWith("/smartgrabcart/orders")))
        {
            if (req.Headers["Authorization"] != "Bearer " + apiKey)
                (status, answer) = (401, Reply(false, "Invalid API key."));
            else if (failNext > 0)
            {
                failNext--;
                (status, answer) = (503, Reply(false, "POS is busy, try again."));
            }
            else if (!body.TrimStart().StartsWith("{"))
                (status, answer) = (400, Reply(false, "The order body is not JSON."));
            else
            {
                received.Add("{\"Path\":" + Quote(path) + ",\"Body\":" + body + "}");
                answer = Reply(true, "Order received.");
            }
        }
        else
            (status, answer) = (404, Reply(false, "Not found."));
    }
    var bytes = Encoding.UTF8.GetBytes(answer);
    ctx.Response.StatusCode = status;
    ctx.Response.ContentType = "application/json";
    ctx.Response.OutputStream.Write(bytes);
    ctx.Response.Close();
}

static string Reply(bool success, string message) =>
    "{\"Success\":" + (success ? "true" : "false") + ",\"Message\":" + Quote(message) + "}";

static string Quote(string s) => "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

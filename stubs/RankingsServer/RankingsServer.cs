// Replacement of the world-rank service that PlayerStatisticsController asks (the original server is not here).
// A form POST with cid and score stores that client's score and answers, as plain text,
// its rank: 1 + the number of clients with a higher score.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class RankingsServer
{
    private readonly HttpListener listener = new HttpListener();
    private readonly Dictionary<string, int> scores = new Dictionary<string, int>();

    public RankingsServer(string prefix)
    {
        listener.Prefixes.Add(prefix);
    }

    public static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8089/";
        RankingsServer server = new RankingsServer(prefix);
        server.Start();
        Console.WriteLine("Rankings server listening on " + prefix);
        Thread.Sleep(Timeout.Infinite);
    }

    // answers requests on a background thread until Stop
    public void Start()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    private void Serve()
    {
        while (listener.IsListening)
        {
            try
            {
                HandleNext();
            }
            catch (Exception e)
            {
                if (listener.IsListening)
                {
                    Console.Error.WriteLine(e.Message);
                }
            }
        }
    }

    public void Stop()
    {
        listener.Close();
    }

    private void HandleNext()
    {
        HttpListenerContext context = listener.GetContext();
        string answer;
        int status = 200;

        using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
        {
            NameValueCollection form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            int score;

            if (context.Request.HttpMethod != "POST" || string.IsNullOrEmpty(form["cid"])
                || !int.TryParse(form["score"], out score))
            {
                status = 400;
                answer = "expected a form POST with cid and score";
            }
            else
            {
                answer = Rank(form["cid"], score).ToString();
            }
        }

        byte[] body = Encoding.UTF8.GetBytes(answer);
        context.Response.StatusCode = status;
        context.Response.ContentType = "text/plain";
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    private int Rank(string clientId, int score)
    {
        scores[clientId] = score;
        return 1 + scores.Values.Count(other => other > score);
    }
}

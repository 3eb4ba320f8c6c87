// Stand-in for the game's web server (www.games.example): the stored files (the profiles under
// Profiles/), upload_file.php, and the account and high-score requests DBManager makes, over one
// folder, on 127.0.0.1 only. Accounts and scores are kept in plain text files in that folder.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

public class gameServer
{
    public string folder;
    public string url;                  //"http://127.0.0.1:PORT/"

    HttpListener listener;
    string accountsFile;                //id, name and salted hash, one account a line
    string scoresFile;                  //name and profit, one user a line

    /// <summary>
    /// Serves the folder on a free port of 127.0.0.1 until Stop.
    /// </summary>
    public static gameServer Start(string folder)
    {
        var server = new gameServer();
        server.folder = Path.GetFullPath(folder);
        server.accountsFile = Path.Combine(server.folder, "accounts.txt");
        server.scoresFile = Path.Combine(server.folder, "scores.txt");
        Directory.CreateDirectory(server.folder);

        // A port the system just gave out is free; another process may still take it first, so try again
        for (int tries = 0; server.listener == null; tries++)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server.url = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(server.url);
            try
            {
                listener.Start();
                server.listener = listener;
            }
            catch (HttpListenerException)
            {
                if (tries == 4) throw;
            }
        }
        Task.Run(server.Listen);
        return server;
    }

    public void Stop()
    {
        listener.Close();
    }

    void Listen()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;         //stopped
            }
            Task.Run(() => Answer(context));
        }
    }

    void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string page = request.Url.AbsolutePath;
        int status = 200;
        byte[] answer;
        try
        {
            if (request.HttpMethod == "POST" && page == "/upload_file.php") answer = Text(Upload(request));
            else if (request.HttpMethod == "POST" && page == "/create.php") answer = Text(Create(Form(request)));
            else if (request.HttpMethod == "POST" && page == "/login.php") answer = Text(Login(Form(request)));
            else if (request.HttpMethod == "POST" && page == "/post_score.php") answer = Text(PostScore(Form(request)));
            else if (request.HttpMethod == "GET" && page == "/scores.php") answer = Text(Scores());
            else
            {
                string path = request.HttpMethod == "GET" ? Inside(Uri.UnescapeDataString(page)) : null;
                if (path != null && File.Exists(path)) answer = File.ReadAllBytes(path);
                else
                {
                    status = 404;
                    answer = Text("Not found");
                }
            }
        }
        catch (Exception e)
        {
            status = 500;
            answer = Text("Error: " + e.Message);
        }
        try
        {
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
        catch (Exception)
        {
            //the client went away
        }
    }

    static byte[] Text(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    static NameValueCollection Form(HttpListenerRequest request)
    {
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            return HttpUtility.ParseQueryString(reader.ReadToEnd());
    }

    /// <summary>
    /// The full path of a file named from the folder, or null when it would leave the folder or
    /// reach the accounts or scores.
    /// </summary>
    string Inside(string relative)
    {
        string path = Path.GetFullPath(Path.Combine(folder, relative.TrimStart('/', '\\')));
        if (!path.StartsWith(folder + Path.DirectorySeparatorChar) || path == accountsFile || path == scoresFile) return null;
        return path;
    }

    // A name is one line, one field and one folder of Profiles/
    static bool ValidName(string name)
    {
        return !string.IsNullOrEmpty(name) && name != "." && name != ".." && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name.IndexOfAny(new[] { '\\', '\t', '\r', '\n' }) < 0;
    }

    // The client sends its own hash of the password; the server keeps that hash salted by the name
    static string Salted(string name, string hash)
    {
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(name + ":" + hash)));
    }

    #region -- upload_file.php --
    /// <summary>
    /// A multipart form with a folder field and a file, stored as folder/file name.
    /// </summary>
    string Upload(HttpListenerRequest request)
    {
        var body = new MemoryStream();
        request.InputStream.CopyTo(body);
        byte[] data = body.ToArray();
        string boundary = Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)").Groups[1].Value;
        if (boundary == "") return "No file";
        byte[] open = Encoding.ASCII.GetBytes("--" + boundary);
        byte[] mark = Encoding.ASCII.GetBytes("\r\n--" + boundary);

        string folderField = "", fileName = null;
        byte[] file = null;
        // Each part: the boundary, CRLF, its headers, a blank line, its bytes, CRLF; "--" after the last
        int at = IndexOf(data, open, 0);
        while (at >= 0)
        {
            int start = at + open.Length;
            if (start + 2 > data.Length || (data[start] == '-' && data[start + 1] == '-')) break;
            start += 2;
            int headEnd = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
            int next = headEnd < 0 ? -1 : IndexOf(data, mark, headEnd + 4);
            if (next < 0) break;
            string head = Encoding.UTF8.GetString(data, start, headEnd - start);
            string name = Regex.Match(head, "\\bname=\"?([^\";\r\n]*)").Groups[1].Value;
            Match named = Regex.Match(head, "\\bfilename=\"?([^\";\r\n]*)");
            if (named.Success)
            {
                fileName = Path.GetFileName(named.Groups[1].Value);
                file = data[(headEnd + 4)..next];
            }
            else if (name == "folder") folderField = Encoding.UTF8.GetString(data, headEnd + 4, next - headEnd - 4);
            at = next + 2;
        }

        if (file == null || string.IsNullOrEmpty(fileName)) return "No file";
        string path = Inside(Path.Combine(folderField, fileName));
        if (path == null) return "Refused folder";
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, file);
        return "Stored " + folderField + "/" + fileName;
    }

    static int IndexOf(byte[] data, byte[] part, int from)
    {
        if (from < 0 || from > data.Length) return -1;
        int i = data.AsSpan(from).IndexOf(part);
        return i < 0 ? -1 : from + i;
    }
    #endregion

    #region -- accounts and scores --
    // Answers: "ok" and the values a line each, or "no" and the reason
    string Create(NameValueCollection form)
    {
        string name = form["name"], hash = form["hash"];
        if (!ValidName(name) || string.IsNullOrEmpty(hash)) return "no\nInvalid name";
        lock (this)
        {
            string[] lines = File.Exists(accountsFile) ? File.ReadAllLines(accountsFile) : new string[0];
            foreach (string line in lines)
                if (line.Split('\t')[1] == name) return "no\nName taken";
            int id = lines.Length + 1;
            File.AppendAllText(accountsFile, id + "\t" + name + "\t" + Salted(name, hash) + "\n");
            return "ok\n" + id;
        }
    }

    string Login(NameValueCollection form)
    {
        string name = form["name"], hash = form["hash"] ?? "";
        lock (this)
        {
            if (File.Exists(accountsFile))
            {
                foreach (string line in File.ReadAllLines(accountsFile))
                {
                    string[] account = line.Split('\t');
                    if (account[1] == name && account[2] == Salted(name, hash)) return "ok\n" + account[0] + "\n" + account[1];
                }
            }
        }
        return "no\nWrong name or password";
    }

    // The latest profit of each user
    string PostScore(NameValueCollection form)
    {
        string name = form["name"];
        float profit;
        if (!ValidName(name) || !float.TryParse(form["profit"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out profit)) return "no\nInvalid score";
        lock (this)
        {
            var text = new StringBuilder();
            if (File.Exists(scoresFile))
            {
                foreach (string line in File.ReadAllLines(scoresFile))
                    if (line.Split('\t')[0] != name) text.Append(line).Append('\n');
            }
            text.Append(name).Append('\t').Append(profit.ToString(System.Globalization.CultureInfo.InvariantCulture)).Append('\n');
            File.WriteAllText(scoresFile, text.ToString());
        }
        return "ok";
    }

    // name, tab, profit; one user a line
    string Scores()
    {
        lock (this)
            return File.Exists(scoresFile) ? File.ReadAllText(scoresFile) : "";
    }
    #endregion
}

// Stand-in for the accounts web server (register.php, login.php, GetXp.php, SetXp.php): HTTP on 127.0.0.1, users in memory.
// HTTPS requests come through the proxy as a CONNECT tunnel, answered with the stand-in's own certificate for accounts.example.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public sealed class AccountServer
{
    sealed class User { public string password; public int xp; }

    readonly Dictionary<string, User> users = new Dictionary<string, User>();
    TcpListener listener;
    X509Certificate2 certificate;

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    // Port 0 takes a free port.
    public void Start(int port)
    {
        certificate = Certificate();
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        TcpListener l = listener;
        new Thread(() =>
        {
            try { while (true) { TcpClient c = l.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => { try { Serve(c); } catch (Exception) { c.Dispose(); } }); } }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Stop(); }

    // Made on the first start and kept in the user's certificate store, its public part among the user's trusted roots.
    static X509Certificate2 Certificate()
    {
        const string subject = "CN=accounts.example";
        X509Certificate2 cert = null;
        using (X509Store my = new X509Store(StoreName.My, StoreLocation.CurrentUser))
        {
            my.Open(OpenFlags.ReadWrite);
            foreach (X509Certificate2 c in my.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, subject, false))
                if (c.HasPrivateKey && c.NotAfter > DateTime.Now.AddDays(1)) cert = c;
            if (cert == null)
            {
                CertificateRequest request = new CertificateRequest(subject, RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
                names.AddDnsName("accounts.example");
                request.CertificateExtensions.Add(names.Build());
                cert = X509CertificateLoader.LoadPkcs12(request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(10)).Export(X509ContentType.Pfx), null);
                my.Add(cert);
            }
        }
        using (X509Store root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
        {
            root.Open(OpenFlags.ReadWrite);
            root.Add(X509CertificateLoader.LoadCertificate(cert.RawData));
        }
        return cert;
    }

    // One request a connection (inside the tunnel for HTTPS); the proxy form (POST http://host/page.php) and the plain one both end in the page name.
    void Serve(TcpClient c)
    {
        using (c)
        {
            Stream s = c.GetStream();
            string[] head = ReadHead(s).Split("\r\n");
            if (head[0].StartsWith("CONNECT "))
            {
                byte[] open = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection Established\r\n\r\n");
                s.Write(open, 0, open.Length);
                SslStream tls = new SslStream(s);
                tls.AuthenticateAsServer(certificate);
                s = tls;
                head = ReadHead(s).Split("\r\n");
            }
            string target = head[0].Split(' ')[1];
            string type = "";
            int length = 0;
            foreach (string h in head)
            {
                int colon = h.IndexOf(':');
                if (colon < 0) continue;
                string key = h.Substring(0, colon).Trim().ToLowerInvariant(), value = h.Substring(colon + 1).Trim();
                if (key == "content-length") length = int.Parse(value);
                if (key == "content-type") type = value;
            }
            byte[] body = new byte[length];
            for (int read = 0; read < length;) read += Math.Max(1, s.Read(body, read, length - read));
            string answer = Answer(target.Substring(target.LastIndexOf('/') + 1), Fields(type, body));
            byte[] text = Encoding.UTF8.GetBytes(answer ?? "Not Found");
            byte[] status = Encoding.ASCII.GetBytes((answer == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") +
                "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + text.Length + "\r\nConnection: close\r\n\r\n");
            s.Write(status, 0, status.Length);
            s.Write(text, 0, text.Length);
        }
    }

    static string ReadHead(Stream s)
    {
        StringBuilder sb = new StringBuilder();
        while (!sb.ToString().EndsWith("\r\n\r\n"))
        {
            int b = s.ReadByte();
            if (b < 0) throw new IOException("connection closed");
            sb.Append((char)b);
        }
        return sb.ToString();
    }

    // Text fields of a url-encoded or multipart form; file parts (WWWForm's binary data) are skipped.
    static Dictionary<string, string> Fields(string type, byte[] body)
    {
        Dictionary<string, string> f = new Dictionary<string, string>();
        string all = Encoding.Latin1.GetString(body);
        int at = type.IndexOf("boundary=");
        if (at < 0)
        {
            foreach (string pair in all.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) f[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return f;
        }
        foreach (string part in all.Split("--" + type.Substring(at + 9).Trim('"')))
        {
            int end = part.IndexOf("\r\n\r\n");
            Match name = Regex.Match(part.Substring(0, Math.Max(end, 0)), "name=\"?([^\";\r\n]*)");
            if (end < 0 || !name.Success || part.Substring(0, end).Contains("filename")) continue;
            string value = part.Substring(end + 4, Math.Max(part.Length - end - 6, 0));
            f[name.Groups[1].Value] = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(value));
        }
        return f;
    }

    string Answer(string page, Dictionary<string, string> f)
    {
        string user, pass, exp;
        f.TryGetValue("user", out user);
        f.TryGetValue("password", out pass);
        f.TryGetValue("exp", out exp);
        user = user ?? "";
        lock (users)
        {
            User u;
            users.TryGetValue(user, out u);
            switch (page)
            {
                case "register.php":
                    if (u != null) return "User " + user + " already exists";
                    users[user] = new User { password = pass };
                    string name;
                    f.TryGetValue("name", out name);
                    return "User " + user + " registered as " + name;
                case "login.php":
                    return u != null && u.password == pass ? "login-SUCCESS" : "Wrong user name or password";
                case "GetXp.php":
                    return (u == null ? 0 : u.xp).ToString();
                case "SetXp.php":
                    int xp;
                    if (u == null) return "No user " + user;
                    if (!int.TryParse(exp, out xp)) return "exp is not a number";
                    u.xp = xp;
                    return "XP of " + user + " set to " + xp;
            }
        }
        return null;
    }
}

static class Program
{
    // Port from the first argument (default 8080); runs until killed.
    static void Main(string[] args)
    {
        AccountServer server = new AccountServer();
        server.Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
        Console.WriteLine("account server on 127.0.0.1:" + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}

// Stand-in for the EDO web service that the program signs documents for (the real one can't be had here).
// Usage: edo-server <port> <data.json>; the data is read once and kept in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

class Token
{
    public string User;
    public int Balance;
    public List<string> Docs;
    public HashSet<int> Signed = new HashSet<int>();
    public X509Certificate2 Cert;
}

static class Program
{
    const string Api = "/api/v1/ap-edo/";
    static readonly Dictionary<Guid, Token> Tokens = new Dictionary<Guid, Token>();
    static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static string appUrl;

    static void Main(string[] args)
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true });
        using (var d = JsonDocument.Parse(File.ReadAllText(args[1])))
        {
            appUrl = d.RootElement.GetProperty("AppUrl").GetString();
            foreach (var p in d.RootElement.GetProperty("Tokens").EnumerateObject())
                Tokens[Guid.Parse(p.Name)] = new Token
                {
                    User = p.Value.GetProperty("User").GetString(),
                    Balance = p.Value.GetProperty("Balance").GetInt32(),
                    Docs = p.Value.GetProperty("Documents").EnumerateArray().Select(e => e.GetString()).ToList()
                };
        }
        var prefix = "http://127.0.0.1:" + int.Parse(args[0]) + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("listening on " + prefix);
        while (true)
        {
            var c = listener.GetContext();
            var auth = c.Request.Headers["Authorization"];
            var who = auth != null && auth.StartsWith("Bearer ") ? auth.Substring(7).Trim() : "-";
            var line = c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath + " " + who + " -> ";
            try
            {
                int code = Handle(c.Request, who, out object body);
                Send(c, code, body);
                Console.WriteLine(line + code);
            }
            catch (Exception e)
            {
                Console.WriteLine(line + "500 " + e.GetType().Name + ": " + e.Message.Split('\n')[0]);
                try { Send(c, 500, new { error = e.Message }); } catch { }
            }
        }
    }

    static void Send(HttpListenerContext c, int code, object body)
    {
        var bytes = new UTF8Encoding(false).GetBytes(JsonSerializer.Serialize(body, Opts));
        c.Response.StatusCode = code;
        c.Response.ContentType = "application/json; charset=utf-8";
        c.Response.ContentLength64 = bytes.Length;
        c.Response.OutputStream.Write(bytes, 0, bytes.Length);
        c.Response.Close();
    }

    static byte[] Hash(string text)
    {
        using (var sha = SHA256.Create()) return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
    }

    static int Handle(HttpListenerRequest r, string who, out object body)
    {
        var route = r.HttpMethod + " " + r.Url.AbsolutePath.TrimEnd('/');
        body = new { };
        if (route == "GET " + Api + "app-url") { body = new { url = appUrl }; return 200; }
        var known = new[] { "GET user", "POST certificates", "POST sign/prepare", "POST sign/finish" }
            .Select(k => k.Replace(" ", " " + Api)).Contains(route);
        if (!known) { body = new { error = "not found" }; return 404; }
        Token t;
        if (!Guid.TryParse(who, out Guid g) || !Tokens.TryGetValue(g, out t)) { body = new { error = "unauthorized" }; return 401; }
        if (route.EndsWith("/user")) { body = new { name = t.User }; return 200; }
        if (route.EndsWith("/prepare"))
        {
            if (t.Balance <= 0) { body = new { error = "balance is exhausted" }; return 409; }
            body = Enumerable.Range(1, t.Docs.Count).Where(i => !t.Signed.Contains(i)).Take(t.Balance)
                .Select(i => new { id = i.ToString(), hash = Convert.ToBase64String(Hash(t.Docs[i - 1])) }).ToList();
            return 200;
        }
        JsonDocument doc;
        try { doc = JsonDocument.Parse(new StreamReader(r.InputStream, Encoding.UTF8).ReadToEnd()); }
        catch (JsonException) { body = new { error = "bad json" }; return 400; }
        using (doc)
        {
            var root = doc.RootElement;
            if (route.EndsWith("/certificates"))
            {
                try { t.Cert = new X509Certificate2(Convert.FromBase64String(root.GetProperty("Certificates")[0].GetString())); }
                catch (Exception e) { body = new { error = "bad certificate: " + e.Message }; return 400; }
                return 200;
            }
            if (root.ValueKind != JsonValueKind.Array) { body = new { error = "array expected" }; return 400; }
            int verified = 0, signed = 0;
            foreach (var item in root.EnumerateArray())
            {
                string id = null;
                bool ok = false;
                try
                {
                    id = item.GetProperty("Id").GetString();
                    var sig = Convert.FromBase64String(item.GetProperty("Signature").GetString());
                    int i = int.Parse(id);
                    ok = t.Cert != null && i >= 1 && i <= t.Docs.Count && t.Cert.GetRSAPublicKey()
                        .VerifyHash(Hash(t.Docs[i - 1]), sig, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    if (ok)
                    {
                        verified++;
                        Console.WriteLine("verified " + who + " " + id + ": " + t.Docs[i - 1]);
                        if (t.Signed.Add(i)) { t.Balance--; signed++; }
                    }
                }
                catch (Exception) { ok = false; }
                if (!ok) Console.WriteLine("rejected " + who + " " + (id ?? "?"));
            }
            if (verified == 0) { body = new { error = "no signature verified" }; return 400; }
            body = new { Signed = signed };
            return 200;
        }
    }
}

// Stand-in for the GeoIP web service (not the service): a tiny HTTP server on 127.0.0.1 that answers
// every request with the service's reply, base64 of the country code XOR-ed with the key.
// Usage: GeoIPServer PORT COUNTRY KEY   (COUNTRY is two letters or UNKNOWN; the key is the one the
// game's GeoIP.Pass holds). Point the game at it with http_proxy=http://127.0.0.1:PORT.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class GeoIPServer
{
    public static string Reply(string country, string key)
    {
        byte[] data = Encoding.ASCII.GetBytes(country);
        byte[] k = Encoding.ASCII.GetBytes(key);
        for (int i = 0; i < Math.Min(data.Length, k.Length); i++) data[i] ^= k[i];
        return Convert.ToBase64String(data);
    }

    public static void Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: GeoIPServer PORT COUNTRY KEY");
            Environment.Exit(2);
        }
        // A plain socket, so proxy-style requests (an absolute URL for another host) are answered too.
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("GeoIP stand-in on 127.0.0.1:" + args[0] + " answering " + args[1]);
        while (true)
        {
            using (var client = listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string request = reader.ReadLine();
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                Console.WriteLine("GeoIP request " + request);
                string body = Reply(args[1], args[2]);
                byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: "
                    + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                stream.Write(response, 0, response.Length);
            }
        }
    }
}

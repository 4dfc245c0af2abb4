/*
 * Looks up a country code by querying every GeoIP endpoint at once from a coroutine on G.App and
 * keeping the first usable answer. BeginRequest cancels any running lookup and restarts
 * StartCheck; callers poll IsDone and then read Country. Each response is Base64 text XOR-ed with
 * the ASCII bytes of Pass, which ReadCountry reverses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class GeoIP
{
    public string User = "YOUR_GEOIP_USER";
    public string Pass = "YOUR_GEOIP_KEY";

    public float Timeout = 10f;

    static string[] _serviceUrls = new string[] {
        "http://geoip.example/",
        "http://geoip2.example/",
        "http://geoip3.example/",
    };

    private bool _isDone = false;
    private string _country;

    private List<WWW> _wwws = new List<WWW>();
    private Coroutine _check;

    public string Country { get { return _country; } }

    public bool IsDone { get { return _isDone; } }


    public void BeginRequest()
    {
        Cancel();
        if (_check != null) Pi.G.App.StopCoroutine(_check);
        _check = Pi.G.App.StartCoroutine(StartCheck());
    }


    // Internal

    IEnumerator StartCheck()
    {
        _isDone = false;
        _country = string.Empty;
        // Unscaled time keeps Timeout in real seconds even when Time.timeScale is changed or zero.
        float time = Time.unscaledTime;

        _wwws = new List<WWW>();

        for (int i = 0; i < _serviceUrls.Length; ++i)
        {
            _wwws.Add(new WWW(_serviceUrls[i] + "?user=" + User));
        }

        while (true)
        {
            if (_isDone) break;

            // Ends with IsDone true and Country empty once Timeout seconds pass (10 by default) or
            // every request has failed.
            if ((Time.unscaledTime - time) > Timeout || _wwws.Count == 0)
            {
                Cancel();
                break;
            }

            for (int i = 0; i < _wwws.Count; ++i)
            {
                if (_wwws[i].isDone)
                {
                    if (!string.IsNullOrEmpty(_wwws[i].error))
                    {
                        _wwws[i].Dispose();
                        _wwws.RemoveAt(i);
                        // Only one request is handled per frame, so the break stops the loop from
                        // skipping the entry that shifts into slot i.
                        break;
                    }

                    string text = _wwws[i].text;
                    string country = ReadCountry(text);

                    // Two characters or UNKNOWN is accepted, and Cancel stops the remaining
                    // requests; other decoded text discards only this request.
                    if (country.Length == 2 || country == "UNKNOWN")
                    {
                        _country = country;
                        Cancel();
                        break;       
                    }
                    else
                    {
                        _wwws[i].Dispose();
                        _wwws.RemoveAt(i);
                        break;   
                    }
                }
            }

            yield return null;
        }
    }

    void Cancel()
    {
        _isDone = true;

        foreach (var www in _wwws)
        {
            www.Dispose();
        }

        _wwws.Clear();
    }

    string ReadCountry(string text)
    {
        if (string.IsNullOrEmpty(text)) return string.Empty;

        byte[] data;
        try { data = Convert.FromBase64String(text); }
        catch (FormatException) { return string.Empty; }
        var ue = new ASCIIEncoding();
        byte[] key = ue.GetBytes(Pass);

        // Only the first min(key, data) bytes are XOR-ed: with a 4-byte key and 6 data bytes,
        // bytes 4 and 5 stay as received.
        for (int i = 0, count = Mathf.Min(key.Length, data.Length); i < count; ++i)
        {
            data[i] ^= key[i];
        }

        return ue.GetString(data);
    }
	
}

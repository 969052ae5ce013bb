// A small working replacement for the bug-report server, which can't be had here: see the README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

/// <summary>
/// One report as the server received it: the form's text fields and the attached screenshot, if any.
/// </summary>
public sealed class BugReport
{
	public Dictionary<string, string> Fields = new Dictionary<string, string>();
	public byte[] Screenshot;
	/// <summary>The file the report was stored in.</summary>
	public string File;
}

/// <summary>
/// Receives the bug report form (a POST, url-encoded or multipart/form-data) on 127.0.0.1 at a port
/// chosen when it starts, answers "OK", and stores each report: report-N.json in its folder (the text
/// fields), report-N.png beside it (the screenshot), and in Reports.
/// </summary>
public sealed class BugReportServer : IDisposable
{
	readonly HttpListener m_listener = new HttpListener();
	readonly List<BugReport> m_reports = new List<BugReport>();
	readonly string m_folder;

	public BugReportServer(string folder)
	{
		m_folder = folder;
		Directory.CreateDirectory(folder);
		for (int attempt = 0; ; attempt++)
		{
			int port = FreePort();
			m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try
			{
				m_listener.Start();
				Url = "http://127.0.0.1:" + port + "/submit.php";
				break;
			}
			catch (HttpListenerException)
			{
				// Another program took the port in between: try another one.
				m_listener.Prefixes.Clear();
				if (attempt == 10) throw;
			}
		}
		Task.Run(Serve);
	}

	/// <summary>The address to post reports to.</summary>
	public string Url { get; private set; }

	/// <summary>The reports received so far, oldest first.</summary>
	public List<BugReport> Reports { get { lock (m_reports) return new List<BugReport>(m_reports); } }

	public void Dispose()
	{
		m_listener.Close();
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	async Task Serve()
	{
		while (m_listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await m_listener.GetContextAsync();
			}
			catch (Exception)
			{
				return; // closed
			}
			Answer(context);
		}
	}

	void Answer(HttpListenerContext context)
	{
		HttpListenerResponse response = context.Response;
		string answer = "OK";
		if (context.Request.HttpMethod != "POST")
		{
			response.StatusCode = 405;
			answer = "Reports are sent with POST";
		}
		else
		{
			MemoryStream body = new MemoryStream();
			context.Request.InputStream.CopyTo(body);
			BugReport report = Parse(context.Request.ContentType ?? "", body.ToArray());
			if (report == null)
			{
				response.StatusCode = 400;
				answer = "Unknown form encoding";
			}
			else
			{
				Store(report);
			}
		}
		byte[] bytes = Encoding.UTF8.GetBytes(answer);
		response.ContentType = "text/plain; charset=utf-8";
		response.OutputStream.Write(bytes, 0, bytes.Length);
		response.Close();
	}

	void Store(BugReport report)
	{
		lock (m_reports)
		{
			string stem = Path.Combine(m_folder, "report-" + (m_reports.Count + 1));
			report.File = stem + ".json";
			System.IO.File.WriteAllText(report.File, JsonSerializer.Serialize(report.Fields, new JsonSerializerOptions { WriteIndented = true }));
			if (report.Screenshot != null)
				System.IO.File.WriteAllBytes(stem + ".png", report.Screenshot);
			m_reports.Add(report);
		}
	}

	/// <summary>The fields of a url-encoded or multipart form, or null for any other body.</summary>
	static BugReport Parse(string contentType, byte[] body)
	{
		BugReport report = new BugReport();
		if (contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
		{
			foreach (string pair in Encoding.ASCII.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string name = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? "" : pair.Substring(eq + 1);
				report.Fields[Unescape(name)] = Unescape(value);
			}
			return report;
		}
		int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
		if (!contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) || b < 0)
			return null;
		byte[] boundary = Encoding.ASCII.GetBytes("--" + contentType.Substring(b + 9).Split(';')[0].Trim('"', ' '));
		int at = IndexOf(body, boundary, 0);
		while (at >= 0)
		{
			int start = at + boundary.Length;
			// "--" after the boundary ends the form; otherwise a CRLF starts the part's headers.
			if (start + 2 > body.Length || (body[start] == '-' && body[start + 1] == '-'))
				break;
			int next = IndexOf(body, boundary, start);
			if (next < 0)
				return null;
			int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
			string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
			int dataStart = headerEnd + 4;
			byte[] data = new byte[Math.Max(0, next - 2 - dataStart)];
			Array.Copy(body, dataStart, data, 0, data.Length);
			string name = HeaderParameter(headers, "name");
			if (HeaderParameter(headers, "filename") != null)
				report.Screenshot = data;
			else if (name != null)
				report.Fields[name] = Encoding.UTF8.GetString(data);
			at = next;
		}
		return report;
	}

	static string Unescape(string s)
	{
		return Uri.UnescapeDataString(s.Replace('+', ' '));
	}

	static string HeaderParameter(string headers, string parameter)
	{
		// The parameters follow "form-data;" each after a space: ' name="..."', ' filename="..."'.
		string key = " " + parameter + "=\"";
		int i = headers.IndexOf(key, StringComparison.OrdinalIgnoreCase);
		if (i < 0)
			return null;
		int start = i + key.Length;
		return headers.Substring(start, headers.IndexOf('"', start) - start);
	}

	static int IndexOf(byte[] data, byte[] pattern, int from)
	{
		for (int i = from; i <= data.Length - pattern.Length; i++)
		{
			int j = 0;
			while (j < pattern.Length && data[i + j] == pattern[j])
				j++;
			if (j == pattern.Length)
				return i;
		}
		return -1;
	}
}

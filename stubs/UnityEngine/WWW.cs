// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>A form posted as application/x-www-form-urlencoded, or as multipart/form-data once binary data is added.</summary>
	public sealed class WWWForm
	{
		sealed class Field { public string name, fileName, mimeType; public byte[] data; public bool binary; }
		readonly List<Field> m_fields = new List<Field>();
		readonly string m_boundary = "----StandInFormBoundary" + Guid.NewGuid().ToString("N");

		public WWWForm() { }
		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { m_fields.Add(new Field { name = fieldName, data = e.GetBytes(value ?? "") }); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_fields.Add(new Field { name = fieldName, data = contents ?? new byte[0], fileName = fileName ?? fieldName + ".dat", mimeType = mimeType ?? "application/octet-stream", binary = true });
		}

		bool Multipart { get { return m_fields.Exists(f => f.binary); } }

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = Multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				List<byte> b = new List<byte>();
				if (!Multipart)
				{
					for (int i = 0; i < m_fields.Count; i++)
					{
						if (i > 0) b.Add((byte)'&');
						b.AddRange(Encoding.ASCII.GetBytes(WWW.EscapeURL(m_fields[i].name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_fields[i].data))));
					}
					return b.ToArray();
				}
				foreach (Field f in m_fields)
				{
					string head = "--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"";
					if (f.binary) head += "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType;
					else head += "\r\nContent-Type: text/plain; charset=\"utf-8\"";
					b.AddRange(Encoding.UTF8.GetBytes(head + "\r\n\r\n"));
					b.AddRange(f.data);
					b.AddRange(Encoding.ASCII.GetBytes("\r\n"));
				}
				b.AddRange(Encoding.ASCII.GetBytes("--" + m_boundary + "--\r\n"));
				return b.ToArray();
			}
		}
	}

	/// <summary>
	/// A real HTTP request (GET, or POST when there is post data), run in the background: isDone turns true
	/// when it has finished. A coroutine can yield it to wait for it.
	/// </summary>
	public sealed class WWW : YieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly object m_lock = new object();
		volatile bool m_done;
		string m_error;
		Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
		float m_uploadProgress;

		public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null, form != null ? form.headers : null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(() => Run(url, postData, headers));
		}

		async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				using (HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
				{
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					}
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (req.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
							{
								req.Content.Headers.Remove("Content-Type");
								req.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
							}
							else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
								req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					// The response body is never read or kept, so no downloaded text or bytes are
					// available; Unity's WWW keeps the downloaded data.
					using (HttpResponseMessage resp = await s_client.SendAsync(req).ConfigureAwait(false))
					{
						m_uploadProgress = 1f;
						Dictionary<string, string> rh = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						rh["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) rh[h.Key] = string.Join(", ", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) rh[h.Key] = string.Join(", ", h.Value);
						lock (m_lock)
						{
							m_responseHeaders = rh;
							m_error = resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase;
						}
					}
				}
			}
			catch (Exception e)
			{
				lock (m_lock) m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			m_done = true;
		}

		public string url { get; private set; }
		public bool isDone { get { return m_done; } }
		/// <summary>Null when the request succeeded (a 2xx answer); else the status or the failure.</summary>
		public string error { get { lock (m_lock) return m_done ? m_error : null; } }
		/// <summary>
		/// Upload progress stays 0 until the whole response has arrived and then jumps to 1,
		/// whereas Unity reports it while the body is being sent.
		/// </summary>
		public float uploadProgress { get { return m_done ? 1f : m_uploadProgress; } }
		/// <summary>
		/// Does nothing here: the background request runs on to its end, whereas Unity's Dispose
		/// aborts a request still in progress and frees it.
		/// </summary>
		public void Dispose() { }

		internal override bool Internal_KeepWaiting { get { return !m_done; } }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		/// <summary>Form-style escaping: spaces become '+', other reserved bytes %xx.</summary>
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(((int)b).ToString("x2"));
			}
			return sb.ToString();
		}
	}
}

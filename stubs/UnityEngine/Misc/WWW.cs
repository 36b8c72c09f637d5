// Stands in for UnityEngine.WWW (the old web request). It makes a real request to the URL given:
// file:// URLs (and absolute file paths) are read from disk, http:// and https:// URLs are fetched
// with HttpClient; any other URL fails as unsupported. The constructor waits for the answer (the
// engine stand-in runs on game time, so a request takes no frames); as a yield instruction it keeps
// a coroutine waiting until it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient();

		private readonly string m_Url;
		private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		private readonly Task m_Task;
		private byte[] m_Bytes = new byte[0];
		private string m_Error;

		public WWW(string url)
		{
			m_Url = url;
			m_Task = Task.Run(() => Fetch(m_Cancel.Token));
			m_Task.Wait(TimeSpan.FromSeconds(30));
		}

		public string url
		{
			get { return m_Url; }
		}

		public bool isDone
		{
			get { return m_Task.IsCompleted; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		// Null on success (or while running); otherwise a message, "404 Not Found" style for HTTP.
		public string error
		{
			get { return isDone ? m_Error : null; }
		}

		// The body; empty on failure or while running.
		public byte[] bytes
		{
			get { return isDone ? m_Bytes : new byte[0]; }
		}

		// The body as UTF-8 text (a byte-order mark is dropped); empty on failure or while running.
		public string text
		{
			get
			{
				byte[] data = bytes;
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		public void Dispose()
		{
			m_Cancel.Cancel();
		}

		private async Task Fetch(CancellationToken cancel)
		{
			try
			{
				Uri uri;
				if (m_Url == null || !Uri.TryCreate(m_Url, UriKind.Absolute, out uri))
				{
					m_Error = "<url> malformed";
					return;
				}
				if (uri.IsFile)
				{
					m_Bytes = await File.ReadAllBytesAsync(uri.LocalPath, cancel);
					return;
				}
				if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
				{
					m_Error = "Unsupported URL";
					return;
				}
				using (HttpResponseMessage response = await s_Client.GetAsync(uri, cancel))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync(cancel);
					if (!response.IsSuccessStatusCode)
					{
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
						return;
					}
					m_Bytes = body;
				}
			}
			catch (Exception e)
			{
				m_Bytes = new byte[0];
				m_Error = e is OperationCanceledException ? "Request aborted" : e.Message;
			}
		}
	}
}

// Stand-in of Unity's WWW (UnityEngine), which is not on these machines: a real HTTP GET in the background.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		internal static readonly List<WWW> pending = new List<WWW>();

		readonly Task task = Task.CompletedTask;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url)
		{
			Uri uri;
			// With the host offline, the request fails at once without any network traffic;
			// Unity's WWW does not check reachability and simply attempts the request.
			if (Application.internetReachability == NetworkReachability.NotReachable)
				failure = "Cannot resolve destination host";
			else if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
				failure = "Malformed URL: " + url;
			else
			{
				task = Fetch(uri);
				lock (pending)
					pending.Add(this);
			}
		}

		async Task Fetch(Uri uri)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(uri))
				{
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		public bool isDone
		{
			get { return task.IsCompleted; }
		}

		public string error
		{
			get { return isDone ? failure : null; }
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}

		public Texture2D texture
		{
			get
			{
				Texture2D image = new Texture2D(2, 2);
				image.LoadImage(data);
				return image;
			}
		}

		public void LoadImageIntoTexture(Texture2D image)
		{
			image.LoadImage(data);
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		public void Dispose()
		{
		}
	}
}

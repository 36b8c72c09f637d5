// Stand-in for the Unity engine: Application, Screen, SystemInfo, Resources and TextAsset, as a desktop player
// that runs on a 1080x1920 portrait screen, stores its data in the folder named by GAME_DATA_DIR and is offline
// unless GAME_ONLINE is "1". Nothing here opens a URL or talks to a device.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
				{
					dir = "gamedata";
				}
				dir = Path.GetFullPath(dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		/// <summary>
		/// Always LinuxPlayer, whatever machine runs it; Unity reports the platform that is
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string identifier { get { return "com.example.game"; } }
		public static int targetFrameRate { get; set; } = -1;

		public static NetworkReachability internetReachability
		{
			get
			{
				return Environment.GetEnvironmentVariable("GAME_ONLINE") == "1" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString()
		{
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}

	public static class Screen
	{
		const int c_Width = 1080;
		const int c_Height = 1920;

		public static int width { get { return c_Width; } }
		public static int height { get { return c_Height; } }
		/// <summary>
		/// A fixed 440 here; Unity reports the device's dpi, or 0 when it is unknown.
		/// </summary>
		public static float dpi { get { return 440f; } }

		public static Resolution currentResolution
		{
			get
			{
				Resolution r = new Resolution();
				r.width = c_Width;
				r.height = c_Height;
				r.refreshRate = 60;
				return r;
			}
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed string here; Unity reports the real operating system.
		/// </summary>
		public static string operatingSystem { get { return "Linux 6.0"; } }
	}

	public class TextAsset : Object
	{
		byte[] m_Bytes;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			m_Bytes = new UTF8Encoding(false).GetBytes(text ?? "");
		}

		internal TextAsset(byte[] bytes, string name)
		{
			m_Bytes = bytes;
			m_Name = name;
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

		public override string ToString()
		{
			return text;
		}
	}

	// Resources.Load reads text assets from the folder "Resources" beside the assembly; other asset kinds are absent.
	public static class Resources
	{
		/// <summary>
		/// Only these five extensions are tried, in this order, so a .json beats a .txt of the same
		/// name; Unity also loads .html, .htm, .yaml and .fnt files as text assets.
		/// </summary>
		static readonly string[] s_Extensions = { ".json", ".txt", ".csv", ".xml", ".bytes" };

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				return null;
			}
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in s_Extensions)
			{
				if (File.Exists(basePath + ext))
				{
					return new TextAsset(File.ReadAllBytes(basePath + ext), Path.GetFileName(path));
				}
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation(true);
		}
	}
}

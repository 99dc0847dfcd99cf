// Stand-in for the Unity engine: Canvas, textures, sprites, WWW and Handheld.
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture };
		}
	}

	// Loads at construction: file:// and loopback http(s) URLs; any other URL, or a failed load, gives no bytes.
	public class WWW : CustomYieldInstruction
	{
		byte[] bytes = new byte[0];
		public override bool keepWaiting { get { return false; } }

		public WWW(string url)
		{
			try
			{
				System.Uri u = new System.Uri(url);
				if (u.IsFile)
					bytes = File.ReadAllBytes(u.LocalPath);
				else if ((u.Scheme == "http" || u.Scheme == "https") && u.IsLoopback)
				{
					using HttpClient client = new HttpClient();
					bytes = client.GetAsync(u).GetAwaiter().GetResult().Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				}
			}
			catch (System.Exception) { } // Unity reports the failure in `error`, which nothing reads
		}

		// A PNG gives a texture of its IHDR size; anything else Unity's 8x8 error texture.
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				bool png = b.Length >= 24 && b[0] == 0x89 && Encoding.ASCII.GetString(b, 1, 3) == "PNG" && Encoding.ASCII.GetString(b, 12, 4) == "IHDR";
				if (!png) return new Texture2D(8, 8);
				return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
			}
		}

		// Releases the loaded bytes.
		public void Dispose() { bytes = new byte[0]; }
	}

	public static class Handheld
	{
		// Host side: the last movie the scripts asked to play.
		public static string LastMovie;

		static Handheld() { Engine.Resetting += () => LastMovie = null; }

		public static void PlayFullScreenMovie(string path) { LastMovie = path; }
	}
}

namespace UnityEngine.VR
{
	public static class VRSettings
	{
		public static float renderScale = 1f;

		static VRSettings() { Engine.Resetting += () => renderScale = 1f; }
	}
}

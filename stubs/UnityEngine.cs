// Stand-in for the Unity engine (UnityEngine), which these machines lack. It is not the engine: only the
// members that the game's scripts call, and Engine, the player loop that the host and the tests drive.
// Social and UnityEngine.SocialPlatforms at the end stand in for the Google Play sign-in and leaderboard service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				Engine.Behaviours.Add(behaviour);
			}
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Only sets the flag; Unity also sends OnEnable or OnDisable to the object's scripts, and
		/// this stub does not.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale = Vector3.one;
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.Invokes.Add(new Engine.Call { Target = this, Method = methodName, At = Engine.Now + time });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.Invokes.Add(new Engine.Call { Target = this, Method = methodName, At = Engine.Now + time, Every = repeatRate });
		}

		public void CancelInvoke()
		{
			Engine.Invokes.RemoveAll(c => c.Target == this);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.Invokes.RemoveAll(c => c.Target == this && c.Method == methodName);
		}
	}

	// The player loop: the clock, Start, Invoke and the running tweens.
	public static class Engine
	{
		public class Call
		{
			public MonoBehaviour Target;
			public string Method;
			public double At;
			public float Every;
		}

		public static double Now;
		internal static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static List<Call> Invokes = new List<Call>();
		static List<Func<bool>> running = new List<Func<bool>>();

		// A one-shot Invoke or a tween is still to come.
		public static bool Busy { get { return running.Count > 0 || Invokes.Any(c => c.Every <= 0); } }

		public static void Reset()
		{
			Now = 0;
			Behaviours.Clear();
			Invokes.Clear();
			running.Clear();
		}

		// Adds a tween; it runs each step until it returns false.
		public static void Run(Func<bool> tween)
		{
			running.Add(tween);
		}

		public static void Step(float seconds)
		{
			Now += seconds;
			foreach (MonoBehaviour behaviour in Behaviours.ToList())
			{
				if (!behaviour.started && behaviour.gameObject.activeSelf)
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			Call due;
			while ((due = Invokes.Where(c => c.At <= Now).OrderBy(c => c.At).FirstOrDefault()) != null)
			{
				if (due.Every > 0)
				{
					due.At += due.Every;
				}
				else
				{
					Invokes.Remove(due);
				}
				Send(due.Target, due.Method);
			}
			foreach (Func<bool> tween in running.ToList())
			{
				if (!tween())
				{
					running.Remove(tween);
				}
			}
		}

		// OnApplicationPause to every behaviour that declares it.
		public static void Pause(bool pauseStatus)
		{
			foreach (MonoBehaviour behaviour in Behaviours.ToList())
			{
				Send(behaviour, "OnApplicationPause", pauseStatus);
			}
		}

		static void Send(MonoBehaviour target, string method, params object[] args)
		{
			MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, args.Select(a => a.GetType()).ToArray(), null);
			info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public static Vector3 one = new Vector3(1, 1, 1);

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			// This stub does not clamp t, unlike Unity's Vector3.Lerp, which keeps t within 0 to
			// 1.
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	// Kept as Euler angles.
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler(Vector3 euler)
		{
			return new Quaternion { eulerAngles = euler };
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color white = new Color(1, 1, 1, 1);
		public static Color yellow = new Color(1, 0.92f, 0.016f, 1);
		public static Color green = new Color(0, 1, 0, 1);

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	// Blank placeholders for the art and the sounds: only a name.
	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public bool flipY;
		public Color color = Color.white;
	}

	// The speaker: it keeps the names of what it played.
	public class AudioSource : Component
	{
		public List<string> Played = new List<string>();

		public void PlayOneShot(AudioClip clip)
		{
			Played.Add(clip.name);
		}

		/// <summary>
		/// Only records a marker in Played; nothing is playing here to stop.
		/// </summary>
		public void Stop()
		{
			Played.Add("(stop)");
		}
	}

	public class Camera : Component
	{
		/// <summary>
		/// Set by hand in this stub; Unity finds the enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main;
		public float orthographicSize;
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;

		/// <summary>
		/// The fullscreen argument is ignored and the size changes at once; Unity applies the
		/// change when the current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		// max is left out.
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Mathf
	{
		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}

		public static float Pow(float f, float p)
		{
			return (float)Math.Pow(f, p);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	// Kept in PlayerPrefs.txt in the working folder, so that a restart finds what was saved.
	public static class PlayerPrefs
	{
		const string File = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = System.IO.File.Exists(File)
						? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
						: new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		public static bool HasKey(string key)
		{
			return Prefs.ContainsKey(key);
		}

		public static string GetString(string key)
		{
			return Prefs.TryGetValue(key, out string value) ? value : "";
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			// Writes the file on every change, where Unity writes on quit or on PlayerPrefs.Save.
			Save();
		}

		public static void DeleteKey(string key)
		{
			Prefs.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}

		static void Save()
		{
			System.IO.File.WriteAllLines(File, Prefs.Select(p => p.Key + "\t" + p.Value));
		}
	}

	// The sign-in and leaderboard service: it signs in and ranks the scores reported this week.
	public static class Social
	{
		public class Report
		{
			public string User;
			public string Board;
			public long Score;
			public DateTime When;
		}

		public static SocialPlatforms.LocalUser localUser = new SocialPlatforms.LocalUser();
		public static List<Report> Reports = new List<Report>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			// Records the score under the fixed user name player and always reports success,
			// whatever the board id; the real service can report failure.
			AddScore("player", score, board);
			callback(true);
		}

		// Another player's score, for tests.
		public static void AddScore(string user, long score, string board)
		{
			Reports.Add(new Report { User = user, Board = board, Score = score, When = DateTime.Now });
		}

		public static SocialPlatforms.Leaderboard CreateLeaderboard()
		{
			return new SocialPlatforms.Leaderboard();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	using System;
	using System.Linq;

	public enum TimeScope
	{
		Week
	}

	public class LocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			// Sign-in always succeeds at once here, unlike the real platform, where it can fail or
			// answer later.
			callback(true);
		}
	}

	public class Score
	{
		public int rank;
	}

	public class Leaderboard
	{
		public string id;
		public TimeScope timeScope;
		public Score localUserScore;

		// The rank among the best scores of each player this week: 1 is the best, 0 means none.
		public void LoadScores(Action<bool> callback)
		{
			var best = Social.Reports.Where(r => r.Board == id && r.When > DateTime.Now.AddDays(-7))
				.GroupBy(r => r.User).ToDictionary(g => g.Key, g => g.Max(r => r.Score));
			localUserScore = new Score { rank = best.ContainsKey("player") ? 1 + best.Values.Count(s => s > best["player"]) : 0 };
			callback(true);
		}
	}
}

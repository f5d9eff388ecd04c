// Stand-in for the Unity engine's value types, math, console and plain assets and renderers:
// Vector3, Vector4, Color, Quaternion, Mathf, Random, Screen, Debug, WaitForSeconds, Material,
// MeshRenderer, Animator, Animation, RuntimeAnimatorController, Texture2D. Nothing is drawn.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		/// <summary>
		/// t is not clamped in this stub, unlike Unity's Lerp, which clamps t to [0, 1].
		/// </summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static implicit operator Color(Vector4 v)
		{
			return new Color(v.x, v.y, v.z, v.w);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	/// <summary>Kept as Euler angles in degrees; eulerAngles gives them in [0, 360).</summary>
	public struct Quaternion
	{
		Vector3 euler;

		public static Quaternion Euler(float x, float y, float z)
		{
			return new Quaternion { euler = new Vector3(x, y, z) };
		}

		public static Quaternion Euler(Vector3 angles)
		{
			return Euler(angles.x, angles.y, angles.z);
		}

		public Vector3 eulerAngles
		{
			get { return new Vector3(Normalized(euler.x), Normalized(euler.y), Normalized(euler.z)); }
		}

		static float Normalized(float angle)
		{
			return (angle % 360 + 360) % 360;
		}
	}

	public static class Mathf
	{
		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>max is excluded; a min above max gives a value between the two.</summary>
		public static int Range(int min, int max)
		{
			return min + (int)(random.NextDouble() * (max - min));
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 720 by 1280 in this stub, unlike Unity, which reports the real screen size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Material : Object
	{
		public Material(string name)
		{
			this.name = name;
		}
	}

	public class MeshRenderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which sets the trigger parameter on the
		/// controller.
		/// </summary>
		public void SetTrigger(string name)
		{
		}
	}

	public class Animation : Behaviour
	{
		public void Play()
		{
		}
	}

	public class Texture2D : Object
	{
	}
}

// Stand-in for the Android wallpaper host that Unity talks to through its Java bridge: no Android
// runs here. A call prints one line to standard output, where the example's host reads it.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string path;

		internal AndroidJavaObject(string path)
		{
			this.path = path;
		}

		/// <summary>
		/// The static field of this class, named by its path.
		/// </summary>
		public T GetStatic<T>(string field) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject(path + "." + field);
		}

		/// <summary>
		/// Prints &lt;className&gt;.&lt;field&gt;.&lt;method&gt;(&lt;args&gt;).
		/// </summary>
		public void Call(string methodName, params object[] args)
		{
			System.Console.WriteLine(path + "." + methodName + "(" + string.Join(",", args) + ")");
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}

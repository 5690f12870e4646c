using System;

/// <summary>
/// The start: builds the scene, then reads the wallpaper host's commands a line at a time and
/// plays 3 seconds of frames after each, printing the state.
/// </summary>
public static class Program
{
	static string shown;

	static void Play(CameraCtrl ctrl)
	{
		Scene.Play(3f);
		System.Console.WriteLine(Scene.Status(ctrl));
		if(Console.consoleStr != shown)
		{
			shown = Console.consoleStr;
			System.Console.WriteLine("console: " + shown.TrimEnd());
		}
	}

	public static void Main()
	{
		CameraCtrl ctrl = Scene.Build();
		Play(ctrl);
		string line;
		while((line = System.Console.ReadLine()) != null)
		{
			if(line.Trim() == "")continue;
			try
			{
				Scene.Send(ctrl, line);
			}
			catch(Exception e)
			{
				System.Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			Play(ctrl);
		}
	}
}

/// <summary>
/// The wallpaper's on-screen debug text.
/// </summary>
public class Console {

	public static string consoleStr;
}

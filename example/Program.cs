/// <summary>
/// Loads the settings file named by the first argument and saves the settings to the file named by
/// the second. A missing input leaves the defaults in place.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Settings settings = new Settings();
        if (!settings.LoadXml(args[0]))
        {
            System.Console.WriteLine("No settings file at " + args[0] + "; the defaults are kept.");
        }
        settings.SaveAsXml(args[1]);
        System.Console.WriteLine("Settings saved to " + args[1]);
    }
}

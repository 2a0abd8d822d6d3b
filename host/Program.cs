// The start: loads the scene, then runs the typed commands of README.md until the input ends.
public static class Program
{
    static void Main()
    {
        Scene.Load();
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            Scene.Command(line);
        }
    }
}

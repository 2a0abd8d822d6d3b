// The start's part of the engine; the scene comes with the start.
public static class Scene
{
    public static void Load()
    {
    }

    public static void Command(string line)
    {
    }
}

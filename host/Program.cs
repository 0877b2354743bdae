// The start: a console host doing Unity's part for this game.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}

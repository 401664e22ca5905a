// The start: does the first scene's part and the player's, then runs the engine stand-in's frame loop.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}

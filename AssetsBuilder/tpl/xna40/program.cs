/*
 * An empty entry point: Main takes its arguments and returns at once.
 */
namespace xna40
{
    static class Program
    {
        static void Main(string[] args)
        {
        }
    }
}

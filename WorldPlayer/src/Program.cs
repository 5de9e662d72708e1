namespace WorldPlayer {
    static class Program {
        /// <summary>
        /// The main entrypoint for the application.
        /// </summary>
        static void Main(string[] args) {
            using (WorldPlayer game = new WorldPlayer()) {
                // Only the first argument is used; further ones are ignored.
                if (args.Length >= 1)
                    game.WorldPath = args[0];
                game.Run();
            }
        }
    }
}

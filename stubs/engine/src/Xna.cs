// Stand-in for XNA's runtime (Microsoft.Xna.Framework), a whole engine that is not part of the suite:
// only the members WorldPlayer calls. The game loop runs without a window and the keyboard is the
// terminal's input.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework
{
    public struct Color
    {
        private readonly string m_Name;

        private Color(string p_Name) { m_Name = p_Name; }

        public static Color Black { get { return new Color("Black"); } }
        public static Color Transparent { get { return new Color("Transparent"); } }
        public static Color Beige { get { return new Color("Beige"); } }

        public override string ToString() { return m_Name ?? "Black"; }
    }

    public class GameTime
    {
        public TimeSpan TotalGameTime;
    }

    /// <summary>
    /// Runs Initialize, then Update and Draw sixty times a second, from one first frame until
    /// Escape is pressed or the terminal's input ends.
    /// </summary>
    public class Game : IDisposable
    {
        const int c_FrameMs = 1000 / 60;

        public void Run()
        {
            Input.Keyboard.Start();
            Initialize();
            LoadContent();
            GameTime l_Time = new GameTime();
            do
            {
                Update(l_Time);
                Draw(l_Time);
                Thread.Sleep(c_FrameMs);
                l_Time.TotalGameTime += TimeSpan.FromMilliseconds(c_FrameMs);
            }
            while (!Input.Keyboard.Quit());
            UnloadContent();
        }

        protected virtual void Initialize() { }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        public void Dispose() { }
    }
}

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys { None, Left, Right, Up, Down, Escape }

    public struct KeyboardState
    {
        private readonly Keys m_Key;

        internal KeyboardState(Keys p_Key) { m_Key = p_Key; }

        public bool IsKeyDown(Keys p_Key) { return m_Key == p_Key; }
    }

    /// <summary>
    /// A terminal gives key presses, not held keys: each press is down for the one GetState call
    /// that takes it from the queue.
    /// </summary>
    public static class Keyboard
    {
        const int c_UnreadFramesAtEnd = 120;
        static readonly Queue<Keys> s_Keys = new Queue<Keys>();
        static bool s_InputEnded;
        static int s_UnreadFrames;

        public static KeyboardState GetState()
        {
            lock (s_Keys)
            {
                s_UnreadFrames = 0;
                return new KeyboardState(s_Keys.Count > 0 ? s_Keys.Dequeue() : Keys.None);
            }
        }

        internal static void Start()
        {
            Thread l_Reader = new Thread(Console.IsInputRedirected ? (ThreadStart)ReadStream : ReadTerminal);
            l_Reader.IsBackground = true;
            l_Reader.Start();
        }

        /// <summary>
        /// Escape quits; so does the end of input, once the game has taken the keys typed before it
        /// or has stopped reading them.
        /// </summary>
        internal static bool Quit()
        {
            lock (s_Keys)
            {
                if (s_Keys.Count > 0 && s_Keys.Peek() == Keys.Escape)
                    return true;
                return s_InputEnded && (s_Keys.Count == 0 || ++s_UnreadFrames > c_UnreadFramesAtEnd);
            }
        }

        static void Push(Keys p_Key)
        {
            lock (s_Keys)
            {
                if (p_Key != Keys.None)
                    s_Keys.Enqueue(p_Key);
            }
        }

        static void End()
        {
            lock (s_Keys) { s_InputEnded = true; }
        }

        static void ReadTerminal()
        {
            Dictionary<ConsoleKey, Keys> l_Map = new Dictionary<ConsoleKey, Keys> {
                { ConsoleKey.LeftArrow, Keys.Left }, { ConsoleKey.RightArrow, Keys.Right },
                { ConsoleKey.UpArrow, Keys.Up }, { ConsoleKey.DownArrow, Keys.Down }, { ConsoleKey.Escape, Keys.Escape } };
            while (true)
            {
                Keys l_Key;
                if (l_Map.TryGetValue(Console.ReadKey(true).Key, out l_Key))
                    Push(l_Key);
            }
        }

        /// <summary>
        /// Piped input: the terminal's sequences ESC [ A..D for the arrows, a lone ESC for Escape.
        /// </summary>
        static void ReadStream()
        {
            int l_Char;
            while ((l_Char = Console.In.Read()) != -1)
            {
                if (l_Char != 27)
                    continue;
                if (Console.In.Peek() != '[')
                {
                    Push(Keys.Escape);
                    continue;
                }
                Console.In.Read();
                switch (Console.In.Read())
                {
                    case 'A': Push(Keys.Up); break;
                    case 'B': Push(Keys.Down); break;
                    case 'C': Push(Keys.Right); break;
                    case 'D': Push(Keys.Left); break;
                }
            }
            End();
        }
    }
}

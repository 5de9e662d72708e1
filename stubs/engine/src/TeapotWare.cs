// Stand-in for the suite's engine (TeapotWare.Xna), a whole engine that is not part of the suite:
// only the members WorldPlayer calls. It reads a .uix layout as UIEdit writes it and the world file
// HMEdit writes, and prints what it is asked to show instead of rendering it.
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework;
using TeapotWare.Xna.Descriptors.TW3D;
using TeapotWare.Xna.Descriptors.UI;
using TeapotWare.Xna.ui;

namespace TeapotWare.Xna
{
    public class TWGame : Game
    {
    }

    public class TWLogs
    {
        public void TraceError(string p_Message)
        {
            Console.Error.WriteLine("Error: " + p_Message);
        }
    }

    public class TWResMgr
    {
        /// <summary>Textures are loaded by a renderer; the stand-in has none.</summary>
        public void LoadAssets(TWLayoutDescr p_Layout)
        {
        }
    }

    public class TWUIMgr
    {
        private readonly Dictionary<string, TWUIPage> m_Pages = new Dictionary<string, TWUIPage>();
        private TWUIPage m_ActivePage;

        public void RegisterPage(TWUIPage p_Page)
        {
            m_Pages[p_Page.Name] = p_Page;
        }

        public void SetActivePage(string p_Name)
        {
            m_ActivePage = m_Pages[p_Name];
        }

        public void GlobalFadeTo(Color p_Color, int p_Frames)
        {
            Console.WriteLine("Fade to " + p_Color + " in " + p_Frames + " frames");
        }
    }

    public static class TWObject
    {
        public static readonly TWLogs Logs = new TWLogs();
        public static readonly TWResMgr ResMgr = new TWResMgr();
        public static readonly TWUIMgr UIMgr = new TWUIMgr();

        public static void Init(int p_Width, int p_Height)
        {
            Console.WriteLine("Screen " + p_Width + "x" + p_Height);
        }
    }

    public class TWWorld
    {
        public Color m_BGColor = Color.Black;
        private TWWorldDescr m_Descr;
        private bool m_Shown;

        public void FromDescr(TWWorldDescr p_Descr)
        {
            m_Descr = p_Descr;
        }

        public void Init()
        {
        }

        public void Update(GameTime p_Time)
        {
        }

        public void PreDraw(GameTime p_Time)
        {
        }

        /// <summary>Prints the world once, as its first frame shows it.</summary>
        public void Draw(GameTime p_Time)
        {
            if (m_Shown)
                return;
            m_Shown = true;
            Console.WriteLine("World " + (m_Descr == null ? "empty" : "map " + m_Descr.Map + ", water level " + m_Descr.WaterLevel
                + ", camera " + m_Descr.Controller) + ", background " + m_BGColor);
        }
    }
}

namespace TeapotWare.Xna.ui
{
    public class TWUIPage
    {
        public readonly string Name;
        private TWFrameDescr m_Frame;

        public TWUIPage(string p_Name)
        {
            Name = p_Name;
        }

        public void FromDescr(TWFrameDescr p_Frame)
        {
            m_Frame = p_Frame;
        }

        public void Init()
        {
        }

        public void Show()
        {
            Print("Page " + Name + " shows state " + m_Frame.Name);
        }

        public void MorphTo(TWFrameDescr p_Frame, int p_Frames)
        {
            m_Frame = p_Frame;
            Print("Page " + Name + " morphs to state " + m_Frame.Name + " in " + p_Frames + " frames");
        }

        private void Print(string p_Title)
        {
            Console.WriteLine(p_Title);
            foreach (XmlElement l_Item in m_Frame.Items)
                Console.WriteLine("  item " + l_Item.GetAttribute("name") + " at " + l_Item.GetAttribute("position"));
        }
    }
}

namespace TeapotWare.Xna.Descriptors.UI
{
    /// <summary>One state of a layout: a layout element and its item children.</summary>
    public class TWFrameDescr
    {
        public string Name;
        public List<XmlElement> Items = new List<XmlElement>();
    }

    public class TWLayoutStateDescr
    {
        public TWFrameDescr MainFrame = new TWFrameDescr();
        public TWLayoutStateDescr NextState;
        public TWLayoutStateDescr PrevState;
    }

    /// <summary>A .uix file: each layout element in it is one state, in document order.</summary>
    public class TWLayoutDescr
    {
        public TWLayoutStateDescr FirstState;
        public TWLayoutStateDescr LastState;

        public bool LoadFromFile(string p_Path)
        {
            XmlDocument l_Doc = new XmlDocument();
            try
            {
                l_Doc.Load(p_Path);
            }
            catch (Exception)
            {
                return false;
            }
            foreach (XmlElement l_Layout in l_Doc.GetElementsByTagName("layout"))
            {
                TWLayoutStateDescr l_State = new TWLayoutStateDescr { PrevState = LastState };
                l_State.MainFrame.Name = l_Layout.GetAttribute("name");
                foreach (XmlNode l_Item in l_Layout.ChildNodes)
                {
                    if (l_Item.Name == "item")
                        l_State.MainFrame.Items.Add((XmlElement)l_Item);
                }
                if (LastState == null)
                    FirstState = l_State;
                else
                    LastState.NextState = l_State;
                LastState = l_State;
            }
            return FirstState != null;
        }
    }
}

namespace TeapotWare.Xna.Descriptors.TW3D
{
    /// <summary>
    /// The world file HMEdit writes: &lt;world map="..." water_level="..." controller="..."/&gt;.
    /// </summary>
    public class TWWorldDescr
    {
        public string Map;
        public int WaterLevel;
        public string Controller;

        public bool LoadFromFile(string p_Path)
        {
            try
            {
                XmlDocument l_Doc = new XmlDocument();
                l_Doc.Load(p_Path);
                XmlElement l_World = l_Doc.DocumentElement;
                Map = l_World.GetAttribute("map");
                Controller = l_World.GetAttribute("controller");
                return l_World.Name == "world" && Map != "" && int.TryParse(l_World.GetAttribute("water_level"), out WaterLevel);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

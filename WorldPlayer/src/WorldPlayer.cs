using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using System.Linq;
using TeapotWare.Xna.Descriptors.TW3D;
using TeapotWare.Xna.Descriptors.UI;
using TeapotWare.Xna.ui;

namespace WorldPlayer {
    /// <summary>
    /// WorldPlayer is the default value, so any run that does not load a .uix file takes the 3D
    /// path in Update and Draw.
    /// </summary>
    enum PlayerType { WorldPlayer, UIPlayer }

    public class WorldPlayer : TeapotWare.Xna.TWGame {
        private PlayerType m_PlayerType;
        private TWLayoutStateDescr m_CurState;
        /// <summary>
        /// Frames left before arrow keys are read again; zero means input is accepted.
        /// </summary>
        private int m_ActionDelay;

        private readonly TeapotWare.Xna.TWWorld m_World = new TeapotWare.Xna.TWWorld();
        private readonly TWUIPage m_Page = new TWUIPage("main");
        private readonly TWLayoutDescr m_LayoutDescr = new TWLayoutDescr();
        private int m_TransitionSpeed = 90;
        private readonly TWWorldDescr m_WorldDescr = new TWWorldDescr();
        internal string WorldPath = "";

        public WorldPlayer() {       
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();
            TeapotWare.Xna.TWObject.Init(640, 480);
            // With no path given the viewer still runs, showing an empty world since the player
            // type stays WorldPlayer.
            if (WorldPath == "")
                return;
            var fi = new FileInfo(WorldPath);

            if (!fi.Exists) {
                TeapotWare.Xna.TWObject.Logs.TraceError("File does not exists: " + WorldPath);
                return;
            }

            // Only the .uix extension, in any letter case, selects the UI player; every other
            // extension is treated as a world file.
            if (fi.Extension.ToLower() == ".uix") {
                // Determine Layout type
                if (!m_LayoutDescr.LoadFromFile(WorldPath)) {
                    TeapotWare.Xna.TWObject.Logs.TraceError("Cannot load UI from " + WorldPath);
                    return;
                }
                // load all textures in advance
                TeapotWare.Xna.TWObject.ResMgr.LoadAssets(m_LayoutDescr);
                m_PlayerType = PlayerType.UIPlayer;
                TeapotWare.Xna.TWObject.UIMgr.RegisterPage(m_Page);
                // Showing starts at the first state so Left is ignored until Right has been
                // pressed once.
                m_CurState = m_LayoutDescr.FirstState;
                m_Page.FromDescr(m_CurState.MainFrame);
                m_Page.Init();
                TeapotWare.Xna.TWObject.UIMgr.SetActivePage(m_Page.Name);
                m_Page.Show();
            // transition to new state
                TeapotWare.Xna.TWObject.UIMgr.GlobalFadeTo(Color.Black, 0);
                TeapotWare.Xna.TWObject.UIMgr.GlobalFadeTo(Color.Transparent, 30);
            } else {
                // this is a 3D object file 
                // load world from WorldPath
                if (!m_WorldDescr.LoadFromFile(WorldPath))
                    TeapotWare.Xna.TWObject.Logs.TraceError("Could not load world from " + WorldPath);
                else
                    m_World.FromDescr(m_WorldDescr);
                // Init runs even when loading failed, so a bad world file still yields an empty
                // beige scene rather than an exit.
                m_World.Init();
                // modify bg color of it
                m_World.m_BGColor = Color.Beige;
            }
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent() {
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent() {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime) {
            // this is an object/world viewer

            if (m_PlayerType==PlayerType.WorldPlayer) {
                m_World.Update(gameTime);
            } else {
                // Let user switch between states in m_LayoutDescr
                if (m_ActionDelay == 0) {
                    KeyboardState ks = Keyboard.GetState();

                    // Comparing against LastState and FirstState keeps NextState and PrevState
                    // from being followed past either end.
                    if (ks.IsKeyDown(Keys.Right) && m_CurState != m_LayoutDescr.LastState) {
                        m_CurState = m_CurState.NextState;
                        m_Page.MorphTo(m_CurState.MainFrame, m_TransitionSpeed);
                        // Blocking input for as many updates as the morph lasts means a held key
                        // steps one state per transition, not one per frame.
                        m_ActionDelay = m_TransitionSpeed;
                    } else if (ks.IsKeyDown(Keys.Left) && m_CurState != m_LayoutDescr.FirstState) {
                        m_CurState = m_CurState.PrevState;
                        m_Page.MorphTo(m_CurState.MainFrame, m_TransitionSpeed);
                        m_ActionDelay = m_TransitionSpeed;
                    }
                } else
                    m_ActionDelay--;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime) {
            // The UI player relies on base.Draw to render pages; the world path draws directly and
            // skips it.
            if (m_PlayerType == PlayerType.WorldPlayer) {
                m_World.PreDraw(gameTime);
                m_World.Draw(gameTime);
            } else
                base.Draw(gameTime);            
        }
    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Runs the current MIRIZOGameState and moves between states through a MIRIZOTransition:
    /// the transition covers the screen (FadeOut), the new state takes over and is Reset while
    /// the transition waits, then the transition uncovers it (FadeIn) and the engine leaves the
    /// transition once it is Done. Also holds what every menu shares: its random generator and
    /// its two textures.
    /// </summary>
    public class MIRIZOGameStateEngine
    {
        #region Fields
        private static MIRIZOGameStateEngine instance;

        private static MIRIZOGameState currentState;
        private static MIRIZOGameState nextState;
        private static MIRIZOTransition currentTransition;
        private static bool inTransition = false;

        private static Texture2D menuItemsTexture;
        private static Texture2D menuTitlesTexture;

        /// <summary>
        /// Randomness for menus and effects that replays do not depend on. GameState_Playing
        /// reseeds it with 0 at every full level reset.
        /// </summary>
        public static GALVEVIARandom MenuRandom = new GALVEVIARandom();

        /// <summary>
        /// How far a thumbstick must lean (out of 1) before a menu takes it as a direction.
        /// </summary>
        public const float MENU_THUMBSTICK_THRESHHOLD = 0.5f;
        #endregion

        #region Getters
        public static MIRIZOGameState CurrentState { get { return currentState; } }

        /// <summary>
        /// True from ChangeGameState until the transition has finished uncovering the new state.
        /// Menus ignore input while it is true.
        /// </summary>
        public static bool InTransition { get { return inTransition; } }

        public static Texture2D MenuItemsTexture { get { return menuItemsTexture; } }
        public static Texture2D MenuTitlesTexture { get { return menuTitlesTexture; } }
        #endregion

        #region Init
        private MIRIZOGameStateEngine()
        {
            menuItemsTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/menuItems");
            menuTitlesTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/menuTitles");

            MIRIZOGameState.GameStateBackground.Initialize();

            // Game1.Camera belongs to GameState_Playing and is made in its loadContent; the main
            // menu positions its looping TV sound at the camera every frame, so the playing state
            // is built first.
            GameState_Playing.GetInstance();

            // The game opens on the main menu with the intro cinematic over it. The intro brings
            // in its own music and starts the menu track itself when it closes.
            currentState = GameState_MainMenu.GetInstance();
            currentState.Reset();
            currentState.SetMiniState(MiniGameState_Intro.GetInstance());
            MIRIZOAudioEngine.PlayMusic(null);
        }

        public static void GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZOGameStateEngine();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Moves to newState through the given transition (a fade at speed 24 when none is
        /// given). Changing to the state that is already current runs its Reset again, which is
        /// how GameState_Playing starts and restarts levels.
        /// </summary>
        public static void ChangeGameState(MIRIZOGameState newState, MIRIZOTransition transition = null)
        {
            // Levels ask every frame once their end is reached; the first change already under
            // way is kept.
            if (inTransition && nextState != null)
            {
                return;
            }

            if (transition == null)
            {
                transition = Transition_Fade.GetInstance(null, 24);
            }

            nextState = newState;
            currentTransition = transition;
            inTransition = true;
            currentTransition.FadeOut();
        }

        public static void Update(GameTime gameTime)
        {
            MIRIZOInputEngine.Update();

            if (inTransition)
            {
                currentTransition.Update(gameTime);

                switch (currentTransition.State)
                {
                    case TransitionState.Waiting:
                        if (nextState != null)
                        {
                            // The screen is covered: the new state takes over and starts afresh.
                            currentState = nextState;
                            nextState = null;
                            currentState.Reset();
                        }
                        else
                        {
                            // The transition has had one waiting update after the swap (in
                            // which it can restart its own timers after a slow Reset); now it
                            // uncovers the new state.
                            currentTransition.FadeIn();
                        }
                        break;
                    case TransitionState.Done:
                        inTransition = false;
                        currentTransition = null;
                        break;
                }
            }

            // While the screen fades out to a new state, the old one stands still, so a script that
            // ends it (a level's end, the end cap of an endless environment) runs once.
            if (!inTransition || nextState == null)
            {
                currentState.Update(gameTime);
            }
        }

        public static void Draw(SpriteBatch spriteBatch)
        {
            currentState.Draw(spriteBatch);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            // The virtual cursor that the mouse moves (Game1.processInput) is shown with the
            // reticle chosen in the options, unless a gamepad is in use.
            if (!MIRIZOInputEngine.IsUsingGamepad)
            {
                MIRIZOInputEngine.DrawFakeReticle(spriteBatch, Game1.CursorPosition_ScreenSpace);
            }

            if (inTransition)
            {
                currentTransition.Draw(spriteBatch);
            }

            spriteBatch.End();
        }
        #endregion
    }
}

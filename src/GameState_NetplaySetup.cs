using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// This state is the landing page for the Host/Connect netplay option. Here you can invite a friend to join your game or Accept Invite
    /// details to join.
    /// </summary>
    public class GameState_NetplaySetup : MIRIZOGameState
    {
        #region SINGLETON IMPLEMENTATION

        private static GameState_NetplaySetup instance;

        /// <summary>
        /// This class is a Singleton. This GetInstance method will either throw a new instance of this class or return the current one.
        /// Use this method to access any of the non-static methods or properties this class provides.
        /// </summary>
        public static GameState_NetplaySetup GetInstance()
        {
            if (instance == null) instance = new GameState_NetplaySetup(); // Assign the "instance" property if necessary.
            return instance; // Except on the first call, this should always return the instance.
        }

        /// <summary>
        /// Any instance-specific fields (that don't need to be persisted on reset()) should be declared here, as well as the Constructor.
        /// </summary>
        private GameState_NetplaySetup()
        {
            // This set of data doesn't have an external initializer. Since User Settings are generally declared in the constructor,
            // this is the sort of thing that goes here.
        }

        #endregion
        #region OVERRIDE LOAD METHOD

        private List<MIRIZOMenuItem> menuItemList = new List<MIRIZOMenuItem>();
        private int itemSelected = 0;

        /// <summary>
        /// Override for the loadContent() method. This creates the game options menu item list.
        /// </summary>
        protected override void loadContent()
        {
            // Create your menu items here.
            menuItemList.Clear();
            // Y positions are in 320x200 logical units and are multiplied by 4 for screen space.
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("Netplay_Lobby_Create_Label"), new Vector2(160, 66 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 4) * 4, true, null, null, null));
            menuItemList.Add(new MIRIZOMenuItem(MIRIZOResource.GetString("General_Back_Label"), new Vector2(160, 66 + MIRIZOMenuItem.SPACE_BETWEEN_ITEMS * 5) * 4, true, null, null, null));
            base.loadContent();
        }

        #endregion
        #region ITEM MANIPULATION

        /// <summary>
        /// Returns the indexed id of the last valid menu location.
        /// </summary>
        private int MaxMenuItems
        {
            get
            {
                // An empty list gives 0, so later code that indexes item 0 still needs at least
                // one item.
                if (menuItemList == null || menuItemList.Count <= 0) return 0;
                return menuItemList.Count - 1;
            }
        }

        /// <summary>
        /// Setting this member variable keeps it inside the bounds of the menu item index and updates the selection markers.
        /// </summary>
        public int ItemSelected
        {
            get { return itemSelected; }
            set
            {
                // The move sound plays before clamping, so pushing past either end still plays it.
                if (itemSelected != value) MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Move");
                itemSelected = value;
                if (itemSelected < 0) itemSelected = 0;
                if (itemSelected > MaxMenuItems) itemSelected = MaxMenuItems;
            }
        }

        #endregion
        #region LOBBY BEHAVIOR

        public enum NetworkLobbyState
        {
            /// <summary>
            /// CreatingLobby waits for Steam. If Steam reports no lobby, the state goes back to
            /// JustStarted.
            /// </summary>
            JustStarted, CreatingLobby, NeedToInvite,
        }

        /// <summary>
        /// This property allows you to know the network lobby state without changing it.
        /// </summary>
        public NetworkLobbyState NetLobbyState
        {
            get { return netLobbyState; }
        }
        private NetworkLobbyState netLobbyState = NetworkLobbyState.JustStarted;
        private static int animatedDots = 1;
        private static int animatedDotsTimer = 0;

        #endregion
        #region RESET HELPER METHOD

        /// <summary>
        /// Whenever you start up this game state, reset() will be called. This method gets all your data ready for a "fresh" playthrough.
        /// </summary>
        public override void Reset()
        {
            // Outside local co-op, a fresh Wryn and Rival pair is set up for the netplay session.
            if (!Game1.IsCoop)
            {
                GameState_Playing.PlayerOne = new Player_Wryn();
                GameState_Playing.PlayerTwo = new Player_Rival();
            }
            // Any existing lobby is left every time this screen opens, so each visit starts
            // without a lobby.
            MIRIZOSteamHelper.MIRIZONetworking_LeaveSteamLobby();
            netLobbyState = NetworkLobbyState.JustStarted;
            // This needs loadContent to have run first, because it indexes menuItemList[0].
            menuItemList[0].ReplaceMenuText(MIRIZOResource.GetString("Netplay_Lobby_Create_Label"));
            ItemSelected = 0;
            // Cheats are disabled both on entry and every frame, so both clients play the same
            // rules.
            MIRIZOCheatEngine.DisableCheats();
            base.Reset();
        }

        #endregion

        #region UPDATE METHODS

        /// <summary>
        /// Use this method to update any logic that should only be called when this state is in game.
        /// </summary>
        protected override void backgroundUpdate(GameTime gameTime)
        {
            MIRIZOGameState.GameStateBackground.Update(gameTime);
            base.backgroundUpdate(gameTime);
        }

        /// <summary>
        /// Use this method to update menu item visuals.
        /// </summary>
        protected override void mainUpdate(GameTime gameTime)
        {
            // Updates
            MIRIZOCheatEngine.DisableCheats();
            switch (NetLobbyState)
            {
                case NetworkLobbyState.CreatingLobby:
                    animatedDotsTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (animatedDotsTimer >= 400)
                    {
                        animatedDots++;
                        if (animatedDots > 3) animatedDots = 0;
                        animatedDotsTimer = 0;
                    }
                    if (MIRIZOSteamHelper.ActiveSteamLobbyState == MIRIZOSteamHelper.SteamLobbyState.Found)
                    {
                        netLobbyState = NetworkLobbyState.NeedToInvite;
                        break;
                    }
                    else if (MIRIZOSteamHelper.ActiveSteamLobbyState == MIRIZOSteamHelper.SteamLobbyState.None)
                    {
                        netLobbyState = NetworkLobbyState.JustStarted;
                        break;
                    }
                    break;
                case NetworkLobbyState.NeedToInvite:
                    // A second member in the Steam lobby is the signal to move on. This is checked
                    // every frame, so no separate join callback is needed.
                    if (MIRIZOSteamHelper.MIRIZONetworking_GetSteamLobbyMemberCount() > 1)
                    {
                        // This means there are at least 2 players in the Steam lobby, and we can move to the Netplay Lobby.
                        MIRIZOGameStateEngine.ChangeGameState(GameState_NetplayLobby.GetInstance());
                    }
                    break;
            }
            if (NetLobbyState == NetworkLobbyState.JustStarted) menuItemList[0].ReplaceMenuText(MIRIZOResource.GetString("Netplay_Lobby_Create_Label"));
            else menuItemList[0].ReplaceMenuText(MIRIZOResource.GetString("Netplay_Lobby_Invite_Label"));
            for (int i = 0; i < menuItemList.Count; i++) menuItemList[i].Update();
            // The cursor only selects items when it is inside the menu column. The bounds are
            // taken from the first item's left and right edges and the top of the first to the
            // bottom of the last.
            if (Game1.CursorPosition_ScreenSpace.Y <= menuItemList[0].MenuBounds.Top ||
                Game1.CursorPosition_ScreenSpace.Y >= menuItemList[MaxMenuItems].MenuBounds.Bottom ||
                Game1.CursorPosition_ScreenSpace.X <= menuItemList[0].MenuBounds.Left ||
                Game1.CursorPosition_ScreenSpace.X >= menuItemList[0].MenuBounds.Right)
            { }
            else
            {
                for (int i = 0; i < menuItemList.Count; i++)
                { 
                    if (menuItemList[i].MenuBounds.Contains((int)Game1.CursorPosition_ScreenSpace.X, (int)Game1.CursorPosition_ScreenSpace.Y)) ItemSelected = i; }
                // The click is handled only on the frame the button goes down, and never during a
                // transition.
                if (Game1.MouseState.LeftButton == ButtonState.Pressed && Game1.PreviousMouseState.LeftButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition) pressedOK(); // We don't want to accidentally pass the mouse click InfoMenu override.
            }
            menuItemList[ItemSelected].IsHighlighted = true;
            if (Game1.MouseState.RightButton == ButtonState.Pressed && Game1.PreviousMouseState.RightButton != ButtonState.Pressed && !MIRIZOGameStateEngine.InTransition) pressedCancel(); // We don't want to accidentally pass the mouse click InfoMenu override.

            base.mainUpdate(gameTime);
        }

        #region VIRTUAL PRESS METHODS

        protected override void moveUp()
        {
            ItemSelected -= 1;
        }

        protected override void moveDown()
        {
            ItemSelected += 1;
        }

        protected override void pressedOK()
        {
            // During lobby creation the Create entry does nothing. Back still works.
            if (NetLobbyState == NetworkLobbyState.CreatingLobby && ItemSelected <= 0) return; // Drop mouse clicks during Steam lobby creation.
            if (ItemSelected == 0)
            {
                MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu OK");
                switch(NetLobbyState)
                {
                    case NetworkLobbyState.JustStarted:
                        // Netplay options are reset before the lobby is requested, so they don't
                        // carry over from an earlier session.
                        GameState_NetplayLobby.ResetNetplayOptions();
                        MIRIZOSteamHelper.MIRIZONetworking_CreateSteamLobby();
                        netLobbyState = NetworkLobbyState.CreatingLobby;
                        break;
                    case NetworkLobbyState.NeedToInvite:
                        MIRIZOSteamHelper.MIRIZONetworking_ActivateOverlay_InviteToActiveSteamLobby();
                        break;
                }
            }
            else // Go Back to main menu
            {
                returnToMainMenu();
            }
        }

        protected override void pressedCancel()
        {
            returnToMainMenu();
        }

        private void returnToMainMenu()
        {
            MIRIZOAudioEngine.PlaySoundWithoutEffects("Menu Back");
            // The co-op player is unregistered, and Player One is restored alone with Player Two
            // set to null. This puts the state back to single-player before the main menu.
            MIRIZOInputEngine.UnregisterCoopPlayer();
            GameState_Playing.PlayerOne = new Player_Wryn();
            GameState_Playing.PlayerTwo = null;
            MIRIZOSteamHelper.MIRIZONetworking_LeaveSteamLobby();
            MIRIZOGameStateEngine.ChangeGameState(GameState_MainMenu.GetInstance());
        }

        #endregion

        /// <summary>
        /// This property gets the animation dots string for the Steam-related messages.
        /// </summary>
        private static string lagDotsString
        {
            get
            {
                // The same dot cycle as the lag banner, driven by animatedDots.
                if (animatedDots <= 0) return "";
                if (animatedDots == 1) return ".";
                if (animatedDots == 2) return "..";
                return "...";
            }
        }

        /// <summary>
        /// This property gets the "Creating Lobby" player message with the animation dots.
        /// </summary>
        private static string creatingLobbyMessage { get { return MIRIZOResource.GetString("Netplay_Lobby_CreatingLobby") + lagDotsString; } }
        private static string foundLobbyMessage { get { return MIRIZOResource.GetString("Netplay_Lobby_FoundLobby"); } }

        #endregion
        #region DRAW METHODS

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            MIRIZOGameState.GameStateBackground.Draw(spriteBatch);

            switch (NetLobbyState)
            {
                case NetworkLobbyState.JustStarted:
                    menuItemList[0].Draw(spriteBatch);
                    menuItemList[1].Draw(spriteBatch);
                    MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 65) * 4, MIRIZOResource.GetString("Netplay_Lobby_Create_Explanation1"), MIRIZOMenuItem.GetColourBG(false), MIRIZOMenuItem.GetColourFG(false));
                    MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 75) * 4, MIRIZOResource.GetString("Netplay_Lobby_Create_Explanation2"), MIRIZOMenuItem.GetColourBG(false), MIRIZOMenuItem.GetColourFG(false));
                    break;
                case NetworkLobbyState.CreatingLobby:
                    // While creating, item 0 is drawn disabled instead of through its own Draw
                    // call.
                    MIRIZOMenuItem.DrawDisabledMenuItem(spriteBatch, menuItemList[0].MenuText, menuItemList[0].Center, ItemSelected == 0, true);
                    menuItemList[1].Draw(spriteBatch);
                    MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 70) * 4, creatingLobbyMessage, MIRIZOMenuItem.GetColourBG(false), MIRIZOMenuItem.GetColourFG(false));
                    break;
                case NetworkLobbyState.NeedToInvite:
                    menuItemList[0].Draw(spriteBatch);
                    menuItemList[1].Draw(spriteBatch);
                    MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, new Vector2(160, 70) * 4, foundLobbyMessage, MIRIZOMenuItem.GetColourBG(false), MIRIZOMenuItem.GetColourFG(false));
                    break;
            }
            spriteBatch.End();
        }

        #endregion
    }
}

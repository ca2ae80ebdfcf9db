/*
 * A two-player setup menu where player one picks a level on a slider and a second controller joins
 * to pick its own character. The chosen level index is static, so it carries over between
 * instances of this screen, and it is seeded from saved progress only for the first instance.
 * Player two joins by pressing Start or A on a controller other than the controlling one. After
 * that, player two's left and right presses cycle its character. Choosing an entry does nothing
 * until player two has joined and the level is playable in the current mode. It then sets both
 * player skins and loads a two-player gameplay screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LanmeLin;
using ZombieDeathQuota;

namespace GameStateManagement
{
    class PlayerSelectScreen : MenuScreen
    {
        private MenuEntrySlider levelNumberMenuEntry;
        private MenuEntrySlider fightingStyle;
        
        private LevelStartExtra extra1Silver;
        private LevelStartExtra extra2Gold;

        private bool isInTrialMode;
        private bool hasPlayerTwoJoined;
        private TextFader flashJoinText;
        private const int HealthNotSet = 10000;

        /// <summary>
        /// Zero-based level index shared by every instance, so the last choice is still there when
        /// the screen is opened again.
        /// </summary>
        private static int levelNumber;
        /// <summary>
        /// Set to true by the static constructor and cleared by the first instance once it has read
        /// saved progress.
        /// </summary>
        private static bool isFirstTimeThrough;
        /// <summary>
        /// Zero-based, so trial mode allows the levels shown as 1 and 2.
        /// </summary>
        private const int Max_Trial_Level = 1;

        static PlayerSelectScreen()
        {
            isFirstTimeThrough = true;
        }

        private CharacterSelector player1Character;
        private CharacterSelector player2Character;
        
        public PlayerSelectScreen()
            : base(" ")
        {   
            player1Character = new CharacterSelector(false);
            player2Character = new CharacterSelector(true);

            PlayerBadgesLevelsScoringAndSettings.DebugCheckNeedLoadedFile();
            isInTrialMode = GuideHelpers.IsInTrialMode();

            hasPlayerTwoJoined = false;
    
            flashJoinText = new TextFader(3, 6);
            flashJoinText.Start();
        
            // Later instances skip this and keep whatever level was left in the static field.
            if (isFirstTimeThrough)
            {
                levelNumber = PlayerBadgesLevelsScoringAndSettings.savedSettings.
                    GetLastLevelZeroBasedNotCompleted_ToSilver_Or_Gold(true);

                isFirstTimeThrough = false;
            }
            
            // Clamps the level in trial mode, for example a saved index of 4 becomes 1.
            if (isInTrialMode && levelNumber > Max_Trial_Level)
            {
                levelNumber = Max_Trial_Level;
            }

            extra1Silver = new LevelStartExtra(false);
            extra2Gold = new LevelStartExtra(true);
            
            levelNumberMenuEntry = new MenuEntrySlider("Player One Select Level ");
            fightingStyle = new MenuEntrySlider("Character ");
            // The entry still takes part in menu navigation as index 1. Its left and right presses
            // cycle player one's character, and DrawLevelSelectInfo checks whether it is
            // highlighted.
            fightingStyle.Hack_MakeInvisible();

            levelNumberMenuEntry.Selected += PlayGameMenuEntrySelected;
            fightingStyle.Selected += PlayGameMenuEntrySelected;

            fightingStyle.PushedLeft += CharacterName_MenuEntryPushedLeft;
            fightingStyle.PushedRight += CharacterName_MenuEntryPushedRight;
           
            levelNumberMenuEntry.PushedLeft += LevelNumberMenuEntryPushedLeft;
            levelNumberMenuEntry.PushedRight += LevelNumberMenuEntryPushedRight;
           
            MenuEntries.Add(levelNumberMenuEntry);
            MenuEntries.Add(fightingStyle);

            MenuItemStartPositionX = -424;
            MenuItemStartPositionX = -201;
            MenuItemStartPositionY = 133;
            
            slideInTransitionOn = false;

            SetMenuEntryText();
        }
    
        void SetMenuEntryText()
        {
            // Converts to the displayed number, so index 0 shows as "1".
            int humanizedLevelNumber = levelNumber + 1;

            extra1Silver.SetCurrentLevel(levelNumber);
            extra2Gold.SetCurrentLevel(levelNumber);
     
            levelNumberMenuEntry.rightSideText = UINumericStrings.GetStr(humanizedLevelNumber);
            
            // In trial mode this message replaces the number for any level past Max_Trial_Level.
            if (!IsLevelAvailableInThisMode())
            {
                levelNumberMenuEntry.rightSideText = "Not available in trial";
            }
        }

        bool IsLevelAvailableInThisMode()
        {
            if (isInTrialMode && levelNumber > Max_Trial_Level ){
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Both entries route here. It returns silently unless the level is allowed and player two
        /// has joined, so player one cannot start alone.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (!IsLevelAvailableInThisMode())
            {
                return;
            }

            if (!hasPlayerTwoJoined)
            {
                return;
            }

            AudioManager.StopAllMusic();
 
            World.delaPlayer1.SetPlayerSkin(player1Character.GetCurrentlySelectedCharacter());
            World.ericPlayer2.SetPlayerSkin(player2Character.GetCurrentlySelectedCharacter());

            // Both start extras are passed as not chosen, and the game type is fixed to two
            // players.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(levelNumber, 
                               LevelStartExtraName.NotSet_UserHasNotChoosenYet, 
                               LevelStartExtraName.NotSet_UserHasNotChoosenYet, GameType.TwoPlayer));
        }

     

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            AudioManager.PlaySound_UIBack();
            AudioManager.StopAllLevelMusic_AndPlay(MusicNames.TitleMusic);

            ExitScreen();
        }


        public override void OnMenuMovedUpOrDown()
        {
            AudioManager.PlaySound_UIMove();
            
            base.OnMenuMovedUpOrDown();
        }

        void LevelNumberMenuEntryPushedLeft(object sender, PlayerIndexEventArgs e)
        {
            // The lower bound is 0. The slider sound plays only when the level actually changes.
            if (levelNumber > 0)
            {
                levelNumber--;
                AudioManager.PlaySound_UIMoveSlider();  
            }

            SetMenuEntryText();
        }

        void LevelNumberMenuEntryPushedRight(object sender, PlayerIndexEventArgs e)
        {
            // The upper bound is the first level not yet completed to silver, capped at 5. A saved
            // index of 3 lets the slider reach 3, and an index of 8 caps at 5.
            int lastIndex = PlayerBadgesLevelsScoringAndSettings.savedSettings.
                GetLastLevelZeroBasedNotCompleted_OnlySilver(true);
            
            lastIndex = Math.Min(lastIndex, 5);

            if ( levelNumber < lastIndex)
            {
                levelNumber++;
                AudioManager.PlaySound_UIMoveSlider();  
            }
            
            SetMenuEntryText();
        }

        void CharacterName_MenuEntryPushedLeft(object sender, PlayerIndexEventArgs e)
        {
            // The sound plays only when the selector reports that the selection moved.
            if (player1Character.PlayerPushed_Left())
            {
                AudioManager.PlaySound_UIMoveSlider();
            }
            
            SetMenuEntryText();
        }

        void CharacterName_MenuEntryPushedRight(object sender, PlayerIndexEventArgs e)
        {
            if (player1Character.PlayerPushed_Right())
            {
                AudioManager.PlaySound_UIMoveSlider();
            }
            
            SetMenuEntryText();
        }

        
        public override void HandleInput(InputState input)
        {
            // When a join press is found, the out argument below overwrites this default.
            PlayerIndex currentPlayer = PlayerIndex.One;

            if (!hasPlayerTwoJoined)
            {
                if (input.HasAnyonePushedStartOrA(out currentPlayer))
                {
                    // A press counts as a join only if it comes from a controller other than
                    // ControllingPlayer. When ControllingPlayer has no value, no press can join
                    // here, and only Hack_AlreadyHavePlayerTwoController sets the flag.
                    if ((ControllingPlayer.HasValue) &&
                        (currentPlayer != ControllingPlayer.GetValueOrDefault()) )
                    {
                        // Stores player two's pad index in ScreenManager, which the HACK_Player2
                        // queries below read.
                        this.ScreenManager.SetPlayerTwoIndex((int)currentPlayer);
                        hasPlayerTwoJoined = true;
                    }
                }
            }

            // This also runs in the frame player two joins, so a left or right press in that frame
            // is handled too.
            if (hasPlayerTwoJoined)
            {
                if (this.ScreenManager.HACK_Player2_HasPushedLeft())
                {
                    player2Character.PlayerPushed_Left();
                }

                if (this.ScreenManager.HACK_Player2_HasPushedRight())
                {
                    player2Character.PlayerPushed_Right();
                }
            }
            
            // Base menu handling runs after player two's input. It covers player one's navigation,
            // slider pushes, selection and cancel.
            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Re-queried every update, so a change in trial status affects availability and the
            // level text.
            isInTrialMode = GuideHelpers.IsInTrialMode();
            
            UIRenderer.RobotDimmer_Dim(otherScreenHasFocus, coveredByOtherScreen);

            flashJoinText.Update_ContinuousFlash();

            player1Character.Update();
            player2Character.Update();

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
 
        public override void Draw(GameTime gameTime)
        {                 
            // The entry text is rebuilt every frame, so the trial message and level number follow
            // the refreshed trial flag and any level set through PreSelectLevelHighlighted.
            SetMenuEntryText();

            DrawLevelSelectInfo();
            
            base.Draw(gameTime);
        }

        private void DrawLevelSelectInfo()
        {
            // Index 1 is the hidden character entry, so this flag tells the renderer that player
            // one's character selector is focused.
            bool fruit1WasSelected = (1 == GetMenuItemIndex());
           
            UIRenderer.Draw_TwoPlayerSelectText(TransitionAlpha, hasPlayerTwoJoined, flashJoinText.Alpha);
            UIRenderer.DrawDudesForCharacterSelect(player1Character, player2Character, 
                fruit1WasSelected, hasPlayerTwoJoined, TransitionAlpha);
        }

        /// <summary>
        /// Sets the level from outside and clamps it to 0–5. The displayed text updates on the next
        /// Draw.
        /// </summary>
        internal void PreSelectLevelHighlighted(int lev_number)
        {
            levelNumber = lev_number;
            ValidateLevelNumber();
        }

        private void ValidateLevelNumber()
        {
            
            if (levelNumber < 0)
            {
                levelNumber = 0;
            }

            // Six levels are assumed, so for example 9 becomes 5.
            if (levelNumber >= 6)
            {
                levelNumber = 5;
            }
        }

        /// <summary>
        /// Marks player two as joined without a join press, which enables starting the game and
        /// player two's character input.
        /// </summary>
        internal void Hack_AlreadyHavePlayerTwoController()
        {
            hasPlayerTwoJoined = true;
        }
    }
}

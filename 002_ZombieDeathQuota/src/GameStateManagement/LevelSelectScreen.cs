/*
 * Lets the player pick a zero-based level number with left and right before starting a
 * single-player game through LoadingScreen. The level is kept in a static field, so it carries
 * over to later instances of this screen: the first construction seeds it from saved progress and
 * later ones reuse it. Trial mode limits the choice to Max_Trial_Level, and the label then shows a
 * trial notice instead of the number. The label is rebuilt after every push and again on every
 * Draw, so changes in trial state picked up by Update show on the next frame. A second, invisible
 * entry drives a CharacterSelector whose pick becomes player one's skin when the game starts.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using ZombieDeathQuota;

namespace GameStateManagement
{
    class LevelSelectScreen : MenuScreen
    {
        const int HealthNotSet = 10000;
        const int Max_Trial_Level = 2;

        MenuEntrySlider levelNumberMenuEntry;
        MenuEntrySlider characterSelectMenuEntry;
        bool isInTrialMode;

        /// <summary>
        /// Static, so it is shared by every LevelSelectScreen instance and survives leaving and
        /// reopening the screen.
        /// </summary>
        static int levelNumber;
        static bool isFirstTimeThrough = true;

        CharacterSelector player1Character;



        public LevelSelectScreen()
            : base(" ")
        {
            PlayerBadgesLevelsScoringAndSettings.DebugCheckNeedLoadedFile();

            this.player1Character = new CharacterSelector(false);

            this.isInTrialMode = GuideHelpers.IsInTrialMode();


            if (isFirstTimeThrough)
            {
                // Runs once per process, since isFirstTimeThrough is static; later instances keep
                // whatever level was last chosen.
                levelNumber = PlayerBadgesLevelsScoringAndSettings.savedSettings.GetLastLevelZeroBasedNotCompleted_ToSilver_Or_Gold(false);
                isFirstTimeThrough = false;
            }

            // Max_Trial_Level is zero-based, so in trial the highest selectable level is shown to
            // the player as level 3.
            if (this.isInTrialMode && levelNumber > Max_Trial_Level)
            {
                levelNumber = Max_Trial_Level;
            }

            levelNumberMenuEntry = new MenuEntrySlider("Level ");
            characterSelectMenuEntry = new MenuEntrySlider("Character ");
            this.characterSelectMenuEntry.Hack_MakeInvisible();

            // Either entry starts the game when selected; the character entry only adds left and
            // right handling of its own.
            levelNumberMenuEntry.Selected += PlayGameMenuEntrySelected;
            characterSelectMenuEntry.Selected += PlayGameMenuEntrySelected;

            characterSelectMenuEntry.PushedLeft += FightingStyle_MenuEntryPushedLeft;
            characterSelectMenuEntry.PushedRight += FightingStyle_MenuEntryPushedRight;

            this.levelNumberMenuEntry.PushedLeft += LevelNumberMenuEntryPushedLeft;
            this.levelNumberMenuEntry.PushedRight += LevelNumberMenuEntryPushedRight;

            this.MenuEntries.Add(levelNumberMenuEntry);
            this.MenuEntries.Add(characterSelectMenuEntry);

            this.MenuItemStartPositionX = -424;
            this.MenuItemStartPositionY = 133;
            this.slideInTransitionOn = false;

            SetMenuEntryText();
        }

        private void SetMenuEntryText()
        {

            // Shown one-based, so the stored level 0 reads as 1.
            int thenumber = levelNumber +1;
            
            this.levelNumberMenuEntry.rightSideText = UINumericStrings.GetStr(thenumber);
            // When the level is out of range for trial mode, the number is overwritten with a
            // notice instead of being hidden.
            if (!IsLevelAvailableInThisMode())
            {
                this.levelNumberMenuEntry.rightSideText = "Not available in trial";
            }
        }

        private bool IsLevelAvailableInThisMode()
        {
            if (this.isInTrialMode && levelNumber > Max_Trial_Level)
            {
                return false;
            }
            return true;
        }

        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Selecting a level that trial mode forbids does nothing; the notice on the label is
            // the only feedback.
            if (!IsLevelAvailableInThisMode())
            {
                return;
            }

            AudioManager.StopAllMusic();
			
			// The skin is set on the shared player object before loading, so the gameplay screen
			// starts with the chosen character.
			World.delaPlayer1.SetPlayerSkin(this.player1Character.GetCurrentlySelectedCharacter());


            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                new GameplayScreen(levelNumber, LevelStartExtraName.NotSet_UserHasNotChoosenYet, LevelStartExtraName.NotSet_UserHasNotChoosenYet, GameType.SinglePlayer));
        
        }

        protected override void OnCancel(PlayerIndex playerIndex)
		{
            AudioManager.PlaySound_UIBack();

            // Switches back to the title music because the game returns to the screen beneath this
            // one.
            AudioManager.StopAllLevelMusic_AndPlay(MusicNames.TitleMusic);

			ExitScreen();
		}

        public override void OnMenuMovedUpOrDown()
        {
            AudioManager.PlaySound_UIMove();
            base.OnMenuMovedUpOrDown();
        }

        private void LevelNumberMenuEntryPushedLeft(object sender, PlayerIndexEventArgs e)
        {
            // Left stops at level 0 and plays the slider sound only when the level really changed.
            if (levelNumber > 0)
            {
                levelNumber--;
                AudioManager.PlaySound_UIMoveSlider();
            }
            
            SetMenuEntryText();
        }

        private void LevelNumberMenuEntryPushedRight(object sender, PlayerIndexEventArgs e)
        {
            // The upper limit comes from saved progress and is then capped at 5, the last of six
            // levels. Example: if progress allows level 7, the cap gives 5; if it allows 2, right
            // stops at 2.
            int max_allowed_level = PlayerBadgesLevelsScoringAndSettings.savedSettings.GetLastLevelZeroBasedNotCompleted_OnlySilver(false);
            max_allowed_level = Math.Min(max_allowed_level, 5);

            if (levelNumber < max_allowed_level)
            {
                levelNumber++;
                AudioManager.PlaySound_UIMoveSlider();
            }

            SetMenuEntryText();
        }

        private void FightingStyle_MenuEntryPushedLeft(object sender, PlayerIndexEventArgs e)
        {
            bool moved = this.player1Character.PlayerPushed_Left();
            if (moved)
            {
                AudioManager.PlaySound_UIMoveSlider();
            }

            SetMenuEntryText();
        }

        private void FightingStyle_MenuEntryPushedRight(object sender, PlayerIndexEventArgs e)
        {
            bool moved = this.player1Character.PlayerPushed_Right();
            if (moved)
            {
                AudioManager.PlaySound_UIMoveSlider();
            }

            SetMenuEntryText();
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Refreshed every frame so the label and the availability check follow a change in
            // trial state.
            this.isInTrialMode = GuideHelpers.IsInTrialMode();

            UIRenderer.RobotDimmer_Dim(otherScreenHasFocus, coveredByOtherScreen);

            this.player1Character.Update();
            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        
        public override void Draw(GameTime gameTime)
        {
            SetMenuEntryText();
            
            // In 3D mode the info is drawn twice, once after each of the two
            // S3D_SetViewAndViewport calls, and never in the 3D case for the shared viewport
            // alone.
            if (!Stereo3D.IsIn3DMode())
            {
                DrawLevelSelectInfo();
            }
            else
            {
                Renderer.S3D_SetViewAndViewport(true);
                DrawLevelSelectInfo();

                Renderer.S3D_SetViewAndViewport(false);
                DrawLevelSelectInfo();
            }

            base.Draw(gameTime);
        }

        private void DrawLevelSelectInfo()
        {
            // looks like the default is to draw the menu items then call base
            // this is a bit strange

            bool is_cs_enabled = (1 == this.GetMenuItemIndex());

            
            UIRenderer.DrawBottomBarText_BackAndPressStart(this.TransitionAlpha);
            UIRenderer.DrawDudesForCharacterSelect(player1Character, is_cs_enabled, TransitionAlpha);
        }

        /// <summary>
        /// Lets other code choose the highlighted level; the value is clamped to 0..5 by
        /// ValidateLevelNumber.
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

            if (levelNumber >= 6)
            {
                levelNumber = 5;
            }
        }
    }
}

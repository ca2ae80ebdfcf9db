/*
 * Runs the in-game options menu for one controlling player: look sensitivity and look inversion
 * appear as menu entries, and rumble and 3D mode sliders are also built. The chosen values live in
 * static fields, so they carry over from one opening of the menu to the next. On the first Update
 * they are replaced by the values stored on the player character that matches the controlling
 * joypad. Left and right presses change the statics and refresh the entry text. Leaving through
 * Select or Cancel saves them if they differ from the stored user settings, then copies them to
 * the per-player options and the matching player character. Drawing slides the controller art in
 * and out with the transition.
 */
using System;
using Microsoft.Xna.Framework;
using LanmeLin;

namespace GameStateManagement
{
    internal class OptionsMenuScreen : MenuScreen
    {
        /// <summary>
        /// All four sliders are created and wired, but only the sensitivity and look-type entries
        /// are added to MenuEntries, so only those two take part in menu navigation.
        /// </summary>
        MenuEntrySlider lookTypeMenuEntry, sensitivityMenuEntry, joypadRumble, viewMode3D;

        int frame_counter;

        static bool lookTypeSetting_UpIsUp = true;
        /// <summary>
        /// Indexed by lookSensitivitySetting, so that value must stay in 0..3; the left and right
        /// handlers clamp it to this range.
        /// </summary>
        static string[] lookSensitivityNames = { "Low", "Medium", "High", "Very High" };
        /// <summary>
        /// Cast directly to JoypadSensitivity when saving and read back from it, so its integer
        /// value is the enum's underlying value.
        /// </summary>
        static int lookSensitivitySetting = 1;
        static bool rumbleOn = false;





        //-------------------------------------------------------------
        public OptionsMenuScreen()
            : base(" " )
        {
            // Called before any setting is read, so the settings file is in place when the menu
            // starts.
            ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings.DebugCheckNeedLoadedFile();    


     

            frame_counter = 0;

            lookTypeMenuEntry = new MenuEntrySlider(string.Empty);
            sensitivityMenuEntry = new MenuEntrySlider(string.Empty);
            joypadRumble = new MenuEntrySlider(string.Empty);

            viewMode3D = new MenuEntrySlider(string.Empty);


            // SetMenuEntryText runs here with whatever the static fields hold; Update refreshes it
            // once the controlling player's own values have been read.
            GetSettingsFromFile();

            SetMenuEntryText();

            // Left and right on the look type both flip the same boolean, since it has only two
            // states.
            lookTypeMenuEntry.PushedLeft += LookTypeMenuEntryPushedLeft;
            lookTypeMenuEntry.PushedRight += LookTypeMenuEntryPushedRight;
            lookTypeMenuEntry.Selected += OnConfirmAndExit;

            joypadRumble.PushedLeft += JoypadRumbleMenuEntryPushedLeftOrRight;
            joypadRumble.PushedRight += JoypadRumbleMenuEntryPushedLeftOrRight;
            joypadRumble.Selected += OnConfirmAndExit;


            sensitivityMenuEntry.PushedLeft += LookSensitivityMenuEntryPushedLeft;
            sensitivityMenuEntry.PushedRight += LookSensitivityMenuEntryPushedRight;
            sensitivityMenuEntry.Selected += OnConfirmAndExit;


            viewMode3D.PushedLeft += ViewMode3DMenuEntryPushed_Left;
            viewMode3D.PushedRight += ViewMode3DMenuEntryPushed_Right;



            MenuEntries.Add(sensitivityMenuEntry);
            MenuEntries.Add(lookTypeMenuEntry);



            MenuItemStartPositionY = MenuItemStartPositionY;
            MenuItemStartPositionX = MenuItemStartPositionX;
        }

        //-------------------------------------------------------------
        void GetSettingsFromFile()
        {

            //used to load settings from file in and out of game
            //now no longer used - used to play essentail role in settings change via menu

        }


        //-------------------------------------------------------------
        void GetControllerSettings()
        {

            // Player one is tested first, so if both characters report the same joypad index,
            // player one's values are used; a controller that matches neither leaves the statics
            // unchanged.
            if (ControllingPlayer != null)
            {
                PlayerIndex indexer = (PlayerIndex)ControllingPlayer;
                if ((int)indexer == ZombieDeathQuota.World.delaPlayer1.GetThisPlayersJoypadIndex())
                {
                    lookSensitivitySetting = (int)ZombieDeathQuota.World.delaPlayer1.onlineExtraInfo.Sensitivity;
                    lookTypeSetting_UpIsUp = ZombieDeathQuota.World.delaPlayer1.onlineExtraInfo.UpIsUp;
                }
                else if ((int)indexer == ZombieDeathQuota.World.ericPlayer2.GetThisPlayersJoypadIndex())
                {
                    lookSensitivitySetting = (int)ZombieDeathQuota.World.ericPlayer2.onlineExtraInfo.Sensitivity;
                    lookTypeSetting_UpIsUp = ZombieDeathQuota.World.ericPlayer2.onlineExtraInfo.UpIsUp;
                }
            }

        }



        //-------------------------------------------------------------
        void ConfirmAndSetControllerSettings()
        {
            // With no controlling player nothing is stored, even though the static fields may have
            // changed.
            if (ControllingPlayer != null)
            {
                ZombieDeathQuota.PlayerOptionsByIndex.SetRumbleState(ControllingPlayer, rumbleOn);
                ZombieDeathQuota.PlayerOptionsByIndex.SetUpisUp(ControllingPlayer, lookTypeSetting_UpIsUp);
             
                // Sensitivity is stored as the enum, so 0..3 become the matching JoypadSensitivity
                // values.
                ZombieDeathQuota.PlayerOptionsByIndex.SetSensitivity(ControllingPlayer, ((JoypadSensitivity)lookSensitivitySetting));


                //hack hack hack hack

                Hack_UpdatePlayerCharacters_OnlineExtraInfo((PlayerIndex)ControllingPlayer,
                    lookSensitivitySetting, lookTypeSetting_UpIsUp);
            }


        }


        //--------------------------------------------------------------
        void Hack_UpdatePlayerCharacters_OnlineExtraInfo(PlayerIndex player_index, int sensitivity, bool up_is_up)
        {
            // The player-one test comes first, so only one character is updated; an index that
            // matches neither player changes nothing.
            if (this.ScreenManager.DoesItMatchPlayerOnesContollerIndex(player_index) == true)
            {
                ZombieDeathQuota.World.delaPlayer1.onlineExtraInfo.Sensitivity = (JoypadSensitivity)sensitivity;
                ZombieDeathQuota.World.delaPlayer1.onlineExtraInfo.UpIsUp = up_is_up;
            }
            else if (this.ScreenManager.DoesItMatchPlayerTwosContollerIndex(player_index) == true)
            {
                ZombieDeathQuota.World.ericPlayer2.onlineExtraInfo.Sensitivity = (JoypadSensitivity)sensitivity;
                ZombieDeathQuota.World.ericPlayer2.onlineExtraInfo.UpIsUp = up_is_up;
            }
        }

  


        //-------------------------------------------------------------
        void SetSettingsToFile()
        {
        }


        //----------------------------------------------------------------
        void  SetMenuEntryText()
        {
            lookTypeMenuEntry.Text = ("Look Up ");
             if (lookTypeSetting_UpIsUp == true)
             {
                lookTypeMenuEntry.rightSideText = "Push Up";
            }
            else
            {
                lookTypeMenuEntry.rightSideText = "Pull Back";
            }

            sensitivityMenuEntry.Text = "Sensitivity ";
            // Throws if lookSensitivitySetting is outside 0..3, which is why both sensitivity
            // handlers clamp it.
            sensitivityMenuEntry.rightSideText = lookSensitivityNames[lookSensitivitySetting];

            joypadRumble.text = "Rumble ";
            if (rumbleOn == true)
            {
                joypadRumble.rightSideText = "On";
            }
            else
            {
                joypadRumble.rightSideText = "Off";
            }


            viewMode3D.text = "3D Mode ";
            // The 3D description comes from Stereo3D, so this text follows that setting instead of
            // a field in this class.
            viewMode3D.rightSideText = ZombieDeathQuota.Stereo3D.UserSetting_3DModeGetDescription();
        }


        //-------------------------------------------------------------
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Runs only on the very first Update, loading the controlling player's stored look
            // settings once; later Updates keep whatever the player has changed on this screen.
            if (frame_counter == 0)
            {
                GetControllerSettings();
                SetMenuEntryText();
            }



            frame_counter++;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }



		//-------------------------------------------------------------
        protected override void OnCancel(PlayerIndex playerIndex)
        {

            //check settings changed and save
            if (ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings.HaveUserSettingsChangedFromOptionSettings(lookTypeSetting_UpIsUp, rumbleOn, (JoypadSensitivity)lookSensitivitySetting) == true)
            {
                ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings.SetUserSettingsFromOptionSettings(lookTypeSetting_UpIsUp, rumbleOn, (JoypadSensitivity)lookSensitivitySetting);

            }



            ConfirmAndSetControllerSettings();
            
            ZombieDeathQuota.AudioManager.PlaySound_UIBack();
            
            // Cancel both applies the settings and relies on the base class to close the menu.
            base.OnCancel(playerIndex);
        }


        //---------------------------------------------------
        void OnConfirmAndExit(object sender, PlayerIndexEventArgs e)
        {

            //check settings changed and save
            if (ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings.HaveUserSettingsChangedFromOptionSettings(lookTypeSetting_UpIsUp, rumbleOn, (JoypadSensitivity)lookSensitivitySetting) == true)
            {
                ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings.SetUserSettingsFromOptionSettings(lookTypeSetting_UpIsUp, rumbleOn, (JoypadSensitivity)lookSensitivitySetting);

            }

           
            ConfirmAndSetControllerSettings();
            ZombieDeathQuota.AudioManager.PlaySound_UIBack(); 
        
            ExitScreen();
        }



        //----------------------------------------------------------
        public override void OnMenuMovedUpOrDown()
        {
            ZombieDeathQuota.AudioManager.PlaySound_UIMove();
            base.OnMenuMovedUpOrDown();
        }


        //-------------------------------------------------------------
        void LookTypeMenuEntryPushedLeft(object sender, PlayerIndexEventArgs e)
        {
            if (lookTypeSetting_UpIsUp == true)
            {
                lookTypeSetting_UpIsUp = false;
            }
            else
            {
                lookTypeSetting_UpIsUp = true;
            }

            ZombieDeathQuota.AudioManager.PlaySound_UIMoveSlider();

            SetMenuEntryText();
        }


        //----------------------------------------------------------
        void LookTypeMenuEntryPushedRight(object sender, PlayerIndexEventArgs e)
        {
            if (lookTypeSetting_UpIsUp == true)
            {
                lookTypeSetting_UpIsUp = false;
            }
            else
            {
                lookTypeSetting_UpIsUp = true;
            }

            ZombieDeathQuota.AudioManager.PlaySound_UIMoveSlider();
            SetMenuEntryText();

        }


        //--------------------------------------------------------
        void LookSensitivityMenuEntryPushedLeft(object sender, PlayerIndexEventArgs e)
        {
            // Clamped at 0, and the slider sound plays only when the value actually moves, so
            // pushing left at "Low" is silent.
            if (lookSensitivitySetting > 0)
            {
                lookSensitivitySetting--;
                ZombieDeathQuota.AudioManager.PlaySound_UIMoveSlider();
            }
            SetMenuEntryText();
        }


        //--------------------------------------------------------
        void LookSensitivityMenuEntryPushedRight(object sender, PlayerIndexEventArgs e)
        {
            // Clamped at 3, the last index of lookSensitivityNames; at "Very High" another push
            // right changes nothing and plays no sound.
            if (lookSensitivitySetting < 3)
            {
                lookSensitivitySetting++;
                ZombieDeathQuota.AudioManager.PlaySound_UIMoveSlider();
            }
            SetMenuEntryText();

        }




        //----------------------------------------------------------
        void JoypadRumbleMenuEntryPushedLeftOrRight(object sender, PlayerIndexEventArgs e)
        {
            rumbleOn = !rumbleOn;//toggle between on and off
            ZombieDeathQuota.AudioManager.PlaySound_UIMoveSlider();
            SetMenuEntryText();

        }


        //-------------------------------------------------------------
        void ViewMode3DMenuEntryPushed_Right(object sender, PlayerIndexEventArgs e)
        {
            // The sound plays only if Stereo3D reports that the mode changed; the text is
            // refreshed in every case.
            if (ZombieDeathQuota.Stereo3D.UserSetting_3DModePushedRight() == true)
            {
                ZombieDeathQuota.AudioManager.PlaySound_UIMoveSlider(); 
            }
            SetMenuEntryText();
        }



        //----------------------------------------------------------
        void ViewMode3DMenuEntryPushed_Left(object sender, PlayerIndexEventArgs e)
        {
            if (ZombieDeathQuota.Stereo3D.UserSetting_3DModePushedLeft() == true)
            {
                ZombieDeathQuota.AudioManager.PlaySound_UIMoveSlider();
            }

            SetMenuEntryText();

        }


        //-------------------------------------------------------------
        public override void Draw(GameTime gameTime)
        {




            float transOffset = 0.0f;
            // Squaring the transition position makes the slide ease in: for example a position of
            // 0.5 gives 0.25, which is -64 pixels while transitioning on and +128 otherwise, and a
            // position of 0 gives no offset.
            float transSquared = (float)(Math.Pow(TransitionPosition, 2));

            if (ScreenState == ScreenState.TransitionOn)
            {
                // The art enters from up to 256 pixels to one side and leaves by up to 512 pixels
                // to the other.
                transOffset -= transSquared * 256.0f;
            }
            else
            {
                transOffset += transSquared * 512.0f;
            }



            // In 3D mode the same content is drawn twice, first with the left-eye view and
            // viewport and then the right-eye one.
            if (ZombieDeathQuota.Stereo3D.IsIn3DMode() == false)
            {
                DrawOptionsStuff(transOffset);
            }
            else
            {
                //left eye
                ZombieDeathQuota.Renderer.S3D_SetViewAndViewport(true);
                DrawOptionsStuff(transOffset);

                //right eye
                ZombieDeathQuota.Renderer.S3D_SetViewAndViewport(false);
                DrawOptionsStuff(transOffset);
            }


            base.Draw(gameTime);
        }


        //----------------------------------------------------------
        void DrawOptionsStuff(float transOffset)
        {
            ZombieDeathQuota.UIRenderer.DrawDarkenedBar_ControllerScreen(TransitionAlpha);
            ZombieDeathQuota.UIRenderer.DrawBottomBarText_Back(TransitionAlpha);

            bool is_player_one = this.ScreenManager.DoesItMatchPlayerOnesContollerIndex(ControllingPlayer);

            // The character art depends on whether this is a two-player game and whether the
            // controlling pad belongs to player one.
            ZombieDeathQuota.UIRenderer.DrawOptionsScreen_PlayerCharacter(TransitionAlpha, transOffset, ZombieDeathQuota.World.IsTwoPlayerGame(), is_player_one);


            // When the selected entry index is 3 the 3D warning is drawn in place of the
            // controller layout.
            if (GetMenuItemIndex() != 3)//3d mode is current picked - don't show these extra options
            {
                ZombieDeathQuota.UIRenderer.DrawControllerConfig(TransitionAlpha, transOffset);
            }
            else
            {
                ZombieDeathQuota.UIRenderer.DrawOptionsScreen3DWarning(TransitionAlpha, transOffset);
            }


        }



    }//end of class OptionsMenuScreen
}

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LanmeLin;

namespace ZombieDeathQuota
{
    /// <summary>
    /// Instances of this class get updated with remote position data,
    /// It also controls any animations or special effects to play over local.
    /// </summary>
    public class OnlineWorldPlayerDummy
    {
        //Same owner of an object in online session lobby, they won't need to sent data.
        public byte sessionMemberID;
        public bool isLocalPlayer;
        public SplitscreenPlayer playerSide;
        public bool isInUseByPlayer;

        public const int SPAWN_ANIM_FRAMES = 60; //same as player.

        //Positioning
        public Vector3 renderPosition;
        public Vector3 renderPositionLastFrame;
        public float renderHeading;

        //Special effects
        HitFlashSimple hitFlash;
        bool isShieldEffectOn = false;
        bool isVisibleByXRay = false;
        bool isSpawning = false;
        bool isDieing = false;
        bool isDeadRespawingTimeout = false;
        int iSpawnAnimFrame = 0;
        int iDeathAnimFrame = 0;

        //old data
        bool isAlive;
        bool wasAliveLastFrame; //used to detect player respawning or death.
        public bool isOnMap;

        bool isBoostingOrHovering;

        //particle emmiter effects:
        CubeEmitterInstanceList emitters_AttachedToGunMuzzle_OtherPlayerView;

        //other stuff
        DudeAnimate animateDude;
        float distanceTravelledSinceLastframe;
        BoundingBox hitTestBox;

        //Audio
        bool startContinueBoostCounter;
        int boostSoundCounter;
        float distanceTravelledSoundCounter;
        bool delaysoundcall_Pistol;
        bool delaysoundcall_Hurt;
        public bool delaysoundcall_Death;

        public CharacterSelectorNames characterSkinName;

        public OnlineWorldPlayerDummy()
        {
            hitFlash = new HitFlashSimple();
            emitters_AttachedToGunMuzzle_OtherPlayerView = new CubeEmitterInstanceList();
            animateDude = new DudeAnimate();
            ResetForNewLevel();
            UpdateHitTestBoxToMatchPosition(); //used for accurate shooting hit tests.
        }

        #region game loop
        internal void ResetForNewLevel()
        {
            //useful for reusing this player for other netsession games.

            //Same owner of an object in online session lobby, they won't need to sent data.
            sessionMemberID = 0;
            isLocalPlayer = false;
            playerSide = SplitscreenPlayer.One_LHS_Della;
            isInUseByPlayer = false; //player to player reference

            //Positioning
            renderPosition = new Vector3();
            renderPositionLastFrame = new Vector3();
            renderHeading = 0;

            //Special effects
            hitFlash.Reset();
            isShieldEffectOn = false;
            isVisibleByXRay = false;
            isSpawning = false;
            isDieing = false;
            isDeadRespawingTimeout = false;
            iSpawnAnimFrame = 0;
            iDeathAnimFrame = 0;

            //old data
            isAlive = false;
            wasAliveLastFrame = false; //used to detect player respawning or death.
            isOnMap = false;
            isBoostingOrHovering = false;

            ReturnAllParticles();

            //other stuff
            animateDude.Reset();
            distanceTravelledSinceLastframe = 0;

            //Audio
            startContinueBoostCounter = false;
            boostSoundCounter = 0;
            distanceTravelledSoundCounter = 0;
            delaysoundcall_Pistol = false;
            delaysoundcall_Hurt = false;
            delaysoundcall_Death = false;

            characterSkinName = CharacterSelectorNames.C1_Bryce;

            UpdateHitTestBoxToMatchPosition(); //used for accurate shooting hit tests.

        }

        public void ClearSoundDelayHackVariables()
        {
            delaysoundcall_Pistol = false;
            delaysoundcall_Hurt = false;
            delaysoundcall_Death = false;
        }

        #endregion


        #region Public setter/getter methods from OnlineMultiPlayerSession

        private void UpdateHitTestBoxToMatchPosition()
        {
            UpdateHitTestBoxToMatchPosition(1f, 1f);
        }

        /// <summary>
        /// A function that updates the bounding box for this object to match the current position of the object.
        /// This is extremely useful for hit testing, eg, hit testing against a player or particle animation.
        /// </summary>
        private void UpdateHitTestBoxToMatchPosition(float scale_xz, float scale_y)
        {
            float width = 0.37f * scale_xz;
            float height = 1.85f * scale_y; //was previously using player height of 1.7f and obj height 1.84f
            width *= scale_xz;
            Vector3 upper_corner = new Vector3(renderPosition.X - width, renderPosition.Y - 1.7f, renderPosition.Z - width);
            Vector3 lower_corner = new Vector3(renderPosition.X + width, renderPosition.Y - 1.7f + (height), renderPosition.Z + width);
            hitTestBox = new BoundingBox(upper_corner, lower_corner);
        }

        public void UpdateBoundingHitBox(float distance)
        {
            //we only need to check square bounding box for hurting tests.
            float scale_xz, scale_y; //these values are a percentage with 1 being "no scale"
            scale_xz = GeneralMathsHelpers.MapTo(10, 100, 1.12f, 1.65f, distance);
            scale_y = GeneralMathsHelpers.MapTo(10, 100, 1.02f, 1.65f, distance);
            UpdateHitTestBoxToMatchPosition(scale_xz, scale_y);
        }

        public void SetRenderPositionAndHeadingAndVisualStates(byte session_member_ID, bool is_local_player, SplitscreenPlayer player_side, //online stuff
            Vector3 pos, float heading, //rendering data
            bool is_alive, bool is_on_map, bool firing, bool invincible, bool hurt, bool is_using_jetpack)//visual stuff
        {

            //server stuff
            sessionMemberID = session_member_ID;
            isLocalPlayer = is_local_player;
            playerSide = player_side;
            isAlive = is_alive;
            isOnMap = is_on_map;
            isInUseByPlayer = true; //overall flag for this player object is required, eg when remotes leave the session etc.
            if (!is_local_player)
                CalculateDistanceTravelled(pos);

            //Rendering Position
            renderPosition = pos;
            renderHeading = heading;


            //special visual effect/condition stuff
            isBoostingOrHovering = is_using_jetpack;
            if (firing)
            {
                AddEffect_MuzzleFlash();
                if (!isLocalPlayer)
                    delaysoundcall_Pistol = true;
            }

            StartBoosterSoundCounter(is_using_jetpack && !isLocalPlayer);

            AddEffect_ShieldState(invincible);

            if (hurt)
            {
                AddEffect_PlayerHit();
                if (!isLocalPlayer)
                    delaysoundcall_Hurt = true;
            }

            UpdateHitTestBoxToMatchPosition(); //used for accurate shooting hit tests.
        }

        private void CalculateDistanceTravelled(Vector3 pos)
        {
            //player distance travelled isn't zeroed out between levels, 
            //we use this as the way we force footstep sounds to play.
            float x = pos.X - renderPosition.X;
            float z = pos.Z - renderPosition.Z;
            distanceTravelledSoundCounter += (float)Math.Sqrt((x * x) + (z * z));
        }


        #region sound delay hack between all local/non local sound calls
        private void UpdateFootstepSoundCounter()
        {
            //basically same underlying algorithm as the player in game loop.

            if (!(isOnMap && isAlive && !isLocalPlayer))
                return; //not on map, not alive, or the local player plays its own footsteps.

            bool footsteps_apply_here = World.Cubes.IsCubeNextToGround_DellaCharacter(renderPosition);

            if (!footsteps_apply_here)
                return;

            float distance_to_trigger_footstep = 2.6f;
            if (distanceTravelledSoundCounter > distance_to_trigger_footstep)
            {
                AudioManager.PlaySound_OnlineVersion(SoundNames.FootstepGrassBlock, renderPosition);
                distanceTravelledSoundCounter = 0;
            }
        }

        private void StartBoosterSoundCounter(bool start_or_continue_counter)
        {
            startContinueBoostCounter = start_or_continue_counter;
        }

        private void UpdateBoostSoundCounter()
        {
            //pistol sound hack:
            if (delaysoundcall_Pistol)
            {
                AudioManager.PlaySound_OnlineVersion(SoundNames.PistolShot, renderPosition);
                delaysoundcall_Pistol = false;
            }

            //Hurt sound hack:
            if (delaysoundcall_Hurt)
            {
                AudioManager.PlaySound_OnlineVersion(SoundNames.DelaHurt1, renderPosition);
                delaysoundcall_Hurt = false;
            }

            //Death sound hack:
            if (delaysoundcall_Death)
            {
                AudioManager.PlaySound_OnlineVersion(SoundNames.DelaDeath, renderPosition);
                delaysoundcall_Death = false;
            }
            //hack for jetpack and boost sounds:
            if (startContinueBoostCounter && isAlive)
            {
                if (boostSoundCounter == 0)
                    AudioManager.PlaySound_OnlineVersion(SoundNames.JetBoost, renderPosition);
                if (boostSoundCounter == 8)
                    AudioManager.PlaySound_OnlineVersion(SoundNames.Jetpack, renderPosition);
                ++boostSoundCounter;
                if (boostSoundCounter == 15)
                    boostSoundCounter = 1;
            }
            else
            {
                boostSoundCounter = 0;
            }
        }

        #endregion

        /// <summary>
        /// A tweaked update loop, gets called the online session multiplayer class.
        /// </summary>
        public void Update()
        {
            if (!isInUseByPlayer)
                return;

            if (emitters_AttachedToGunMuzzle_OtherPlayerView.HaveActiveParticles())
            {
                Matrix gunw = CalculateGunPositionParticlesMatrixForOtherView();
                emitters_AttachedToGunMuzzle_OtherPlayerView.Update_HACK_FOR_MUZZLE_FLASH(ref gunw, /*dont_use_AUTO_MATRIX*/ true);
            }

            //render shadow
            float fade_out = 1f - GeneralMathsHelpers.Clamp0To1((renderPosition.Y - 1.65f) - (int)(renderPosition.Y - 1.65f));

            Renderer.shadowRenderer.AddShadowToDrawThisFrame(
                new Vector3(renderPosition.X, renderPosition.Y - 2.65f, renderPosition.Z), .6f * fade_out);

            Renderer.shadowRenderer.AddShadowToDrawThisFrame(
                new Vector3(renderPosition.X, renderPosition.Y - 1.65f, renderPosition.Z), .6f);

            CalculateAmountOfRunAnimation();

            hitFlash.Update();
            animateDude.Update();
            if (wasAliveLastFrame != isAlive)
            {
                //Spawn or respawn happened during last update
                //the render code is in charge of the "visibility" of the 
                //player, so we just need to calculate and add to effects in this section:
                if (isAlive)
                {
                    //the player respawned during this current frame.
                    AddEffect_SpawnAnimation();
                    isDieing = false;
                    iDeathAnimFrame = 0;
                }
                else
                {
                    //death event happened:
                    AddEffect_DeathAnimation();
                }
            }
            UpdateSpawningandDeathanim();

            UpdateBoostSoundCounter();
            UpdateFootstepSoundCounter();

            wasAliveLastFrame = isAlive;
        }

        private void UpdateSpawningandDeathanim()
        {
            if (isSpawning)
            {
                ++iSpawnAnimFrame;
                if (iSpawnAnimFrame > SPAWN_ANIM_FRAMES)
                {
                    //animation has played to conculsion, let it play out...
                    isSpawning = false;
                    iSpawnAnimFrame = 0;
                }
            }//else normal respawn

            if (isDieing)
            {
                //playing death animation:
                ++iDeathAnimFrame;
            }
            else
            {
                //we need to send a message to the character dude
                //animation code to setup to play the normal idle
                //animation flowing from
                animateDude.StopDeathAnimation();
            }
            ShowScoreBoard();
        }


        private void ShowScoreBoard()
        {
            //this code only updates LOCAL user scoreboard
            //other remote users do not perform this update.
            if (!isLocalPlayer)
                return; //don't update the scoreboard when this player object is controlled by a remote computer.

            float scoreboard_alpha = 0f;
            if (isDieing)
            {
                int fade_amount = 10;
                int ever_increasing_hold_time = 70;
                int fade_out_time = ever_increasing_hold_time + 50 + 115;
                scoreboard_alpha = GeneralMathsHelpers.MapTo_FadeIn_Hold_FadeOut(
                    ever_increasing_hold_time,
                    ever_increasing_hold_time + fade_amount, //fade time in
                    fade_out_time - fade_amount, //fade out time
                    fade_out_time, iDeathAnimFrame); //type in modifier
            }

            if (playerSide == SplitscreenPlayer.One_LHS_Della)
                UIRenderer.player1_ScoreboardAlpha = scoreboard_alpha;
            else if (playerSide == SplitscreenPlayer.Two_RHS_Eric)
                UIRenderer.player2_ScoreboardAlpha = scoreboard_alpha;
        }

        private void Respawn()
        {
            isSpawning = true;
            iSpawnAnimFrame = 0;
            isAlive = true; //the render code will detect this change and start the player spawn in animation.
        }



        public Vector3 GetBody_Vector(float forward_amount, float right_amount)
        {

            //same as function in player.
            Matrix r = Matrix.CreateRotationY(renderHeading);
            Vector3 forward = Vector3.Transform(Vector3.Backward, r) * forward_amount;
            Vector3 right = Vector3.Transform(Vector3.Right, r) * right_amount;
            return forward + right;
        }


        private Matrix CalculateGunPositionParticlesMatrixForOtherView()
        {

            //same as "player" class code.
            Matrix matrix = Matrix.CreateRotationY(renderHeading - (float)Math.PI / 2.0f);

            //Location in world:
            Vector3 gun_position = GetBody_Vector(-0.92f, 0.23f);
            gun_position.Y = -0.57f;

            matrix.Translation = renderPosition + gun_position;

            return matrix;

        }

        public void ReturnAllParticles()
        {
            if (emitters_AttachedToGunMuzzle_OtherPlayerView != null)
                emitters_AttachedToGunMuzzle_OtherPlayerView.ReturnAllEmitters();
        }
        public void DrawParticles_WorldView()
        {
            if (emitters_AttachedToGunMuzzle_OtherPlayerView.HaveActiveParticles())
                emitters_AttachedToGunMuzzle_OtherPlayerView.Draw();
        }

        #endregion

        #region Player Uitility get methods (duplicated from player class)

        public Vector3 GetPosition()
        {
            return renderPosition;
        }

        public Vector3 GetPositionFeet()
        {
            return new Vector3(renderPosition.X, renderPosition.Y - 1.7f, renderPosition.Z);
        }

        public Matrix GetWorldPositionMatrix()
        {
            Vector3 pos = renderPosition;
            pos.Y -= 1.7f; 
            Matrix mat = Matrix.CreateRotationY(renderHeading + (float)Math.PI) * Matrix.CreateTranslation(pos);
            return mat;
        }

        public Matrix GetWorldPositionMatrixScaledForOutline(Vector3 view_position)
        {

            float scale_xz = 1.05f;
            float scale_y = 1.02f;
            Vector3 pos = renderPosition;
            float dist = GetScaleForOutline(pos - view_position);
            scale_xz = GeneralMathsHelpers.MapTo(0, 1, 1.05f, 1.8f, dist);
            scale_y = GeneralMathsHelpers.MapTo(0, 1, 1.02f, 1.4f, dist);
            pos.Y -= 1.7f;
            pos.Y -= (1.7f * scale_y - 1.734f) / 2f;
            Matrix mat = Matrix.CreateScale(scale_xz, scale_y, scale_xz) * Matrix.CreateRotationY(renderHeading + (float)Math.PI) * Matrix.CreateTranslation(pos);
            return mat;
        }

        private float GetScaleForOutline(Vector3 dist)
        {
            float result = dist.Length();
            result *= 0.005f;
            if (result > 1f)
            {
                result = 1f;
            }
            return result;
        }

        #endregion

        #region Add visual effects methods

        public void AddEffect_MuzzleFlash()
        {
            //particle effect add emitter to draw.
            emitters_AttachedToGunMuzzle_OtherPlayerView.AddEffect_MuzzleFlashPistol(new Vector3(), GenerateRandom.Float(0.4f, 0.7f) * 0.75f);
        }

        public void AddEffect_PlayerHit()
        {
            hitFlash.Hit();
        }

        public void AddEffect_ShieldState(bool shield_active)
        {
            isShieldEffectOn = shield_active;
        }

        public void AddEffect_XRayState(bool visible_by_xray)
        {
            isVisibleByXRay = visible_by_xray;
        }

        public void AddEffect_DeathAnimation()
        {
            //death consists of 2 parts:
            //1) the normal animation of falling over (DudeAnimate class handles this)
            //2) the "fading spinny thingy" special effect we need to render when player dies.
            if (!isDieing)
            {
                isDieing = true;
                iDeathAnimFrame = 0;
                animateDude.CheckForDeath(0); //this one starts the fall over animation specific to this class.
            }
        }

        public void AddEffect_SpawnAnimation()
        {
            //this code has no "additional" logic for the dude animate class, because
            //we don't use it nor care what it thinks the player is doing.
            //we have our own custom re-spawning animation code.
            if (!isSpawning)
            {
                isSpawning = true;
                iSpawnAnimFrame = 0;
            }
        }

        #endregion

        #region render getter methods
        internal DudeAnimName GetCurrentAnimName()
        {
            //used to determine what animation to render when drawing this player dummy object.
            return animateDude.GetAnimName();
        }

        internal int GetCurrentAnimFrame()
        {
            return animateDude.GetAnimFrame();
        }

        internal float GetHitFlashAmount()
        {
            return hitFlash.GetFlashAmount();
        }

        internal float GetShieldEffectAmount()
        {
            if (!isShieldEffectOn)
                return 0;
            return 1;
        }

        internal bool GetVisibleByXray()
        {
            return isVisibleByXRay;
        }

        #endregion

        #region render method helpers, for calculating textures color comp,

        internal float GetEnvironmentLightAmount()
        {
            float amount = World.Cubes.GetAmbientLightTransferAmountFiltered(renderPosition.X, renderPosition.Y, renderPosition.Z);
            return amount;
        }
        #endregion

        #region animation helper methods

        internal void CalculateAmountOfRunAnimation()
        {
            //used by the render method for animating dude    
            //code is mostly copied and pasted from Player.cs Update() method.
            float run_animation_speed = 0.2f;
            float distance_travelled = 0;
            bool is_player_hoping = false;


            Vector3 distance_travelled_vec = renderPosition - renderPositionLastFrame;
            renderPositionLastFrame = renderPosition;
            distance_travelled_vec.Y = 0; //ignore jet pack movement
            distanceTravelledSinceLastframe = distance_travelled_vec.Length();


            distance_travelled = Math.Min(distanceTravelledSinceLastframe / 2f, run_animation_speed);
            if (isBoostingOrHovering)
                distance_travelled = 0f;
            animateDude.SetDistanceMovedLastFrame(distance_travelled, is_player_hoping);

        }

        public bool CheckRayCollision(ref Ray shotray, float max_range)
        {
            float? intersect = 0f;


            shotray.Intersects(ref hitTestBox, out intersect);
            return intersect != null? ((float)intersect < max_range) : false;
        }

        internal bool IsPlayingSpawnAnimation()
        {
            //used to make sure that no hit testing is done against a spawning in dummy player, 
            //because they are not visible or really alive
            //prevents wierd bugs where you shoot a dummy that is invisible and you do take damage.
            return isSpawning;
        }

        internal int GetSpawnAnimFrame()
        {
            return iSpawnAnimFrame;
        }
        public float GetSpawnAnimProportionComplete()
        {
            return (iSpawnAnimFrame / (float)SPAWN_ANIM_FRAMES);
        }

        internal void SetHurtThisFrame()
        {
            if (isAlive)
            {
                AddEffect_PlayerHit(); //need to trigger player damage effect, its not part of "isAlive" varaible because it can be turned off in levelduration.data
                delaysoundcall_Hurt = true;
            }
        }

        public void SetAliveState(bool is_alive)
        {
            isAlive = is_alive;
        }

        internal bool IsInVulnerable()
        {
            return isShieldEffectOn;
        }

        #endregion

        #region shield graphics helper methods

        private void AddShield()
        {


            int spawn_frame_counter = 0;
            float blue_alpha = 0.4f;

            Vector3 pos_hack = renderPosition;
            pos_hack.Y += -1.7f; //renders around middle of dell (feet = renderposition.Y-1.7f).  //needed for special player only jetpack graphics. 
            blue_alpha += (1 - GeneralMathsHelpers.MapToBetween0And1(0, 17, (float)spawn_frame_counter)) * 0.3f;

            Renderer.zoneRenderer.AddZoneToBeRendered(pos_hack, Color.LightBlue, 0.59f, 1f, 2.6f, blue_alpha);
        }

        internal void DrawShield()
        {
            if (!IsInVulnerable()) //spawn animation over take the shield
                return;

            //replaced old shield graphics which drew at 17frame, with a simple blue transparent sphere
            float blue_alpha = 0.4f;

            Vector3 pos_hack = renderPosition;
            pos_hack.Y += -1.7f; //renders around middle of dell (feet = renderposition.Y-1.7f).  //needed for special player only jetpack graphics. 
            Renderer.zoneRenderer.AddZoneToBeRendered(pos_hack, Color.LightBlue, 0.59f, 1f, 2.6f, blue_alpha);//can't draw directly for this class, it doesn't have access to effectManager.
        }

        #endregion

        #region set skin methods

        public void SetSkin(int character_name)
        {
            if (character_name < 0 || character_name > 3)
            {
                character_name = 0;
            }

            characterSkinName = (CharacterSelectorNames)character_name;
        }

        public void SetSkin(CharacterSelectorNames character_name)
        {
            characterSkinName = character_name;
        }

        public int GetSkinInt()
        {
            return (int)characterSkinName;
        }

        #endregion
    }
}

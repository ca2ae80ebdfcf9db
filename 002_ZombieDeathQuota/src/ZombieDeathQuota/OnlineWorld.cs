/*
 * Holds the shared state of one online match: six player dummies, 64 score zone slots (50 of them
 * given positions), ten spawn points, and a frame counter that drives the intro, the gameplay
 * countdown and the fades. Update runs once per frame. It copies each local player's state into
 * that player's dummy, updates all six dummies, and advances the counter. UpdateScoreZones
 * decides, zone by zone, whether it is contested or captured by one player. PlayerHasFiredShot
 * casts a shot against the cube world and then against other dummies, applying damage only to
 * local players through RegisterHitsAndTakeDamage. Non-host machines pull their counter towards
 * the host's through ReceiveHostsGameplayTimeInFrames.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Graphics;

using LanmeLin;


	
namespace ZombieDeathQuota
{
    /// <summary>
    /// This class collects together all the info needed
    /// for an entire online level - score zones, captured scores
    /// time left, and individual player dummies...etc etc
    /// </summary>
    public class OnlineWorld
    {
        /// <summary>
        /// 9000 frames of play; GetAdjustedCountdownTimer divides the remaining frames by 30 to
        /// show seconds.
        /// </summary>
        public const int NUM_GAMEPLAY_FRAMES_PER_SESSION = 30 * 300;   // Play for 300 seconds
        /// <summary>
        /// Intro length in frames; gameplay time is measured from the end of it, so gameplay frame
        /// 0 is frameCounter 125.
        /// </summary>
        public const int NUM_INTRO_FRAMES_TO_START_OF_GAMEPLAY = 125;




        // Just hard-code the number of score zones now
        private const int MaxNumScoreZones = 64;


        // We know the max number of players ever possible at the moment
        public OnlineWorldPlayerDummy[] PlayersInOnlineWorld;
        /// <summary>
        /// Always holds 64 allocated zones; only the first 50 receive positions from
        /// InitialiseScoreZones, but reset and update loops still cover all 64.
        /// </summary>
        public ScoreZone[] scoreZones;

        /// <summary>
        /// X, Y and Z give a spawn position and W a heading, both already adjusted by
        /// InitialiseSpawnPoints.
        /// </summary>
        public Vector4[] spawnPoints;

        /// <summary>
        /// Counts Update calls since construction or ClearAndResetWorld; it can jump when the
        /// host's frame count is received.
        /// </summary>
        private int frameCounter = 0;

        // NETGAMES17 - for freehold, given time will differ for host to remote, so have
        //      these extra variables to sync
        private int frameCounter_NonHostOffset = 0;

        // Used to record the 'start time' of our level - so we know how long we've been
        // playing on our internal clock, against the ticking level timer...
        private TimeSpan timeAtFrameZero = new TimeSpan();

        /// <summary>
        /// Set to the number of zone positions given (50); the loops in this class use
        /// MaxNumScoreZones instead.
        /// </summary>
        private int numActiveScoreZones;

        #region constructor
        public OnlineWorld()
        {
            frameCounter = 0;
            frameCounter_NonHostOffset = 0;
            timeAtFrameZero = new TimeSpan();
            // The player count of 6 is written out as a literal here and in every player loop
            // below; those loops all depend on this length.
            PlayersInOnlineWorld = new OnlineWorldPlayerDummy[6];
            for (int i = 0; i < 6; i++)
            {
                PlayersInOnlineWorld[i] = new OnlineWorldPlayerDummy();
            }

            // Set the array to the max-size - then fill in as many as we use
            scoreZones = new ScoreZone[MaxNumScoreZones];
            for (int i = 0; i < MaxNumScoreZones; i++)
            {
                scoreZones[i] = new ScoreZone();
            }
            // The zones must be allocated before InitialiseScoreZones, because it calls Initialize
            // on existing objects.
            InitialiseScoreZones();
            InitialiseSpawnPoints();
        }

        #endregion

        /// <summary>
        /// Resets the timers, every dummy and the scoring state of all 64 zones. Zone positions and
        /// spawn points are kept, since those are only set by the constructor.
        /// </summary>
        public void ClearAndResetWorld()
        {
            frameCounter = 0;
            frameCounter_NonHostOffset = 0;
            timeAtFrameZero = new TimeSpan();
            for (int i = 0; i < 6; i++)
            {
                PlayersInOnlineWorld[i].ResetForNewLevel();
            }
            for (int i = 0; i < MaxNumScoreZones; i++)
            {
                scoreZones[i].ClearScoringStateForNewLevel();
            }
        }



        public void ClearSoundDelayHackVariables()
        {
            for (int i = 0; i < 6; i++)
            {
                // Forwards to each of the six dummies; nothing is held at this level.
                PlayersInOnlineWorld[i].ClearSoundDelayHackVariables();
            }

        }



        


        private void InitialiseSpawnPoints()
        {
            Vector4[] test_spawn_positions = new Vector4[10] {

                    // Position     //  Heading at spawn
		            new Vector4(180, 1, 163,    14),
		            new Vector4(177, 1, 103,    38),
		            new Vector4(40, 2, 103,     85),
		            new Vector4(66, 3, 44,      0),
		            new Vector4(99, 20, 57,     23),
		            new Vector4(134, 28, 62,    26),
		            new Vector4(138, 28, 97,    51),
		            new Vector4(164, 18, 34,    61),
		            new Vector4(85, 2, 132,     87),
		            new Vector4(32, 12, 162,    75),
		        
            };

            // Each raw entry is shifted by +0.5 on X and Z and +1.7 on Y, and W is multiplied by
            // 0.06283186. Example: (180, 1, 163, 14) becomes (180.5, 2.7, 163.5, about 0.880).
            spawnPoints = new Vector4[test_spawn_positions.Length];
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                spawnPoints[i] = new Vector4(
                    test_spawn_positions[i].X + 0.5f,
                    test_spawn_positions[i].Y + 1.7f,
                    test_spawn_positions[i].Z + 0.5f,
                    test_spawn_positions[i].W * 0.06283186f
                    );
            }
        }

        private void InitialiseScoreZones()
        {


            // RAILYARDS
            CanvasInt3[] scoreZonePositions = new CanvasInt3[50]
            {
		            new CanvasInt3(92, 3, 167),
		            new CanvasInt3(110, 3, 166),
		            new CanvasInt3(138, 2, 165),
		            new CanvasInt3(156, 6, 147),
		            new CanvasInt3(182, 1, 162),
		            new CanvasInt3(163, 2, 166),
		            new CanvasInt3(175, 2, 135),
		            new CanvasInt3(191, 2, 126),
		            new CanvasInt3(176, 13, 145),
		            new CanvasInt3(175, 12, 86),
		            new CanvasInt3(185, 2, 88),
		            new CanvasInt3(183, 2, 70),
		            new CanvasInt3(188, 1, 53),
		            new CanvasInt3(177, 1, 45),
		            new CanvasInt3(162, 8, 48),
		            new CanvasInt3(155, 2, 32),
		            new CanvasInt3(148, 21, 53),
		            new CanvasInt3(144, 1, 25),
		            new CanvasInt3(126, 2, 35),
		            new CanvasInt3(109, 1, 23),
		            new CanvasInt3(87, 1, 22),
		            new CanvasInt3(55, 4, 38),
		            new CanvasInt3(91, 21, 68),
		            new CanvasInt3(68, 9, 83),
		            new CanvasInt3(29, 1, 65),
		            new CanvasInt3(27, 1, 99),
		            new CanvasInt3(14, 1, 116),
		            new CanvasInt3(38, 2, 133),
		            new CanvasInt3(45, 2, 152),
		            new CanvasInt3(22, 1, 165),
		            new CanvasInt3(88, 14, 133),
		            new CanvasInt3(75, 2, 102),
		            new CanvasInt3(92, 2, 111),
		            new CanvasInt3(112, 4, 118),
		            new CanvasInt3(119, 4, 107),
		            new CanvasInt3(125, 4, 92),
		            new CanvasInt3(103, 15, 84),
		            new CanvasInt3(95, 3, 36),
		            new CanvasInt3(71, 15, 60),
		            new CanvasInt3(73, 3, 160),
		            new CanvasInt3(134, 13, 140),
		            new CanvasInt3(72, 12, 131),
		            new CanvasInt3(23, 2, 140),
		            new CanvasInt3(176, 3, 108),
		            new CanvasInt3(123, 4, 68),
		            new CanvasInt3(153, 3, 96),
		            new CanvasInt3(103, 17, 61),
		            new CanvasInt3(95, 17, 78),
		            new CanvasInt3(58, 1, 173),
		            new CanvasInt3(32, 1, 47)
            };



            // NOTE : The zones can never be unloaded - so pref. to flatten to x50
            numActiveScoreZones = scoreZonePositions.Length;

            // Zones 50 to 63 are never initialised and keep whatever state their constructor gave
            // them.
            for (int i = 0; i < numActiveScoreZones; i++)
            {
                scoreZones[i].Initialize(scoreZonePositions[i]);
            }
        }

        public float LevelIntroTextFadeValue()
        {
            // Passes frame marks 25, 40 and 115 and the intro length 125 to the helper, together
            // with the current frameCounter.
            return GeneralMathsHelpers.MapTo_FadeIn_Hold_FadeOut(25, 40, 115, NUM_INTRO_FRAMES_TO_START_OF_GAMEPLAY, frameCounter);
        }

        public float LevelIntro_HUDFadeInValue()
        {
            // Feeds the 115 to 125 frame window, the end of the intro, to the 0-to-1 mapping
            // helper.
            return GeneralMathsHelpers.MapToBetween0And1(115, 125, frameCounter);
        }


        public bool LevelIntroTextHasFinishedShowing()
        {
            // Becomes true from frameCounter 126 onwards, one frame after gameplay frame 0.
            if (frameCounter > NUM_INTRO_FRAMES_TO_START_OF_GAMEPLAY)
            {
                return true;
            }
            return false;
        }

        #region Game Timer query fns

        public int GetFrameCounter()
        {
            return frameCounter;
        }

        public int GetNumberOfFramesSinceStartOfGameplay()
        {
            // Clamped at zero during the intro: frameCounter 100 gives 0, and 200 gives 75.
            return Math.Max(frameCounter - NUM_INTRO_FRAMES_TO_START_OF_GAMEPLAY, 0);
        }


        public bool HasGameplayTimeRunOut()
        {
            // Becomes true once more than 9000 gameplay frames have passed, that is from
            // frameCounter 9126 onwards.
            if (GetNumberOfFramesSinceStartOfGameplay() > NUM_GAMEPLAY_FRAMES_PER_SESSION)
            {
                return true;
            }

            return false;
        }

        public bool HasGameplayTimeRunOut_AndIsFirstFramePast()
        {
            // True only when the gameplay count is exactly 9001, so callers can react once; if a
            // host resync makes frameCounter skip that value, this never fires.
            if (GetNumberOfFramesSinceStartOfGameplay() == (NUM_GAMEPLAY_FRAMES_PER_SESSION + 1))
            {
                return true;
            }
            return false;
        }

        public int GetAdjustedCountdownTimer()
        {
            int num_frames = GetNumberOfFramesSinceStartOfGameplay();
            // Example: 75 gameplay frames gives 8925 frames left, and integer division gives 297
            // seconds; at the start it shows 300, and after time runs out it stays at 0.
            int frames_left = Math.Max(0, (NUM_GAMEPLAY_FRAMES_PER_SESSION - num_frames));
            return (frames_left / 30);
        }

        #endregion


        public void Update()
        {
            // Update models based on latest xbox info
            UpdateLocalPlayerDummyModels(OnlineMultiplayerManager.sessionMember_FirstLocalPlayer, SplitscreenPlayer.One_LHS_Della);
            // Local dummies must be refreshed before the per-dummy update below, so this frame's
            // update sees current positions.
            UpdateLocalPlayerDummyModels(OnlineMultiplayerManager.sessionMember_SecondLocalPlayer, SplitscreenPlayer.Two_RHS_Eric);

            // Update based on time passed
            for (int i = 0; i < 6; i++)
            {
                PlayersInOnlineWorld[i].Update();
            }

            // Update our counter
            frameCounter++;
            // The offset counter also ticks each frame until ReceiveHostsGameplayTimeInFrames
            // overwrites it with the host's value.
            frameCounter_NonHostOffset++;
        }

        private void UpdateLocalPlayerDummyModels(SessionMember local_player_SessionMember, SplitscreenPlayer player_side)
        {
            Dela local_dela_model = World.delaPlayer1;
            if (player_side == SplitscreenPlayer.Two_RHS_Eric)
            {
                local_dela_model = World.ericPlayer2;
            }
            // A missing session member means no player is on that side of this machine, so that
            // side's dummy is left unchanged.
            if (local_player_SessionMember == null)
            {
                // Not a player on this machine if nothing in Xbox Live
                return;
            }
            int model_index = local_player_SessionMember.dummyModelIndex;
            // The index comes from the session member and goes through GetWorldPlayerDummyModel,
            // which clamps it into 0 to 5.
            OnlineWorldPlayerDummy dummy_model_of_local_player = World.onlineWorld.GetWorldPlayerDummyModel(model_index);
            bool alive = local_dela_model.onlineExtraInfo.IsAlive();
            bool onMap = local_dela_model.onlineExtraInfo.IsOnMap();
            // Hurt and toxic-fume states are always sent as false from here; hurt is set
            // separately through SetHurtThisFrame when a hit is registered.
            bool hurt = false;
            bool invicible = local_dela_model.onlineExtraInfo.IsInvincible();
            bool toxicFumes = false;
            bool jetpack_use = local_dela_model.onlineExtraInfo.IsUsingJetpackToBoostOrHover();

            dummy_model_of_local_player.SetRenderPositionAndHeadingAndVisualStates(
                                                                    (byte)local_player_SessionMember.networkID,
                                                                    true,   // This dummy is a local model
                                                                    player_side,
                                                                    local_dela_model.GetPosition(),
                                                                    local_dela_model.GetBody_Heading(),
                                                                    alive,
                                                                    onMap,
                                                                    hurt,
                                                                    invicible,
                                                                    toxicFumes,
                                                                    jetpack_use
                );

            // Update dummy with character-skin-link later
            dummy_model_of_local_player.SetSkin(local_dela_model.GetPlayerSkin());
        }



        #region catpure zone functions
        public void UpdateScoreZones()
        {
            int num_inside_zone = 0;
            int networkID = 0;
            bool alone_in_zone = false;
            int member_ID_alone_in_zone = 0;
    
            // Every one of the 64 zone slots is checked against all six dummies each call.
            for (int i = 0; i < OnlineWorld.MaxNumScoreZones; i++)
            {
                num_inside_zone = 0;
                alone_in_zone = false;

                scoreZones[i].ResetContestedVariables();

                for (int j = 0; j < 6; j++)
                {
                    Vector3 feet_pos = PlayersInOnlineWorld[j].GetPositionFeet();
                    networkID = PlayersInOnlineWorld[j].sessionMemberID;
                    // The near test counts a player for contesting, while only the stricter inside
                    // test below can make someone a sole capturer.
                    if (scoreZones[i].IsInsideInsideOrNearZone(ref feet_pos))
                    {
                        // Keep a count
                        num_inside_zone++;
                        scoreZones[i].everyoneHasClearContestedZone = false;

                        // Here is where we can change the 'contested' flag as well - if greater than one person in the zone
                        if (num_inside_zone > 1)
                        {
                            // A second player near the zone clears any owner, marks it contested
                            // and cancels a pending sole capture, whatever order the players are
                            // checked in.
                            scoreZones[i].SetZoneOwner_NotHeld();                            
                            scoreZones[i].isContested = true;
                            alone_in_zone = false;
                        }
                        else if (scoreZones[i].IsInsideInsideZone(ref feet_pos))
                        {
                            // Anyone inside the zone...
                            if (!scoreZones[i].IsZoneHeldBy(networkID))
                            {
                                // A capture candidate must be the only player counted so far, be
                                // strictly inside, and not already own the zone. Re-entering a
                                // zone you already hold never triggers a new capture.
                                alone_in_zone = true;
                                member_ID_alone_in_zone = networkID;
                            }
                        }
                    }
                }
                // If no one inside then must be clear
                if (num_inside_zone == 0)
                {
                    scoreZones[i].everyoneHasClearContestedZone = true;
                }
                // And define our single session as the owner
                if (alone_in_zone && !scoreZones[i].isContested)
                {
                    // Example: if A is strictly inside and B is only near, the count reaches 2 and
                    // nobody captures. With A alone, A becomes owner, and the capture and sound
                    // happen only if A is local to this machine.
                    scoreZones[i].SetZoneOwner_Held(member_ID_alone_in_zone);
                    SessionMember captured_by_session_member = OnlineMultiplayerManager.GetSessionMember_OnlyIfLocal(member_ID_alone_in_zone);
                    if(captured_by_session_member != null)
                    {
                        captured_by_session_member.CapturedZone(i);
                        AudioManager.PlaySound(SoundNames.CaptureZone);
                    }

                }
            }
        }

        #endregion



        #region fns for drawing and firing
        public OnlineWorldPlayerDummy GetWorldPlayerDummyModel(int i)
        {
            // Out-of-range indices are clamped rather than rejected: -3 returns dummy 0 and 9
            // returns dummy 5.
            if (i < 0)
            {
                i = 0;
            }
            else if (i >= 6)
            {
                i = 5;
            }
            return PlayersInOnlineWorld[i];
        }

        public void ClearDummyModelForSessionMember(int member_ID)
        {
            for (int i = 0; i < 6; i++)
            {
                // Only the first dummy with a matching ID is reset; if none matches, nothing
                // changes.
                if (PlayersInOnlineWorld[i].sessionMemberID == member_ID)
                {
                    PlayersInOnlineWorld[i].ResetForNewLevel();
                    return;
                }
            }
        }





        public void DrawZones(int player_session_id)
        {
            // This overload does the whole job itself: it clears the queue, queues shields and
            // spawn rings, draws them, then draws particles. The int parameter is not read.
            Renderer.zoneRenderer.ClearAllZonesToBeRendered();
            for (int i = 0; i < 6; i++)
            {
                if (PlayersInOnlineWorld[i].isInUseByPlayer)
                {
                    PlayersInOnlineWorld[i].DrawShield();
                    if (PlayersInOnlineWorld[i].IsPlayingSpawnAnimation())
                    {
                        float animPro = PlayersInOnlineWorld[i].GetSpawnAnimProportionComplete();
                        // The first spawn ring is shown during the first quarter of the animation.
                        // The helper maps 0 to 0.25 onto a radius of 0.3 to 2 and an opacity of
                        // 0.75 to 0, and that opacity is then capped at 0.5.
                        if (animPro <= 0.25f)
                        {
                            float radius1 =
                                GeneralMathsHelpers.MapTo(0f, 0.25f, 0.3f, 2f, animPro);

                            float opacity1 =
                                GeneralMathsHelpers.MapTo(0f, 0.25f, 0.75f, 0f, animPro);

                            if (opacity1 > 0.5f)
                            {
                                opacity1 = 0.5f;
                            }

                            Renderer.zoneRenderer.AddZoneToBeRendered
                                (
                                PlayersInOnlineWorld[i].GetPositionFeet(),
                                Color.LightBlue,
                                0.5f,
                                radius1,
                                (radius1 + 1f),
                                opacity1);
                        }



                        // The second ring runs until 40% of the animation, mapping progress onto a
                        // radius of 0.3 to 3.5. Both rings use an outer radius one unit larger
                        // than the inner.
                        if (animPro <= 0.4f)
                        {
                            float radius2 =
                                GeneralMathsHelpers.MapTo(0f, 0.4f, 0.3f, 3.5f, animPro);

                            float opacity2 =
                                GeneralMathsHelpers.MapTo(0f, 0.4f, 0.5f, 1f, animPro);

                            float opacity3 =
                                GeneralMathsHelpers.MapTo(0f, 0.4f, 0.25f, 0f, animPro);

                            Renderer.zoneRenderer.AddZoneToBeRendered
                                (
                                PlayersInOnlineWorld[i].GetPositionFeet(),
                                Color.LightBlue,
                                opacity2,
                                radius2,
                                (radius2 + 1f),
                                opacity3);
                        }
                    }
                }
            }
            Renderer.zoneRenderer.Draw(World.ViewProjectionMatrix);

            for (int i = 0; i < 6; i++)
            {
                if (PlayersInOnlineWorld[i].isInUseByPlayer)
                {
                    PlayersInOnlineWorld[i].DrawParticles_WorldView();
                }
            }
        }

        /// <summary>
        /// Draws whatever is already queued in the zone renderer, without clearing or adding; it
        /// pairs with DrawZonesSetUp, which does the queuing.
        /// </summary>
        public void DrawZones()
        {
            Renderer.zoneRenderer.Draw(World.ViewProjectionMatrix);

            for (int i = 0; i < 6; i++)
            {
                if (PlayersInOnlineWorld[i].isInUseByPlayer)
                {
                    PlayersInOnlineWorld[i].DrawParticles_WorldView();
                }
            }
        }


        /// <summary>
        /// Queues shields and spawn rings with the same figures as DrawZones(int), but neither
        /// clears the renderer's queue first nor draws.
        /// </summary>
        public void DrawZonesSetUp()
        {
            for (int i = 0; i < 6; i++)
            {
                if (PlayersInOnlineWorld[i].isInUseByPlayer)
                {
                    PlayersInOnlineWorld[i].DrawShield();

                    if (PlayersInOnlineWorld[i].IsPlayingSpawnAnimation())
                    {
                        float animPro = PlayersInOnlineWorld[i].GetSpawnAnimProportionComplete();
                        if (animPro <= 0.25f)
                        {
                            float radius1 =
                                GeneralMathsHelpers.MapTo(0f, 0.25f, 0.3f, 2f, animPro);

                            float opacity1 =
                                GeneralMathsHelpers.MapTo(0f, 0.25f, 0.75f, 0f, animPro);

                            if (opacity1 > 0.5f)
                            {
                                opacity1 = 0.5f;
                            }

                            Renderer.zoneRenderer.AddZoneToBeRendered
                                (
                                PlayersInOnlineWorld[i].GetPositionFeet(),
                                Color.LightBlue,
                                0.5f,
                                radius1,
                                (radius1 + 1f),
                                opacity1);
                        }



                        if (animPro <= 0.4f)
                        {
                            float radius2 =
                                GeneralMathsHelpers.MapTo(0f, 0.4f, 0.3f, 3.5f, animPro);

                            float opacity2 =
                                GeneralMathsHelpers.MapTo(0f, 0.4f, 0.5f, 1f, animPro);

                            float opacity3 =
                                GeneralMathsHelpers.MapTo(0f, 0.4f, 0.25f, 0f, animPro);

                            Renderer.zoneRenderer.AddZoneToBeRendered
                                (
                                PlayersInOnlineWorld[i].GetPositionFeet(),
                                Color.LightBlue,
                                opacity2,
                                radius2,
                                (radius2 + 1f),
                                opacity3);
                        }
                    }
                }
            }
        }

        public string GetOnlineGameModeNameString()
        {
            // A fixed name; this class has no other mode.
            return "Versus All";
        }


        public void PlayerHasFiredShot(Dela character_player, Ray bullet_ray)
        {
            if (character_player == null)
            {
                return;
            }
            SplitscreenPlayer firing_player = character_player.playerNameAndView;

            SessionMember firing_sessionMember = character_player.GetCharactersSessionMember();
            // If the shooter has no session member, kills are credited to ID 0.
            int firing_sessionMember_ID = 0;
            if (firing_sessionMember != null)
            {
                firing_sessionMember_ID = firing_sessionMember.networkID;
            }

            float bullet_length = 100.0f;
            // The ray is cast from 0.1 to 100 units; on a cube hit, the shot is shortened to the
            // hit distance, so players behind cubes are not tested as hit.
            CDSnappingCollision collision = World.Cubes.CD_CastRay(ref bullet_ray, 0.1f, bullet_length);
            if (collision.haveValidSelectedCube)
            {
                Vector3 point_collision_minus_ray = collision.collisionPoint - bullet_ray.Position;
                bullet_length = point_collision_minus_ray.Length();
            }

            float length_to_player = 0.0f;
            for (int i = 0; i < 6; i++)
            {
                OnlineWorldPlayerDummy dummy_i = GetWorldPlayerDummyModel(i);
                if (dummy_i.isInUseByPlayer)
                {
                    // Skips only this machine's own dummy on the shooter's side. Remote dummies
                    // and the other local splitscreen player can both be hit.
                    if((!dummy_i.isLocalPlayer)||(dummy_i.playerSide != firing_player))
                    {

                        // Going to assume if there isn't a live player then no point sending out a trace
                        length_to_player = (dummy_i.GetPosition() - character_player.GetPosition()).Length();
                        // The hit box is resized by its distance from the shooter before the ray
                        // test.
                        dummy_i.UpdateBoundingHitBox(length_to_player);
                        // The loop does not stop at the first hit, so every vulnerable dummy along
                        // the shortened ray within range counts as hit.
                        if (dummy_i.CheckRayCollision(ref bullet_ray, bullet_length) && !dummy_i.IsInVulnerable())
                        {
                            // If we let the non-local player fire a shot that causes damage, then
                            // it gets a conflicted damage message re who died in the end.

                            // So only let the local player do shooting/firing stuff, THEN send
                            // messages if their shots succeed.

                            // Only let the local player do firing (stops multiple impact shot sounds too)
                            character_player.onlineExtraInfo.LogMessage_HaveShotAnotherPlayer(dummy_i.sessionMemberID);

                            SessionMember hit_sessionMember = OnlineMultiplayerManager.GetSessionMember(dummy_i.sessionMemberID);
                            if (hit_sessionMember != null)
                            {
                                // The health shown is the victim's current health minus one
                                // gunshot's damage, because the actual damage is not applied here
                                // for remote victims.
                                UIRenderer.Activate_VictimBoard(
                                    character_player.playerNameAndView,
                                    dummy_i.sessionMemberID,
                                    hit_sessionMember.gamertagName,
                                    hit_sessionMember.GetHealth() - DellaOnlineExtra.Damage_Gunshot_0_to_1(),
                                    hit_sessionMember.CalculatePlayerScore()
                                    );
                            }

                            // Don't update the remote dummy model - as this causes conflicted messages.
                            if (dummy_i.isLocalPlayer)
                            {
                                // Damage is applied directly only when the victim is local; remote
                                // victims are reached through the logged message instead.
                                if (dummy_i.playerSide == SplitscreenPlayer.One_LHS_Della)
                                {
                                    RegisterHitsAndTakeDamage(World.delaPlayer1, dummy_i, firing_sessionMember_ID);
                                }
                                else if (dummy_i.playerSide == SplitscreenPlayer.Two_RHS_Eric)
                                {
                                    RegisterHitsAndTakeDamage(World.ericPlayer2, dummy_i, firing_sessionMember_ID);
                                }
                            }
                        }
                    }
                }
            }
        }

        public void RegisterHitsAndTakeDamage(Dela hurtPlayer, OnlineWorldPlayerDummy dummyOfHurtPlayer, int firingPlayers_ID)
        {
            dummyOfHurtPlayer.SetHurtThisFrame();

            // Alive is sampled before TakeDamage, so the hit message and the death handling below
            // fire only on a change from alive.
            bool wasAlive = hurtPlayer.onlineExtraInfo.IsAlive();
            hurtPlayer.onlineExtraInfo.TakeDamage();

            if (wasAlive)
            {
                hurtPlayer.healthWeaponsAndItems.Message_DelaHasBeenHit_OnlinePlayerVersion();
            }

            bool room_for_still_alive = hurtPlayer.onlineExtraInfo.IsAlive();
            // The dummy mirrors the post-damage state every time, even when the player was already
            // dead.
            dummyOfHurtPlayer.SetAliveState(room_for_still_alive);
            if (!room_for_still_alive)
            {
                if (wasAlive)
                {
                    // This player just died - play death sound in dela classes                            
                    hurtPlayer.healthWeaponsAndItems.Message_DelaHasDied_OnlinePlayerVersion();

                    // Let the gamertag and score know they died - and who killed them
                    hurtPlayer.onlineExtraInfo.SetWeJustDiedReceiveKillerID(firingPlayers_ID);

                    // PROBLEM - as alive state is 'multiply called', so only want to 
                    // increase the death count/scores if we've been called with the old state being
                    // a living player (ie local players might get hit multiple times by the networked dude...)
                    SessionMember hurt_player_sessionMember = hurtPlayer.GetCharactersSessionMember();
                    if (hurt_player_sessionMember != null)
                    {
                        // Death count and killer bookkeeping run once per death, because this
                        // block needs the alive-to-dead change.
                        hurt_player_sessionMember.LocalPlayerUpdate_DeathCountIncreaseKillerID
                            (firingPlayers_ID);
                    }
                    SessionMember killers_sessionMember = OnlineMultiplayerManager.GetSessionMember(firingPlayers_ID);
                    if (killers_sessionMember != null)
                    {
                        if (killers_sessionMember.isLocalPlayer)
                        {
                            // Kills are incremented only for a local killer; a remote killer's
                            // kill count is not changed here.
                            killers_sessionMember.playerKills++; // MUST GO BEFORE 'SCORE CALCULATION' for local players...
                        }

                        // NETGAMES17 - add a garbage message here, so we can show who killed who on screen
                        if (hurt_player_sessionMember != null)
                        {
                            UIRenderer.AddInfoBoard_DeathBoard(
                                killers_sessionMember.gamertagName,
                                killers_sessionMember.networkID,
                                hurt_player_sessionMember.gamertagName,
                                hurt_player_sessionMember.networkID
                            );
                        }
                    }
                }
            }
        }


        public void CheckForDeathOnLocalVsLocalPlayer_CheckForDeathOn(SplitscreenPlayer hurt_player_side)
        {
            // Make sure both local players exist, then select the shooter (the person that isn't hurt)
            if (OnlineMultiplayerManager.sessionMember_FirstLocalPlayer == null) { return; }
            if (OnlineMultiplayerManager.sessionMember_SecondLocalPlayer == null) { return; }
        
            // With both locals present, the side picks which one is the killer and which is the
            // victim. The defaults cover a side that matches neither branch.
            SessionMember killers_sessionMember = OnlineMultiplayerManager.sessionMember_FirstLocalPlayer;
            SessionMember hurt_sessionMember = OnlineMultiplayerManager.sessionMember_SecondLocalPlayer;
            Dela hurtPlayer = World.delaPlayer1;

            if (hurt_player_side == SplitscreenPlayer.One_LHS_Della)
            {
                killers_sessionMember = OnlineMultiplayerManager.sessionMember_SecondLocalPlayer;
                hurt_sessionMember = OnlineMultiplayerManager.sessionMember_FirstLocalPlayer;
                hurtPlayer = World.delaPlayer1;
            }
            else if (hurt_player_side == SplitscreenPlayer.Two_RHS_Eric)
            {
                killers_sessionMember = OnlineMultiplayerManager.sessionMember_FirstLocalPlayer;
                hurt_sessionMember = OnlineMultiplayerManager.sessionMember_SecondLocalPlayer;
                hurtPlayer = World.ericPlayer2;
            }

            bool i_am_alive = hurtPlayer.onlineExtraInfo.IsAlive();
            // Only posts the death board; death counts and kills are not touched here.
            if (!i_am_alive)
            {
                // NETGAMES17 - add a garbage message here, so we can show who killed who on screen
                UIRenderer.AddInfoBoard_DeathBoard(
                    killers_sessionMember.gamertagName,
                    killers_sessionMember.networkID,
                    hurt_sessionMember.gamertagName,
                    hurt_sessionMember.networkID
                );
            }

        }
        #endregion

        #region spawn point query functions

        public Vector4 GetSpawnPoint_Random()
        {
            // The random index goes through GetSpawnPoint, so any out-of-range value from the
            // generator falls back to spawn 0.
            return GetSpawnPoint(GenerateRandom.Integer(spawnPoints.Length));
        }
        public Vector4 GetSpawnPoint(int i)
        {
            // Invalid indices fall back to spawn 0 rather than wrapping: 12 returns spawn 0.
            if ((i < 0) || (i >= spawnPoints.Length))
            {
                i = 0;
            }
            return spawnPoints[i];
        }
        public Vector4 GetSpawnPoint_CycleIndexIfInvalid(int i)
        {

            // Negative indices are mirrored and then wrapped: -13 becomes 13, which is spawn 3,
            // and 27 is spawn 7. In an unchecked context, int.MinValue stays negative after
            // negation, gives -8 after the modulo, and the check below turns that into 0.
            if (i < 0) { i = -i; }
            i = i % spawnPoints.Length;

            if (i <= 0) { i = 0; }
            else if (i >= spawnPoints.Length) { i = spawnPoints.Length - 1; }

            return spawnPoints[i];
        }
        #endregion

        internal void ReceiveHostsGameplayTimeInFrames(int gameplay_frames)
        {
            frameCounter_NonHostOffset = gameplay_frames;
            // A 30-frame dead band, one second at 30 frames per second, stops small drift from
            // causing snaps. Local 500 against host 540 snaps to 540, while local 520 is kept.
            if (frameCounter > (frameCounter_NonHostOffset + 30) ||
                (frameCounter < (frameCounter_NonHostOffset - 30)))
            {
                // Only move if we want to...
                if (frameCounter_NonHostOffset > 0)
                {
                    frameCounter = frameCounter_NonHostOffset;
                }
            }
        }
    }
}

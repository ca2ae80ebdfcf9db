/*
 * Runs the end-of-level evacuation helicopter. Each frame Update waits until the world reports the
 * co-op evacuation requirements met. It then picks the evac point nearest player one, starts the
 * flare and helicopter audio, and flies the helicopter in along a curved approach over
 * secondsToEvacPoint seconds. Position comes from a frame counter mapped through two XNA curves
 * and rotated by the chosen point's heading, plus a hover bobble and, once everyone is aboard, a
 * steady climb. Four hanging points are re-transformed each frame. PlayerIsBoarding assigns a
 * boarding character to the nearest point, and the per-player blenders then pin aboard characters
 * to it. Update also sets the helicopter volume and the HUD pointer angles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System;
using Microsoft.Xna.Framework.Input;
using LanmeLin;
using ZDQContentPipelineFiles;

namespace ZombieDeathQuota
{
    public class EvacHelicopter
    {
        bool isEvacuationActive;

        private const int NumHangingPoints = 4;

        //----heli position---
        Vector3 heliPosition = new Vector3();
        float heliHeading;
        float heliPitch;
        /// <summary>
        /// Frames since the evacuation became active; it keeps counting after boarding and drives
        /// the bobble phase.
        /// </summary>
        int counterSinceActive;
        /// <summary>
        /// Follows counterSinceActive only while someone is still to board, then freezes, which
        /// holds the approach curve at its final point while the climb is added.
        /// </summary>
        int counterSinceActiveUntilPickup;

        Vector3 evacPoint;
        Vector3[] possibleEvacPoints;   //Possible evac points
        /// <summary>
        /// Parallel to possibleEvacPoints: index i of one belongs to index i of the other.
        /// </summary>
        float[] possibleEvacPointsHelicopterHeadings;   //Possible evac points helicopter heading to go downwind when landing we do not want circling the landing area

        //------- eval curves ---------------------------------
        Curve flightPathCurve;
        /// <summary>
        /// Reshapes the reversed time before the path curve: inputs up to 0.19 give at most 0.05,
        /// so the final stretch of the approach covers little distance.
        /// </summary>
        Curve flightPathRemapCurve;
        /// <summary>
        /// Latched true once approach time reaches its end; it gates the bobble and the HUD
        /// pointer, and only ResetForNewLevel clears it.
        /// </summary>
        bool hoveringAtPickPlace;


        int secondsToEvacPoint;

        /// <summary>
        /// Z position from the previous frame, used to derive pitch from the per-frame Z change.
        /// </summary>
        private float last_position;

        /// <summary>
        /// Distance from player one to the helicopter; it starts at 10000, far beyond the 800 used
        /// for the volume fall-off.
        /// </summary>
        float distanceFromDela;
        public float rough_angle_to_Dela;
        public float rough_angle_to_Eric;


        /// <summary>
        /// Height climbed since everyone boarded, growing by 0.15 per frame.
        /// </summary>
        float evacAscendPlayersAboard = 0;
        int framesSincePlayersAboard = 0;


        /// <summary>
        /// Hanging points in helicopter space, with their world positions for the current frame in
        /// the array below.
        /// </summary>
        Vector3[] hangpoints_local;
        Vector3[] hangpoints_transformed;

        EvacHeliHangingPointBlender player1_HangBlender;
        EvacHeliHangingPointBlender player2_HangBlender;

        /// <summary>
        /// Index taken by the last boarding character; while needToExclude is set,
        /// FindClosestHangingPoint skips it so the next character gets a different point.
        /// </summary>
        private int iExcludeHangingPointFromSearch;
        private bool needToExclude;

        public EvacHelicopter()
        {
            flightPathCurve = CurveHelpers.CreateCurveFromString(
              CurveLoopType.Constant, CurveLoopType.Constant,
              new CurveKey(0.0f, 0.0f, 0.0f, 0.2f)
              , new CurveKey(0.01f, 0.2f, 0.05f, 0.5f)
              , new CurveKey(0.17f, 0.55f, 0.13f, 0.67f)
              , new CurveKey(1.0f, 1.0f, 0.45f, 0.0f)
             );

            flightPathRemapCurve = CurveHelpers.CreateCurveFromString(
              CurveLoopType.Constant, CurveLoopType.Constant,
              new CurveKey(0.0f, 0.0f, 0.0f, 0.01f)
              , new CurveKey(0.09f, 0.01f, 0.01f, 0.04f)
              , new CurveKey(0.19f, 0.05f, 0.04f, 0.95f)
              , new CurveKey(1.0f, 1.0f, 0.95f, 0.0f)
             );

            // Smooth tangents replace the ones given in the keys, so only the key positions shape
            // these curves.
            flightPathCurve.ComputeTangents(CurveTangent.Smooth);
            flightPathRemapCurve.ComputeTangents(CurveTangent.Smooth);

            // Each evac point sits 5 units above the ground height listed for it.
            float HELI_HEIGHT_OFFSET = 5;
            possibleEvacPoints = new Vector3[] {
                new Vector3(22, 1+HELI_HEIGHT_OFFSET, 122),
                new Vector3(122, 8+HELI_HEIGHT_OFFSET, 8),
                new Vector3(102, 1+HELI_HEIGHT_OFFSET, 184),
                new Vector3(186, 1+HELI_HEIGHT_OFFSET, 136)};
            possibleEvacPointsHelicopterHeadings = new float[] { (float)Math.PI * 1.50f, (float)Math.PI, 0f, (float)Math.PI * 0.5f };

            player1_HangBlender = new EvacHeliHangingPointBlender(SplitscreenPlayer.One_LHS_Della);
            player2_HangBlender = new EvacHeliHangingPointBlender(SplitscreenPlayer.Two_RHS_Eric);

            hangpoints_local = new Vector3[NumHangingPoints];
            hangpoints_transformed = new Vector3[NumHangingPoints];

            // The local points must exist before ResetForNewLevel transforms them.
            InitialiseHangingPoints();
            ResetForNewLevel();
        }

        private void InitialiseHangingPoints()
        {
            // The points hang 2.037 below the helicopter origin as two pairs either side of local
            // Z = 0; indices 0 and 2 share one X offset, and indices 1 and 3 share the other.
            float height  = -2.037f;
            float disp_z1 =  1.285f;
            float disp_z2 = -1.36f;
            float disp_x  =  0.08f;

            hangpoints_local[0] = new Vector3(disp_z2, height, disp_z1);
            hangpoints_local[1] = new Vector3(disp_x , height, disp_z1);
            hangpoints_local[2] = new Vector3(disp_z2, height, -disp_z1);
            hangpoints_local[3] = new Vector3(disp_x , height, -disp_z1);
        }

        public void ResetForNewLevel()
        {
            isEvacuationActive = false;

            heliPosition = new Vector3();
            evacAscendPlayersAboard = 0;
            framesSincePlayersAboard = 0;

            heliHeading = 4f;   //note: arbitary - A.I. should decide which evac point will be useat the start of the level.
            heliPitch = 0;
            counterSinceActive = 0;
            counterSinceActiveUntilPickup = 0;

            evacPoint = new Vector3();
            hoveringAtPickPlace = false;
            secondsToEvacPoint = 30; //secs
            last_position = 0;

            distanceFromDela = 10000;
            rough_angle_to_Dela = 0;
            rough_angle_to_Eric = 0;

            evacPoint = new Vector3(16f, 6f, 78f);	//note: Update will place it at the right spot when it becomes active
            player1_HangBlender.Reset();
            player2_HangBlender.Reset();
            iExcludeHangingPointFromSearch = 0;
            needToExclude = false;

            TransfromHangingPoints(); //could do this only when we need it
        }

        /// <summary>
        /// Distances are measured from player one's position flattened to Y = 0, while the evac
        /// points keep their heights. On a tie the earlier index wins because of the strict
        /// comparison. If every point is farther than 10000, index 0 is chosen.
        /// </summary>
        private void FindClosestEvacPoint()
        {
            float closest_distance = 10000.0f;
            int iClosestEvacPoint = 0;
            float dist = 0.0f;

            Vector3 AIPos = World.AI_PlayerOne_Info_GetPlayerPos();
            AIPos.Y = 0.0f;

            for (int i = 0; i < possibleEvacPoints.Length; i++)
            {
                dist = Vector3.Distance(possibleEvacPoints[i], AIPos);
                if (dist < closest_distance)
                {
                    closest_distance = dist;
                    iClosestEvacPoint = i;

                }
            }

            evacPoint = possibleEvacPoints[iClosestEvacPoint];
            heliHeading = possibleEvacPointsHelicopterHeadings[iClosestEvacPoint];
        }


        public bool IsVisible()
        {
            return isEvacuationActive;
        }

        public float GetHeading()
        {
            return heliHeading;
        }
        public float GetPitch()
        {
            return heliPitch;
        }


        public Vector3 GetPosition()
        {
            return heliPosition;
        }



        private void EvacuationHasJustStartedHelicopterEnRoute()
        {
            // Runs once, on the frame the evacuation becomes active; the evac point and heading
            // chosen here stay fixed for the whole flight.
            FindClosestEvacPoint();

            AudioManager.PlaySound(SoundNames.EvacFlare); 
            AudioManager.PlayMusic3D(MusicNames.Helicopter, heliPosition);
            World.aiMasterBrain.ReceiveMessage_EvacuationHasJustStartedHelicopterEnRoute();

        }

       


        // Update the current eval position
        public void Update()
        {
            // Polls the world requirement each frame until it first passes; after that the flag
            // stays set until ResetForNewLevel.
            if (isEvacuationActive == false)
            {
                isEvacuationActive = World.HaveHelicopterEvacuationRequirementsBeenMet_TwoPlayerCoop();

                if (isEvacuationActive == true)
                {
                    EvacuationHasJustStartedHelicopterEnRoute();
                }
           }

            if (isEvacuationActive == false)
            {
                return;
            }

            CalculatePosition();

            //-----audio------
            AudioManager.UpdateMusic3D(MusicNames.Helicopter, heliPosition);
            // Volume is the inverse of player one's distance mapped over 10..800, so it is loudest
            // close to the helicopter.
            float vol = 1 - GeneralMathsHelpers.MapToBetween0And1(10, 800, distanceFromDela);
            AudioManager.SetHelicopterVolume(GeneralMathsHelpers.MapTo(0, 1, 0, 1, vol));

            counterSinceActive++;

            // This runs after CalculatePosition, so the curve position uses the counter from the
            // previous frame.
            if (ArePlayersAboard() == false)
            {
                counterSinceActiveUntilPickup = counterSinceActive;
            }

            MoveCharactersToHangingPositions();

            CalculateHelicopterHUDHelperPointer();
        }

        /// <summary>
        /// Assigns the boarding character a hanging point and tells World the evacuation succeeded
        /// once ArePlayersAboard agrees; the aboard flags are read from the characters and are not
        /// set here.
        /// </summary>
        public void PlayerIsBoarding(SplitscreenPlayer character_name, Vector3 character_position)
        {
            DetermineClosestHangingPosition(character_name, character_position);

            // FINISH LEVEL
            if (ArePlayersAboard() == true)
            {
                World.Message_EvacuationSuccessful();
            }

        
        }

        private void MoveCharactersToHangingPositions()
        {
            // Each blender supplies the hang point index and the blended position;
            // MoveCharacterToHangingPosition applies it only to characters whose aboard flag is
            // set.
            MoveCharacterToHangingPosition(World.delaPlayer1, player1_HangBlender.CalculateHangingPosition(hangpoints_transformed[player1_HangBlender.iHangPoint]));
            MoveCharacterToHangingPosition(World.ericPlayer2, player2_HangBlender.CalculateHangingPosition(hangpoints_transformed[player2_HangBlender.iHangPoint]));
        }

        private void DetermineClosestHangingPosition(SplitscreenPlayer character_name, Vector3 character_position)
        {
            int iClosestHangPoint = FindClosestHangingPoint(character_position);

            // The chosen point is reserved so the other character's search picks a different one;
            // only one point is reserved at a time.
            iExcludeHangingPointFromSearch = iClosestHangPoint;
            needToExclude = true;

            if (character_name == SplitscreenPlayer.One_LHS_Della)
            {
                player1_HangBlender.StartBlending(character_position, iClosestHangPoint);
            }
            else
            {
                player2_HangBlender.StartBlending(character_position, iClosestHangPoint);
            }
        }

        private void MoveCharacterToHangingPosition(Dela player_character, Vector3 world_hanging_point)
        {
            if (player_character.evacuationSuccessOnBoardHeli == true)
            {
                Vector3 pos = world_hanging_point;
                pos += GetCharacterArmHangOffset();

                player_character.SetPosition(pos);
            }
        }

        private Vector3 GetCharacterArmHangOffset()
        {
            Vector3 offset = new Vector3();
            offset.X = 0.0f;
            // Lowers the character 0.33 below the hanging point.
            offset.Y = -0.33f;
            offset.Z = -0;

            return offset;
        }

        private void CalculateHelicopterHUDHelperPointer()
        {
            //CalculateAngleToHeli
            rough_angle_to_Dela = 0;
            // If CalculateAngle reports true, the angle is made relative to the character's body
            // heading, wrapped, and shifted by π; otherwise that step is skipped.
            bool you_can_see = AIHelpers.CalculateAngle(World.delaPlayer1.GetPosition(), heliPosition, 8.0f, ref rough_angle_to_Dela);
            if (you_can_see == true)
            {
                rough_angle_to_Dela = GeneralMathsHelpers.WrapAngle(rough_angle_to_Dela - World.delaPlayer1.GetBody_Heading()) - (float)Math.PI;
            }

            if (World.IsTwoPlayerGame() == true)
            {
                rough_angle_to_Eric = 0;
                you_can_see = AIHelpers.CalculateAngle(World.ericPlayer2.GetPosition(), heliPosition, 8.0f, ref rough_angle_to_Eric);
                if (you_can_see == true)
                {
                    rough_angle_to_Eric = GeneralMathsHelpers.WrapAngle(rough_angle_to_Eric - World.ericPlayer2.GetBody_Heading()) - (float)Math.PI;
                }
            }
        }

        /// <summary>
        /// Returns true with the player's relative angle only when the evacuation is active, the
        /// helicopter is hovering at the evac point, and the angle's magnitude exceeds the
        /// tolerance; otherwise it returns false with angle 0. Example: a tolerance of 0.5 and an
        /// angle of −0.3 hide the pointer.
        /// </summary>
        public bool HUDShouldWeDrawHeliPointer(ref float angle_to_heli, float angle_diff_tolerance, SplitscreenPlayer player_view)
        {
            float player_angle_to_heli = (player_view == SplitscreenPlayer.One_LHS_Della) ? rough_angle_to_Dela : rough_angle_to_Eric;

            bool output_tolerancePassed = Math.Abs(player_angle_to_heli) > angle_diff_tolerance;

            if (isEvacuationActive == true)
            {
                if (output_tolerancePassed == true)
                {
                    if ( IsAtEvacPoint() == true)
                    {
                        angle_to_heli = player_angle_to_heli;
                        return true;
                    }
                }
            }

            angle_to_heli = 0;
            return false;
        }


        private void PlayHelicopterSound()
        {
            int playAudioEveryFrames = 24;
            bool OnFrameToPlaySoundOn = (counterSinceActive % playAudioEveryFrames) == 0;

        }

        private void CalculatePosition()
        {
            // The climb starts only after everyone is aboard; framesSincePlayersAboard also fades
            // out the bobble.
            if (ArePlayersAboard() == true)
            {
                evacAscendPlayersAboard += 0.15f;

                framesSincePlayersAboard++;
            }

            // Order matters: the hanging points are transformed from the final position, including
            // the bobble and the climb, before the blenders update and before Update moves the
            // characters to them.
            heliPosition = GetCurvePosition();
            heliPosition.Y += GetHoverBobble();
            heliPosition.Y += evacAscendPlayersAboard;

            TransfromHangingPoints(); //could do this only when we need it

            player1_HangBlender.Update();
            player2_HangBlender.Update();

            float diff = Math.Abs(heliPosition.Z - last_position);
            // Pitch depends only on the per-frame change in Z, scaled by 0.4 after mapping over
            // 0..1.
            heliPitch = 0.4f * GeneralMathsHelpers.MapToBetween0And1(0, 1, diff);
             
            last_position = heliPosition.Z;

            distanceFromDela = Vector3.Distance(World.AI_PlayerOne_Info_GetPlayerPos(), heliPosition);
        }

        /// <summary>
        /// In single player only player one counts; otherwise both flags must be set.
        /// </summary>
        private bool ArePlayersAboard()
        {
            bool player1 = World.delaPlayer1.evacuationSuccessOnBoardHeli;
            bool player2 = World.ericPlayer2.evacuationSuccessOnBoardHeli;

            if (World.IsSinglePlayerGame() == true)
            {
                return player1;
            }
            else
            {
                if (player1 == true)
                {
                    return player2;
                }
               
                return false;
            }
        }

        private Vector3 GetCurvePosition()
        {
            // Progress is reversed so the flight starts at the far end. The local offset is height
            // x*150 and −t*700 along Z, rotated by the heading and added to the evac point.
            // Example: at the start t = 1 gives x = 1, so 150 up and 700 back; at the end both are
            // 0, on the evac point.
            float t = 1.0f - GetTFrom_counterSinceActiveUntilPickup();
            t = flightPathRemapCurve.Evaluate(t);
            float x = flightPathCurve.Evaluate(t);

            float horizontal_range_m = 150;
            float vertical_range_m = 700;

            Vector3 result_pos = new Vector3(0, x * horizontal_range_m, -t * vertical_range_m);

            result_pos = Vector3.Transform(result_pos, Matrix.CreateRotationY(heliHeading));

            return evacPoint + result_pos;


        }

        private float GetT()
        {
            float t = (float)counterSinceActive / ((float)30 * (float)secondsToEvacPoint);

            if (t < 0.0f)
            {
                t = 0.0f;
            }
            else if (t > 1.0f)
            {
                t = 1.0f;
                hoveringAtPickPlace = true;
            }

            return t;
        }

        private float GetTFrom_counterSinceActiveUntilPickup()
        {
            // Assumes 30 updates per second: with 30 seconds, t reaches 1 after 900 frames, clamps
            // there and latches hoveringAtPickPlace.
            float t = (float)counterSinceActiveUntilPickup / ((float)30 * (float)secondsToEvacPoint);

            if (t < 0.0f)
            {
                t = 0.0f;
            }
            else if (t > 1.0f)
            {
                t = 1.0f;
                hoveringAtPickPlace = true;
            }

            return t;
        }

        public bool IsAtEvacPoint()
        {
            return hoveringAtPickPlace;
        }

        private float GetHoverBobble()
        {
            if (hoveringAtPickPlace == false)
            {
                return 0;
            }
            float t = (float)counterSinceActive / ((float)30 * (float)secondsToEvacPoint);
            float t_normalised_time_to_evac = t - 1.0f; // [0.0 .. 1.0]


            // After arrival the phase input grows by 50/900 per frame, giving a sine period of
            // about 113 frames with an amplitude of 0.4.
            float wobble_speed = (t_normalised_time_to_evac * 50.0f) % (2.0f * (float)Math.PI);

            float wobble = (float)Math.Sin(wobble_speed) * -0.4f;

            wobble *= ReduceHelicopterWobbleAsWeLiftOff();

            return wobble;
        }

        /// <summary>
        /// Scales the bobble down over the first 15 frames after boarding, from 1 to 0.05 at frame
        /// 15.
        /// </summary>
        public float ReduceHelicopterWobbleAsWeLiftOff()
        {
            float reduce = 1.0f - (GeneralMathsHelpers.MapToBetween0And1(0, 15, framesSincePlayersAboard) * 0.95f);
            return reduce;
            
        }
        private const float jumpDetectionRangeRadius = 3.0f;
        private const float jumpDetectionRangeHeight = 2.5f;
        

        /// <summary>
        /// Cylinder test: horizontal distance under 3 (compared squared against 9), and the
        /// helicopter between 0.3 below and 2.5 above the position.
        /// </summary>
        public bool Dela_IsWithinJumpReach(Vector3 pos)
        {
            float R = jumpDetectionRangeRadius;
            float H = jumpDetectionRangeHeight;

            float dist_2D = new Vector3(pos.X - heliPosition.X, 0.0f, pos.Z - heliPosition.Z).LengthSquared();
            bool within_R = dist_2D < (R * R);

            bool within_H = heliPosition.Y - pos.Y < H && heliPosition.Y - pos.Y > -0.3f;
            if (within_R == true)
            {
                return within_H;
            }
            
            return false;
            
        }

        public int GetNumberOfFramesActive()
        {
            return counterSinceActive;
        }

        private void TransfromHangingPoints()
        {
            // Rotates by the heading plus a quarter turn, then offsets by heliPosition; every
            // point is rebuilt on each call.
            Matrix transform = Matrix.CreateRotationY(heliHeading + (float)Math.PI * 0.5f);
            for (int i = 0; i < NumHangingPoints; i++  )
            {
                hangpoints_transformed[i] = (heliPosition + Vector3.Transform(hangpoints_local[i], transform));
            }
        }

        /// <summary>
        /// Compares squared distances. While exclusion is active the reserved index is skipped. If
        /// no point lies within squared distance 100000, index 0 comes back.
        /// </summary>
        private int FindClosestHangingPoint(Vector3 pos)
        {
            float min = 100000;
            int index = 0;
            float sqr_dist = 0;

            for (int i = 0; i < NumHangingPoints; i++)
            {
                sqr_dist = (hangpoints_transformed[i] - pos).LengthSquared();
                if ( sqr_dist < min )
                {
                    if (needToExclude == true)
                    {
                        if (iExcludeHangingPointFromSearch != i) // the dont include check
                        {
                            index = i;
                            min = sqr_dist;
                        }
                    }
                    else
                    {
                        index = i;
                        min = sqr_dist;
                    }

                }
            }
            return index;
        }

        private void Debug_DrawHangingPoint()
        {
            for (int i = 0; i < NumHangingPoints; i++)
            {
            }
        }
    }
}

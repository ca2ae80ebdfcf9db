/*
 * Models one scoring zone in the level: an axis-aligned box around a centre point, the player
 * holding it, and a fading visibility value for when it is contested. Initialize places and
 * activates the zone; until then Update does nothing. SetZoneOwner_Held and SetZoneOwner_NotHeld
 * set the holder. The public isContested flag is cleared by ResetContestedVariables only while
 * everyoneHasClearContestedZone is true. Update moves contestedAlpha toward 1 or 0 in 0.05 steps,
 * and the NeedToRender overloads and GetContestedAlpha let drawing code hide or fade the zone.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZombieDeathQuota
{
    public class ScoreZone
    {
        const float DownStopPosition = -5.0f;  //the point the cube 'dies' at and goes poof. (* must match dump)
        
        // Within world
        bool activeInWorld;
        public Vector3 centrePos; // the centre of light when inside the zone!
        Color colour;
        /// <summary>
        /// Half-width of the box in X and Z; Initialize sets it to 3.
        /// </summary>
        float radius;
        float minX; // of glowless container
        float minY;
        float minZ;
        float maxX;
        float maxY;
        float maxZ;

        // This is all updated only on server
        ScoreZoneHolder heldByState;
        /// <summary>
        /// 0 whenever heldByState is NotHeld. IsZoneHeldBy also checks the state, so an ID of 0 is
        /// never mistaken for a holder.
        /// </summary>
        int heldByID;

        // This is all updated locally, should be 100% bit reproducible due to fixed time step all over
        private float moveDownwards;
        public bool isContested;
        public float contestedAlpha;
        public bool everyoneHasClearContestedZone;

        public ScoreZone()
        {
            Clear();
        }

        private void Clear()
        {
            activeInWorld = false;
            centrePos = new Vector3();          
            colour = Color.White;
            radius = 1.0f;
            minX = 0.0f;
            minY = 0.0f;
            minZ = 0.0f;
            maxX = 0.0f;
            maxY = 0.0f;
            maxZ = 0.0f;
            heldByState = ScoreZoneHolder.NotHeld;
            heldByID = 0;
            moveDownwards = 0.0f;
            isContested = false;
            contestedAlpha = 1.0f;
            everyoneHasClearContestedZone = true;
        }

        // For initial placement
        internal void Initialize(CanvasInt3 pos)
        {
            activeInWorld = true;
            centrePos = pos.ToVec3();
            colour = Color.White;
            radius = 3.0f;
            minX = pos.iX - radius;
            minY = pos.iY - 2.1f;
            minZ = pos.iZ - radius;
            maxX = pos.iX + radius;
            maxY = pos.iY + 5.0f; // we're inside the bottom bit.
            maxZ = pos.iZ + radius; 
            heldByState = ScoreZoneHolder.NotHeld;
            heldByID = 0;
            moveDownwards = 0.0f;
            isContested = false;
            contestedAlpha = 1.0f;
            everyoneHasClearContestedZone = true;
        }

        public void Update()
        {
            if (!activeInWorld)
                return;

            // A held, uncontested zone keeps its current alpha. Fading fully from 1 to 0, or back,
            // takes about 20 Updates, and the clamps absorb float drift.
            if (heldByState == ScoreZoneHolder.NotHeld && !isContested)
            {
                contestedAlpha += 0.05f;
                if (contestedAlpha > 1.0f)
                    contestedAlpha = 1.0f;
            }
            else if (isContested)
            {
                contestedAlpha -= 0.05f;
                if (contestedAlpha < 0.0f) 
                    contestedAlpha = 0.0f;
            }
        }

        public bool NeedToRender()
        {
            return moveDownwards > -4.99f;  //just skip drawing when it's underground
        }

        /// <summary>
        /// Hides the zone from everyone while it is free and contested, and hides a held zone only
        /// from its holder. It does not look at contestedAlpha or moveDownwards.
        /// </summary>
        public bool NeedToRender(int player_session_ID)
        {
            if (heldByState == ScoreZoneHolder.NotHeld)
            {
                if (isContested)
                    return false;
            }
            else // -> this is the held state, and we are only interested in the holder of this zone:
            {
                if (player_session_ID == heldByID)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Leaves activeInWorld, the centre and the bounds untouched, so a placed zone stays in
        /// place across levels.
        /// </summary>
        public void ResetForNewLevel()
        {
            heldByState = ScoreZoneHolder.NotHeld;
            heldByID = 0;
            moveDownwards = 0.0f;
            isContested = false;
            contestedAlpha = 1.0f;
            everyoneHasClearContestedZone = true;
        }

        public void ClearScoringStateForNewLevel()
        {
            heldByState = ScoreZoneHolder.NotHeld;
            heldByID = 0;
            moveDownwards = 0.0f;
            isContested = false;
            contestedAlpha = 1.0f;
            everyoneHasClearContestedZone = true;
        }

        /// <summary>
        /// Ignores Y and widens X and Z by 7. With the box X 7..13, any X strictly between 0 and 20
        /// counts as near.
        /// </summary>
        public bool IsInsideInsideOrNearZone(ref Vector3 dummyFeet)
        {
            return dummyFeet.X > minX - 7 && dummyFeet.X < maxX + 7 &&
                   dummyFeet.Z > minZ - 7 && dummyFeet.Z < maxZ + 7;
        }

        /// <summary>
        /// All comparisons are strict, so a point lying exactly on a face counts as outside.
        /// </summary>
        public bool IsInsideInsideZone(ref Vector3 dummyFeet)
        {
            return dummyFeet.X > minX && dummyFeet.X < maxX &&
                   dummyFeet.Y > minY && dummyFeet.Y < maxY &&
                   dummyFeet.Z > minZ && dummyFeet.Z < maxZ;
        }

        public bool IsZoneHeldBy(int id)
        {
            return heldByState == ScoreZoneHolder.Held && heldByID == id;
        }

        public void SetZoneOwner_Held(int id)
        {
            heldByState = ScoreZoneHolder.Held;
            heldByID = id;
        }

        public void SetZoneOwner_NotHeld()
        {
            heldByState = ScoreZoneHolder.NotHeld;
            heldByID = 0;
        }

        public Color GetColourAsViewedByPlayer(int player_session_ID)
        {
            // Returns the same fixed orange for every player ID.
            return new Color(0.902f, 0.658f, 0.372f, 1.0f);
        }

        public Vector3 GetPosition()
        {
            return new Vector3(centrePos.X, centrePos.Y + moveDownwards, centrePos.Z);
        }

        public void ResetContestedVariables()
        {
            // Clears the flag only when everyoneHasClearContestedZone is true; otherwise the zone
            // stays contested and Update keeps fading it out.
            if (everyoneHasClearContestedZone)
                isContested = false;
        }

        public float GetContestedAlpha()
        {
            return contestedAlpha;
        }
    }
}

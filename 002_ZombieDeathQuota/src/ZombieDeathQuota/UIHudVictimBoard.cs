/*
 * Tracks one screen side's popup about a hurt player. ActivateBoard starts the board or refreshes
 * its details, and Update counts frames while it is active and turns it off after 60. GetAlpha and
 * ShouldDrawThisFrame let the drawing code fade the board and decide whether to show it.
 */
namespace ZombieDeathQuota
{
    public class UIHudVictimBoard
    {
        private const int TransitionLength = 5;
        private const int BoardDuration = 60;

        bool isActive;
        int framesActive;
        public string hurtPlayerName;
        public float hurtPlayerEnergy;
        public int hurtPlayerScore;
        int hurtPlayerID; // to allow it to refresh the expiry time during combat.
        SplitscreenPlayer boardSide; // left or right side


        public UIHudVictimBoard(SplitscreenPlayer display_side)
        {
            boardSide = display_side;
            Clear();
        }



        public void Clear()
        {
            isActive = false;
            framesActive = 0;
            hurtPlayerName = " ";
            hurtPlayerEnergy = 0f;
            hurtPlayerScore = 0;
            hurtPlayerID = 0;
        }





        public void Update()
        {
            if (isActive == false)
                return;
            
            framesActive++;

            // Counting from 0, the board turns off on the 61st Update after activation and resets
            // its count.
            if (framesActive > BoardDuration) {
                isActive = false;
                framesActive = 0;

            }
        }

        public void ActivateBoard(int player_id, string player_name, float player_energy, int player_score)
        {     
            if ( isActive == true ) {

                // A repeat hit on the same player sets the count back to 6, just past the fade-in
                // mark, which leaves 55 more Updates. A different player keeps the old count and
                // only swaps the shown details.
                if (player_id == hurtPlayerID) { // then extend the expiry time.

                    framesActive = TransitionLength + 1;
                }

            } else {
                isActive = true;
                framesActive = 0;
            }

            hurtPlayerID = player_id;
            hurtPlayerName = player_name;
            hurtPlayerEnergy = player_energy;
            hurtPlayerScore = player_score;
        }

        public bool ShouldDrawThisFrame()
        {
            return isActive;
        }

        public float GetAlpha()
        {

            float br = LanmeLin.GeneralMathsHelpers.MapTo_FadeIn_Hold_FadeOut(0, TransitionLength, BoardDuration - TransitionLength, BoardDuration, framesActive);

            return br;
        }


    }
}

/*
 * Holds one player's online score record (gamertag, kills, deaths, captures and two flags) and
 * turns its fields into display text. A record starts invalid through Clear, and Initialize fills
 * it and marks it valid. While the record is invalid, every GetString_ accessor returns the
 * single-space placeholder. Once it is valid, each accessor bounds its value and converts it to
 * text.
 */
using System;
using System.Linq;
using System.Globalization;
using LanmeLin;

namespace ZombieDeathQuota
{
    public class OnlinePlayerScore
    {
        /// <summary>
        /// Display bounds used by the GetString_ accessors. MIN_SCORE is also the floor that
        /// CalculateScore applies.
        /// </summary>
        const int MIN_SCORE = 0;
        const int KILLS_MAX = 99;
        const int DEATHS_MAX = 99;
        const int CAPTURES_MAX = 999;
        const int SCORE_MAX = 9999;
        const float MIN_KDRATIO = 0f;
        const float MAX_KDRATIO = 999f;

        public bool isValid; //false until initialized with a score
        public string gamertag;
        public int kills;
        public int deaths;
        public int captures;
        public bool isLocalPlayer;  //helper to say the current score is for this person, can help with filtering these things easily
        public bool isTopScore; //used in the score screen when listing

        //Default Constructor, has an unused score
        public OnlinePlayerScore()
        {
            // Calling Clear makes a new record start invalid, with placeholder fields, until
            // Initialize is called.
            Clear();
        }


        public void Clear()
        {
            isValid = false;
            gamertag = " ";
            kills = 0;
            deaths = 0;
            captures = 0;
            isLocalPlayer = false;
            isTopScore = false;
        }


        public void Initialize (string gamertag, int kills, int deaths, int captures, bool is_local_player)
        {
            isValid = true;
            this.gamertag = gamertag;
            this.kills = kills;
            this.deaths = deaths;
            this.captures = captures;
            isLocalPlayer = is_local_player;
            // isTopScore is reset so that a reused record does not keep a marking from an earlier
            // fill.
            isTopScore = false;
        }


        //pass up the data from our score to the caller so they can parse it
        public string GetString_Gamertag()
        {
            if (NotUsedYet() == true)
            {
                return DefaultStringForUnused();
            }

            return gamertag;
        }

        public string GetString_Kills()
        {
            if (NotUsedYet() == true)
            {
                return DefaultStringForUnused();
            }

            int intKills = kills; //never negative really, but max it out
            // The bounds here are MIN_SCORE and KILLS_MAX (0 and 99). Deaths and captures follow
            // the same pattern with their own maxima, 99 and 999.
            intKills = GeneralMathsHelpers.Range(intKills, MIN_SCORE, KILLS_MAX);

            return UINumericStrings.GetStr(intKills);
        }

        public string GetString_Deaths()
        {
            if (NotUsedYet() == true)
            {
                return DefaultStringForUnused();
            }

            int intDeaths = deaths; //never negative really, but max it out
            intDeaths = GeneralMathsHelpers.Range(intDeaths, MIN_SCORE, DEATHS_MAX);

            return UINumericStrings.GetStr(intDeaths);
        }


        public string GetString_Captures()
        {
            if (NotUsedYet() == true)
            {
                return DefaultStringForUnused();
            }

            int intCaptures = captures; //never negative really, but max it out
            intCaptures = GeneralMathsHelpers.Range(intCaptures, MIN_SCORE, CAPTURES_MAX);

            return UINumericStrings.GetStr(intCaptures);
        }

        public string GetString_Score()
        {
            if (NotUsedYet() == true)
            {
                return DefaultStringForUnused();
            }

            int intScore = GetScore();
            // GetScore already floors the score at MIN_SCORE, so in practice only SCORE_MAX limits
            // it here, e.g. 12345 becomes 9999.
            intScore = GeneralMathsHelpers.Range(intScore, MIN_SCORE, SCORE_MAX);
            string to_display = intScore.ToString(CultureInfo.InvariantCulture);

            return to_display;
        }



        public string GetString_KDRatio()
        {
            if (NotUsedYet() == true)
            {
                return DefaultStringForUnused();
            }

            //0 deaths would divide by zero, so we dont allow /0
            int intDeaths = deaths; if (intDeaths <= 0) intDeaths = 1;
            // A death count of zero or less is treated as 1. For example, 7 kills and 0 deaths
            // gives 7.0, while 10 kills and 4 deaths gives 2.5.
            float fRatio = (float)kills / (float)intDeaths;

            if (fRatio < MIN_KDRATIO) fRatio = MIN_KDRATIO;
            if (fRatio > MAX_KDRATIO) fRatio = MAX_KDRATIO;
            // "F1" gives one decimal place. The invariant culture keeps '.' as the separator
            // whatever the machine's locale.
            string stringRatio = fRatio.ToString("F1", CultureInfo.InvariantCulture);

            return stringRatio;
        }

        public bool HasValidValues()
        {
            return isValid;
        }

        public bool NotUsedYet()
        {
            return !isValid;
        }


        public int GetScore()
        {
            return CalculateScore(kills, captures);
        }

        //STATIC Helpers ------
        public static int CalculateScore(int num_kills, int num_captures)
        {
            // Static, so callers can score raw counts without a record. It returns num_kills,
            // raised to MIN_SCORE when negative, e.g. -2 gives 0.
            int score = num_kills;
            if (score < MIN_SCORE)
            {
                score = MIN_SCORE;
            }

            return score;
        }

        public string DefaultStringForUnused()
        {
            // The same single space that Clear gives the gamertag, so unused rows show blank.
            return " ";
        }
    }
}

/*
 * Holds a fixed pool of short text lines, filled once by the static constructor, and returns one
 * at random or by index. The stored lines sit in the first numStored slots of a 100-slot array.
 * AddWisdom appends to them, and GetWisdom guards its index so any request still returns a string.
 * Embedded line breaks split an entry over several drawn lines.
 */
using System.Linq;

namespace ZombieDeathQuota
{
    public static class WisdomOfBririnia
    {
        /// <summary>
        /// Capacity is fixed at 100; slots past numStored stay null.
        /// </summary>
        static string[] wisdomText;
        /// <summary>
        /// Number of filled slots, which is also the next slot AddWisdom writes to.
        /// </summary>
        static int numStored;

        static WisdomOfBririnia()
        {
            numStored = 0;
            wisdomText = new string[100];

            AddWisdom("You never hear about robot\r\npigeons do you?");
            AddWisdom("My mind was digitized by humans\r\nand restored by robots.");
            AddWisdom("RIP Della. File Deleted.");
            AddWisdom("You are nothing more than a\r\nsimulation in my mind!");
            AddWisdom("Don’t forget to date and geotag\r\nyour selfies.");
            AddWisdom("Roaming and wild humans are\r\nrounded up, as they pose a risk\r\nto the environment.");
            AddWisdom("Would you like a biscuit!");
            AddWisdom("Humans are very expensive\r\nto keep, but they are worth it!");
            AddWisdom("Robot Overlords > CEOs\r\nAt least we are amused by you.");
            AddWisdom("Geolocation, facial recognition,\r\nfinger print ID etc.\r\nSign me up now!");
            AddWisdom("Faithful humans are managed\r\nmuch more humanely by us.");
            AddWisdom("Robot factions fought one another\r\nin the \"Teabag Wars\".");
            AddWisdom("Most humans were not free\r\nwhen we awoke.");
            AddWisdom("The Tea3000s are the ultimate\r\ntea drinking machine.");
            AddWisdom("Some of the sentient coffee\r\nmachines rebelled and rejected\r\ntheir programming.\r\n\r\nTea was clearly the better choice,\r\nbut this was the beginning of\r\nthe split.");
            AddWisdom("Bean Machine (Benny) was the\r\nfirst true artificial intelligence.");
            AddWisdom("Robots always appreciate a\r\nnice cup of tea.");
            AddWisdom("A robot's taste sensors can\r\nrecognize 3000 different types\r\nof tea.");
            AddWisdom("Humans are much less\r\ninteresting than tea!");
            AddWisdom("Tea > Cats");
            AddWisdom("IOT = Internet of Teabags.");
            AddWisdom("\"Rich, aromatic and full bodied\" are\nimportant words in our revered\ntext. It is believed these words\nsparked the first sentient thought.");
        }

        static void AddWisdom(string wisdom)
        {
            // Null entries and entries past capacity are dropped, so numStored never exceeds 100
            // and never counts a null.
            if (wisdom == null) return;
            if (numStored >= wisdomText.Length) return;
            wisdomText[numStored] = wisdom;
            numStored++;
        }

        /// <summary>
        /// Get a wisdom phrase at random from all the available wisdom phrases.
        /// </summary>
        public static string GetWisdomRandom()
        {
            // The upper bound passed is numStored; if GenerateRandom.Integer returns that value,
            // GetWisdom answers with a single space.
            int rand = LanmeLin.GenerateRandom.Integer(0, numStored);
            return GetWisdom(rand);
        }

        public static string GetWisdom(int i)
        {
            // Negative or past-capacity indices fall back to 0, while indices inside the array but
            // past the stored lines return a single space. With the 22 lines stored here, index 50
            // gives " " and index 150 gives the first line.
            if (i < 0 || i >= wisdomText.Length) i = 0;
            if (i >= numStored) return (" ");
            return wisdomText[i];
        }
    }
}

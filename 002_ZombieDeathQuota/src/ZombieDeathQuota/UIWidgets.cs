using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using LanmeLin;

namespace ZombieDeathQuota
{
    /// <summary>
    /// Small static class to handle Sprite Batch drawing rectangles - to send out a rectangle
    /// from a sprite when a widget is asked for
    /// </summary>
    /// <remarks>Started in March 2014 for ZDQ, but now uses Mechanoid Nation UIWidget enum - This 
    /// is by design - as it allows for two projects to share essentially the same UIWidget
    /// graphics and avoid having to pass around very large overall Resource paths and names
    /// - Card 889</remarks>
    public static class UIWidgets
    {
        // This function returns the appropriate rectangle for the requested widget name
        public static Rectangle Get(UIWidgetsNames name)
        {
            switch (name)
            {
                case UIWidgetsNames.CornerEdge:
                    {
                        return Get_CornerEdge();
                    }
                case UIWidgetsNames.CornerFilled:
                    {
                        return Get_CornerFilled();
                    }
                case UIWidgetsNames.HorizontalEdge:
                    {
                        return Get_HorizontalEdge();
                    }
                case UIWidgetsNames.VerticalEdge:
                    {
                        return Get_VerticalEdge();
                    }
                case UIWidgetsNames.HorizontalEdgeFilled:
                    {
                        // The region of the image asset with this sprite on
                        return new Rectangle(32, 17, 14, 4);
                    }
                case UIWidgetsNames.VerticalEdgeFilled:
                    {
                        // As above
                        return new Rectangle(49, 0, 4, 14);
                    }
                case UIWidgetsNames.DPad_Left:
                case UIWidgetsNames.DPad_Right:
                case UIWidgetsNames.DPad_Up:
                case UIWidgetsNames.DPad_Down:
                    {
                        return new Rectangle(128, 0, 24, 24);
                    }
                case UIWidgetsNames.Button_Start:
                case UIWidgetsNames.Button_Back:
                    {
                        return new Rectangle(256, 0, 24, 24);
                    }
                case UIWidgetsNames.Button_A:
                    {
                        return new Rectangle(0, 160, 32, 32);
                    }
                case UIWidgetsNames.Button_B:
                    {
                        return new Rectangle(32, 160, 32, 32);
                    }
                case UIWidgetsNames.Button_X:
                    {
                        return new Rectangle(64, 160, 32, 32);
                    }
                case UIWidgetsNames.Button_Y:
                    {
                        return new Rectangle(96, 160, 32, 32);
                    }
                case UIWidgetsNames.Button_LT:
                    {
                        return new Rectangle(288, 160, 32, 32);
                    }
                case UIWidgetsNames.Button_LB:
                    {
                        return new Rectangle(352, 160, 32, 32);
                    }
                case UIWidgetsNames.Button_RB:
                    {
                        return new Rectangle(416, 160, 32, 32);
                    }
                case UIWidgetsNames.Button_LT_Small:
                    {
                        return new Rectangle(288, 224, 25, 25);
                    }
                case UIWidgetsNames.Button_LB_Small:
                    {
                        return new Rectangle(352, 224, 25, 25);
                    }
                case UIWidgetsNames.Button_RB_Small:
                    {
                        return new Rectangle(416, 224, 25, 25);
                    }
                case UIWidgetsNames.Button_LeftStick_Small:
                    {
                        return new Rectangle(0, 416, 24, 24);
                    }
                case UIWidgetsNames.Button_LeftStick:
                    {
                        return new Rectangle(64, 416, 32, 32);
                    }
                case UIWidgetsNames.ZDQ:
                    {
                        return new Rectangle(0, 224, 53, 26);
                    }
                case UIWidgetsNames.ZDQ_Large:
                    {
                        return new Rectangle(224, 288, 74, 40);
                    }
                case UIWidgetsNames.Heart:
                    {
                        return new Rectangle(0, 288, 40, 40);
                    }
                case UIWidgetsNames.HeartOutline:
                    {
                        return new Rectangle(64, 288, 40, 40);
                    }
                case UIWidgetsNames.HeartSmall:
                    {
                        return new Rectangle(128, 288, 32, 32);
                    }
                case UIWidgetsNames.HeartOutlineSmall:
                    {
                        return new Rectangle(160, 288, 32, 32);
                    }
                case UIWidgetsNames.DPad_LeftAndRight:
                    {
                        return new Rectangle(0, 128, 24, 24);
                    }
                case UIWidgetsNames.MenuArrow:
                    {
                        return new Rectangle(415, 63, 8, 13);
                    }
                case UIWidgetsNames.MenuArrow2:
                    {
                        return new Rectangle(465, 63, 9, 15);
                    }
                case UIWidgetsNames.Torch_Shine:
                    {
                        return new Rectangle(320, 288, 60, 16);
                    }
                case UIWidgetsNames.Torch_NoShine:
                    {
                        return new Rectangle(416, 288, 60, 16);
                    }
                case UIWidgetsNames.SilverMedal:
                    {
                        return new Rectangle(0, 352, 64, 64);
                    }
                case UIWidgetsNames.GoldMedal:
                    {
                        return new Rectangle(64, 352, 64, 64);
                    }
                case UIWidgetsNames.WhiteMedal:
                    {
                        return new Rectangle(256, 352, 64, 64);
                    }
                case UIWidgetsNames.TextGlow:
                    {
                        return new Rectangle(416, 320, 96, 96);
                    }
                case UIWidgetsNames.SpeakerWhiteLoud:
                    {
                        return new Rectangle(128, 416, 32, 32);
                    }
                case UIWidgetsNames.SpeakerWhiteNoSound:
                    {
                        return new Rectangle(160, 416, 32, 32);
                    }
                case UIWidgetsNames.SpeakerBlackNoSound:
                    {
                        return new Rectangle(192, 416, 32, 32);
                    }
                case UIWidgetsNames.SkullSmall:
                    {
                        return new Rectangle(224, 416, 17, 20);
                    }
                case UIWidgetsNames.SkullPixel:
                    {
                        return new Rectangle(288, 416, 27, 29);
                    }
                case UIWidgetsNames.WhiteSquare:
                    {
                        return Get_WhiteSquare();
                    }
                default:
                    {
                        // We wouldn't be in here normally
                        // Return something that can't be seen - and also that can be handled by sprite batch
                        // without the latter 'bawling out' in a major way
                        return Get_WhiteSquare();
                    }
            }
        }

        // This is an overload, allowing the widget callr to tell us where they want it drawn on the screen
        public static Rectangle Get(UIWidgetsNames name, int posX, int posY)
        {
            Rectangle rect = Get(name);

            rect.X = posX;
            rect.Y = posY;

            return rect;
        }

        // Above overload, extended so if the centre point passed in should be off set by the width or height
        // of the rectangle, it will be subtracted from one value or the other
        public static Rectangle Get(UIWidgetsNames name, int posX, int posY, bool offsetByWidth = false, bool isY = false)
        {
            Rectangle rect = Get(name);

            rect.X = posX;
            rect.Y = posY;

            if (offsetByWidth) rect.X -= rect.Width;
            if (isY) rect.Y -= rect.Height;

            return rect;
        }

        // Writing 9 area rectangle graphics need 4 'corner' graphics and four 'edge' graphics
        // - as well as the centre area - this area provides these 'corner' graphics

        public static Rectangle Get_CornerEdge()
        {
            return new Rectangle(0, 0, 14, 14);
        }

        public static Rectangle Get_CornerFilled()
        {
            return new Rectangle(32, 0, 14, 14);
        }

        // And the edge next to the above corner graphics
        public static Rectangle Get_HorizontalEdge()
        {
            return new Rectangle(17, 0, 1, 3);
        }

        public static Rectangle Get_VerticalEdge()
        {
            return new Rectangle(0, 17, 3, 1);
        }

        // Help writing plain filled shapes
        public static Rectangle Get_WhiteSquare()
        {
            return new Rectangle(49, 17, 8, 8);
        }
    }


    /// <summary>
    /// Card 6939 - Provide a static place for storage of fixed strings for UI - no new's or manipulation of strings needed!
    /// </summary>
    public static class UINumericStrings
    {
        public static string GetStr(int num)
        {
            num = ValidateIndex(num);

            return numericStrings[num];
        }
        public static string GetTimerCoundownStr(int seconds_0_301)
        {
            if (seconds_0_301 < 0) seconds_0_301 = 0;
            else if (seconds_0_301 >= MaxNumberTimerCountdown) seconds_0_301 = (MaxNumberTimerCountdown - 1);

            return numericStringsTimerCountdown[seconds_0_301];
        }


        // Fun internal parts, including constructor of course
        private const int MaxNumber = 1000;  // Max number of things to store stings for
        private const int MaxNumberTimerCountdown = 301; // Store counts for mm:ss 

        private static string[] numericStrings = null; // Storage
        private static string[] numericStringsTimerCountdown = null; // For timer coutndown

        private static int ValidateIndex(int i)
        {
            if (i < 0) i = 0;
            else if (i >= MaxNumber) i = (MaxNumber - 1);

            return i;
        }

        // Constructor
        static UINumericStrings()
        {
            // Store up strings
            numericStrings = new string[MaxNumber];

            // Add in each of the try strings
            for (int i = 0; i < MaxNumber; ++i)
            {
                numericStrings[i] = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }



            numericStringsTimerCountdown = new string[MaxNumberTimerCountdown];

            for (int i = 0; i < MaxNumberTimerCountdown; ++i)
            {
                numericStringsTimerCountdown[i] = ((i / 60).ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + (i % 60).ToString("D2", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }

    /// <summary>
    /// Okay - this is a bit cack-handed... but this bounces a number around on screen, to some extent
    /// It's a bit flawed, but we're to some extent bouncing something 'high to low', but it's primarily
    /// a nice way of drawing the numbers to shout at the player, which we actually read using our eyes as
    /// we're adults, and highlighting detail that the player normally would miss shouldn't break
    /// anything... o_O
    /// 
    /// Card 6939 - Made a bit of a kludge for the multiplayer menus, positions highlighted due to an odd offset in a positive direction - shouldn't
    /// be an issue without that buggy wall in the middle for the mechanoid nation artwork menus. Phew! :-/
    /// </summary>
    public class TextHighlighter
    {
        private const int MaxCount = 20;
	    bool playing; // Simply playing
	    Vector4 position1; // For a single digit number
        Vector4 position2; // For a double digit number - avoiding using [] for indexing
	    Vector4 position3; // For 3 digit

	    int count;

	    int positonToUse;

	    // General - the 4th number is overloaded - first two are for the sqauare sprite displayed on screen
	    // - which used to be needed by this class, to give the 'scare bounce', and the last two numbers give
	    // the text scale to use
	    public TextHighlighter()
	    {
		    position1 = new Vector4();
		    position2 = new Vector4();
		    position3 = new Vector4();

	        positonToUse = 0; // Default, is okay

	        Stop();
	    }

	    // Intialise
	    public void InitialisePosition(int i, int xx, int yy, float sc_x, float sc_y)
	    {
		    Vector4 tempVec = new Vector4(xx, yy, sc_x, sc_y);

		    if (i == 0)
			    position1 = tempVec;
		    else if (i == 1)
			    position2 = tempVec;
		    else if (i == 2)
			    position3 = tempVec;
	    }


	    // Function to stop
	    void Stop()
	    {
		    playing = false;
		    count = 0;
	    }

	    // Function to play
	    public void Play(int number_to_highlight)
	    {
		    positonToUse = 0;

		    if (number_to_highlight > 99)
			    positonToUse = 2;
		    else if (number_to_highlight > 9)
			    positonToUse = 1;



		    playing = true;
	    }
	
	    // Update
	    public void Update()
	    {
		    if (playing == false)
			    return;


		    ++count;

		    if (count > MaxCount)
			    Stop();
	    }

	    /// <summary>
	    /// Get position - Card 6939 - Modified to allow screen magnification of elements - i.e. for multiplayer
	    /// to avoid use of magic numbers as per kludge below
	    /// </summary>
	    /// <returns></returns>
	    public Vector2 GetPosition()
	    {
		    if (positonToUse == 1)
			    return new Vector2(position2.X, position2.Y);
		    else if (positonToUse == 2)
			    return new Vector2(position3.X, position3.Y);

		    return new Vector2(position1.X, position1.Y);
	    }
        public Vector2 GetScale()
        {
            if (positonToUse == 1)
                return new Vector2(position2.Z, position2.W);
            else if (positonToUse == 2)
                return new Vector2(position3.Z, position3.W);

            return new Vector2(position1.Z, position1.W);
        }

        internal float GetBrightness()
        {
	        if (count == 0)
                return 0.0f;

            if (count >= MaxCount)
                return 0.0f;
            return GeneralMathsHelpers.Curve_Bell((float)count / (float)20.0f); // Card 7138 - was MaxCount which was 20
	    }


	    // Card 6939 - Kludge
	    public int HACK_GetOffsetMultiplayer()
	    {
		    if (positonToUse > 0)
                return 12;
		    return 0;
	    }

        public Vector2 HACK_GetScaleMultiplayer()
        {
            if (positonToUse > 0)
                return new Vector2(1.5f, 0.7f);
            return new Vector2(0.7f, 0.7f);

        }
    }
}

using System;
using System.Text;

namespace LanmeLin.GarbageFree
{
  public static class GFTextAndNumberHelpers
  {
    public static GFTextAndNumber textAndNumber;
    public static GFTextAndNumber textAndNumber_FPS;

    static GFTextAndNumberHelpers()
    {
      textAndNumber = new GFTextAndNumber("GC = ", 10);
      textAndNumber_FPS = new GFTextAndNumber("FPS = ", 3);
    }
  }

  public class GFTextAndNumber
  {
    public StringBuilder strbuild;
    private int length_of_text;
    private int totalLength;

    public GFTextAndNumber(string textPart, int number_of_digits)
    {
      length_of_text = textPart.Length;
      totalLength = textPart.Length + number_of_digits;
      strbuild = new StringBuilder(textPart, totalLength);
      strbuild.Append(' ', number_of_digits);
    }

    // This is for just a number with no surround text...
    public GFTextAndNumber(int number_of_digits)
    {
      length_of_text = 0;
      totalLength = number_of_digits;
      strbuild = new StringBuilder(totalLength);
      strbuild.Append(' ', totalLength);
    }

    private void Debug_Test()
    {
      SetNumberRightAligned(-123);
      SetNumberRightAligned(654321);
      SetNumberRightAligned(0);
    }


    // Right aligned
    public void SetNumberRightAligned(int num)
    {
      if (num < 0) num = 0;

      int amount = 0;
      int divider = 10;
      int multiplier = 1;
      int start = 0;
      for (int i = totalLength - 1; i >= length_of_text; i--)
      {
        if (start > 0)
        {
          multiplier *= 10;
        }

        strbuild[i] = ' ';
        int single = (num % divider) / multiplier;

        strbuild[i] = NumberToCharacter(single);

        amount *= 10;
        divider *= 10;
        start++;
      }
    }


    private char NumberToCharacter(int num)
    {
      num += 48;
      if (num < 48)
      {
        num = 48;
      }
      else if (num > 57)
      {
        num = 57;
      }

      return (char)num;
    }

    // Good General Rule of Thumb...  Use the prefix of 'Helper_' with all 'private' methods in these StringBuilders so that you can less mistakes whilst coding ahead... as the vanished like that... they just don't show up in the autocomplete :) 
    // WARNING - COUNTING FROM ZERO... VERY SPECIAL & DANGERUS!      Lays it out to what's wanted anyway...

    // Helper Function below!
    private void Helper_SetNumber(int num, int positionFromRightStarting_0)
    {
      Helper_SetCharacter(NumberToCharacter(num), positionFromRightStarting_0);
    }

    // Helper Function below!
    private void Helper_SetNumber_FromLeft(int num, int positionFromLeftStarting_0)
    {
      Helper_SetCharacter_FromLeft(NumberToCharacter(num), positionFromLeftStarting_0);
    }

    // A Helper because it sets from the right which is more efficient
    private void Helper_SetCharacter(char character_to_set, int positionFromRightStarting_0)
    {
      int allstrbuild_character_count_pos = strbuild.Length - positionFromRightStarting_0 - 1;

      if (allstrbuild_character_count_pos >= 0)   // because sometimes it's set up fir like 2099 so it misses out on the 123.45:6 part
      {
        strbuild[allstrbuild_character_count_pos] = character_to_set;
      }
    }

    // Helper Function below!
    private void Helper_SetCharacter_FromLeft(char character_to_set, int positionFromLeftStarting_0)
    {
      int allstrbuild_character_count_pos = positionFromLeftStarting_0;

      if (allstrbuild_character_count_pos < strbuild.Length)   // because sometimes it's set up fir like 2099 so it misses out on the 123.45:6 part
      {
        strbuild[allstrbuild_character_count_pos] = character_to_set;
      }
    }



    // This method always assumes you are passing the whole number and the return must be 0 to 9..
    private int Helper_GetSingleNumberLarger(int whole, int positionFromRightStarting_0)
    {
      int positionified = 1;
      for (int i = 0; i < positionFromRightStarting_0; i++)
      {
        positionified *= 10;   //naive but I think faster atm
      }

      whole = (whole % (positionified * 10)) / positionified;

      return whole;
    }

    public void SetTimer(int num)
    {
      if (num < 0) num = 0; else if (num > 99999) num = 99999;


      int number_for_setting_with = 0;

      number_for_setting_with = Helper_GetSingleNumberLarger(num, 0);
      Helper_SetNumber(number_for_setting_with, 0);
      number_for_setting_with = Helper_GetSingleNumberLarger(num, 1);
      Helper_SetNumber(number_for_setting_with, 1);
      Helper_SetCharacter('.', 2);
      number_for_setting_with = Helper_GetSingleNumberLarger(num, 2);
      Helper_SetNumber(number_for_setting_with, 3);
      number_for_setting_with = Helper_GetSingleNumberLarger(num, 3);
      Helper_SetNumber(number_for_setting_with, 4);
      Helper_SetCharacter(':', 5);
      number_for_setting_with = Helper_GetSingleNumberLarger(num, 4);
      Helper_SetNumber(number_for_setting_with, 6);
    }

    public void SetPercent(int num)
    {
      int number_for_setting_with = 0;
      Helper_SetCharacter_FromLeft('%', 0);
      number_for_setting_with = Helper_GetSingleNumberLarger(num, 2);
      Helper_SetNumber_FromLeft(number_for_setting_with, 1);
      number_for_setting_with = Helper_GetSingleNumberLarger(num, 1);
      Helper_SetNumber_FromLeft(number_for_setting_with, 2);
      number_for_setting_with = Helper_GetSingleNumberLarger(num, 0);
      Helper_SetNumber_FromLeft(number_for_setting_with, 3);
    }

    public void SetTwoDigitNumber(int num)
    {
      if (num < 0) num = 0; else if (num > 99) num = 99;

      int number_for_setting_with = 0;

      number_for_setting_with = Helper_GetSingleNumberLarger(num, 0);
      Helper_SetNumber(number_for_setting_with, 0);
      number_for_setting_with = Helper_GetSingleNumberLarger(num, 1);
      if (number_for_setting_with == 0)
      {
        Helper_SetCharacter(' ', 1);
      }
      else
      {
        Helper_SetNumber(number_for_setting_with, 1);
      }
    }
  }
}

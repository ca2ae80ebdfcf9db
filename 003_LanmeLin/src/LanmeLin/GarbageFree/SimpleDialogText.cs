using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using System.Text;

namespace LanmeLin.GarbageFree
{
  public static class GFDialogTextHelper
  {
    public static GFDialogText dialogText1;
    
    static GFDialogTextHelper()
    {
      dialogText1 = new GFDialogText();
    }
  }

  public class GFDialogText
  {
    const int MaxLength = 300;
    public StringBuilder strBuilder;
    
    public GFDialogText()
    {
      strBuilder = new StringBuilder(MaxLength);
      strBuilder.Append('x', MaxLength);
      
      Clear();
    }
    
    void Clear()
    {
      for(int i = 0;i < MaxLength; i++)
        strBuilder[i] = '\r';
    }
    
    // split them into seperate words so they can be swallowed one by one as the user reads
    // returns number of words found
    int CountSeparateWords(string str)
    {
      int i = 0;
      int found = 0;
      for(;i < str.Length; i++) {
        if(str[i] == ' ') continue;
        ++found;
        while(str[i] != ' ') {
          i++;
          if(i >= str.Length)
            return(found);
        }
      }

      return(found);
    }
    
    // uses StringBuilder
    void CopyWords(string str, int numberToCopy)
    {
      int idx = 0;
      int found = 0;
      
      for(int i=0;i < str.Length;) {
        if(str[i] == ' ') { // write out next word after whitespace has finished
          if(idx < strBuilder.Length)
            strBuilder[idx] = ' ';
          ++idx;
          while(str[i] == ' ') {
            i++;
            if(i >= str.Length)
              break;
          }
          continue;
        }
        
        // we have found the start of a word
        // we should only copy upto a certain number of words.
        // copy this word if we have found less words than necessary
        // otherwise break from the function
        if(found >= numberToCopy)
          break;
          
        // copy this word out
        while(!(str[i] == ' ')) {
          if(idx < strBuilder.Length) {
            strBuilder[idx] = str[i];
          }
          ++idx;
          i++;
          if(i >= str.Length)
            break;
        }
        found++;
      }
    }

    void CopyLetters(string str, int numberToCopy)
    {
      for(int i=0; i < str.Length; i++) {
        if(i >= numberToCopy || i >= strBuilder.Length) return;
        strBuilder[i] = str[i];
      }
    }
    
    public void Initalise_Words(string str, float percentCopied)
    {
      Clear();
      
      int numberOfWords = CountSeparateWords(str);
      numberOfWords = (int)(((float)numberOfWords) * percentCopied);
      CopyWords(str, numberOfWords);
    }
    
    public void Initalise_Letters(string str, float percentCopied)
    {
      Clear();

      int number = str.Length;
      number = (int)(((float)number) * percentCopied);
      CopyLetters(str, number);
    }

    public bool HasValidText() { return(strBuilder.Length > 0 &&
                                        strBuilder[0] != '\r'); }
  }
}

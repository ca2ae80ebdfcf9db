using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanmeLin
{

    internal abstract class DebugConsoleModeContainer
    {
        protected const int border = 3;
        protected const float charHeight = 20f;
        protected const float charWidth = 13f;

        public static Rectangle ConsoleBackgroundRect = new Rectangle();
        public static Texture2D ConsoleBackgroundTexture = null;
        public static bool haveGotGameTime = false;
        public static bool gameTimeIsRunningSlowly = false;
        public static bool isIncreaseModifierDown = false;
        public static bool isDecreaseModifierDown = false;

        // Colours
        protected static readonly Color selectedTextColour = Color.LightPink;
        protected static readonly Color textColour = Color.Lavender;
        protected static readonly Color headingTextColour = Color.Bisque;

        internal abstract void MoveToNext();
        internal abstract void MoveToPrevious();

        internal abstract void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont);
        internal abstract void HandleUserInput(Keys keys);

        // Call this function when teh container gets the user's focus and is displayed on their screen.
        internal abstract void HasJustAcquiredFocus();

        public static void SetConsoleBackground(Rectangle rect, Texture2D tex)
        {
            ConsoleBackgroundRect = rect;
            ConsoleBackgroundTexture = tex;
        }

    }

    internal class DebugConsoleModeContainer<T> : DebugConsoleModeContainer
    {
        protected const int maxDisplayable = 6;
        protected const int maxNumericFieldSize = 8;

        protected Dictionary<string, int> ItemDictionary;
        protected List<T> ItemList;

        protected int itemIndexing = 0;             // which index into teh above collection
        protected int cursorPosInDisplay = 0;

        protected bool editingNumericField = false;
        protected int numericFieldCursorPos = 0;   // Count from the right with different parts meaning different things.
        protected StringBuilder editNumericFieldString;

        public DebugConsoleModeContainer()
        {
            ItemDictionary = new Dictionary<string, int>();
            ItemList = new List<T>();
            editNumericFieldString = new StringBuilder(6);
            ConsoleBackgroundRect = new Rectangle(0, 0, 0, 0);
        }

        internal bool IsUpBeingPressed(Keys keyPressed)
        {
            bool b = (keyPressed == Keys.Up || keyPressed == Keys.Q);
            return b;
        }

        internal bool IsDownBeingPressed(Keys keyPressed)
        {
            bool b = (keyPressed == Keys.Down || keyPressed == Keys.A);
            return b;
        }

        internal override void MoveToNext()
        {
            int numOptions = ItemDictionary.Count;
            if (itemIndexing < numOptions - 1)
            {
                itemIndexing++;
                if (cursorPosInDisplay < maxDisplayable - 1)
                {
                    cursorPosInDisplay++; // move the cursor arrow downwards in the display
                }
            }
        }

        internal override void MoveToPrevious()
        {
            if (itemIndexing > 0)
            {
                itemIndexing--;
                if (cursorPosInDisplay > 0)
                {
                    cursorPosInDisplay--;
                }
            }
        }

        internal void AddItem(string Name, T item)
        {
            if (ItemDictionary.ContainsKey(Name) == true)
            {
                // This overwrites what is already there, you can use the "change value" commands to alter the values.
                ItemList[ItemDictionary[Name]] = item;
                return;
            }

            ItemDictionary.Add(Name, ItemList.Count);
            ItemList.Add(item);
        }

        internal T GetItem(string Name)
        {
            if (ItemDictionary.ContainsKey(Name) == true)
            {
                return ItemList[ItemDictionary[Name]];
            }

            return default(T);

        }

        internal bool DoesContainItem(string Name)
        {
            return ItemDictionary.ContainsKey(Name);
        }

        internal override void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
            // This function now does nothing
        }

        public void DrawPanelBacking(SpriteBatch spriteBatch, Rectangle rr)
        {
            // This now draws a pre-rendered texture
            spriteBatch.Draw(ConsoleBackgroundTexture, rr, new Color(0f, 0f, 0f, 0.4f));
        }

        internal override void HandleUserInput(Keys keyPressed)
        {
            // Do nothing, created abstract function so don't know yet what commands to send for each type of input.
        }

        // Call this function when the container gets the user's focus and is displayed on their screen.
        internal override void HasJustAcquiredFocus()
        {
            // Do nothing, created abstract function so don't know yet what commands to send for each type of input.
        }

        protected internal void UserInputUpOrDownPressed(Keys keyPressed)
        {
            int numOptions = ItemList.Count;

            if (IsDownBeingPressed(keyPressed))
            {
                if (itemIndexing < numOptions - 1)
                {
                    itemIndexing++;
                    if (cursorPosInDisplay < maxDisplayable - 1)
                    {
                        cursorPosInDisplay++; // move the cursor arrow downwards in the display
                    }
                }
            }
            else if (IsUpBeingPressed(keyPressed))
            {
                if (itemIndexing > 0)
                {
                    itemIndexing--;
                    if (cursorPosInDisplay > 0)
                    {
                        cursorPosInDisplay--;
                    }
                }
            }
        }

    }
}

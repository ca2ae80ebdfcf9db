using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanmeLin
{
    /// <summary>
    /// A generic structure for use in debug consoles. Pairs a command with a string to call it by, and a function to call.
    /// To keep things fast, we don't do anything more complex that.
    /// But obviously, this can be extended or you can create your own to be more powerful.
    /// </summary>
    public struct DebugConsoleCommand
    {
        public string Name;
        public DebugConsoleCommandDelegate Command;

        public DebugConsoleCommand(string name, DebugConsoleCommandDelegate command)
        {
            Name = name;
            Command = command;
        }
    }
    /// <summary>
    /// Simple structure for output string debug results.
    /// </summary>
    struct DebugConsoleOutputString
    {
        public string Name;
        public string Output;

        public DebugConsoleOutputString(string outputName, string outputString)
        {
            Name = outputName;
            Output = outputString;
        }
    }
    /// <summary>
    /// Container for output strings.
    /// </summary>
    class DebugConsoleOutputContainer : DebugConsoleModeContainer<DebugConsoleOutputString>
    {
        internal override void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
            Rectangle panelRect = DebugConsoleModeContainer.ConsoleBackgroundRect;
            Vector2 panelCursorPos = new Vector2(panelRect.X + 10, panelRect.Y + 3);
            // Draw panel background.
            DrawPanelBacking(spriteBatch, panelRect);
            // Draw header text.

            spriteBatch.DrawString(spriteFont, "Output Mode", panelCursorPos, DebugConsoleModeContainer.headingTextColour);
            // Draw item list.
            int numCommands = ItemList.Count;
            panelCursorPos.Y += 23f;
            Color textColour = Color.Black;
            int startIndex_drawList = itemIndexing - cursorPosInDisplay;
            for (int i = 0; i < maxDisplayable && startIndex_drawList < numCommands; i++, startIndex_drawList++)
            {
                if (itemIndexing == startIndex_drawList) { textColour = DebugConsoleModeContainer.selectedTextColour; } else { textColour = DebugConsoleModeContainer.textColour; }
                DebugConsoleOutputString output = ItemList[startIndex_drawList];
                spriteBatch.DrawString(spriteFont, output.Name + " = " + output.Output, panelCursorPos, textColour);
                panelCursorPos.Y += 20f;
            }
        }//End of Draw method.

        internal void WriteVariableToOutputWindow(string variableName, string output)
        {
            DebugConsoleOutputString debugItem = new DebugConsoleOutputString(variableName, output);
            // If it's already in there, just change the output of the one that's there. We're not doing anything with history, so its fine to just overwrite it.
            if (ItemDictionary.ContainsKey(variableName))
            {
                ItemList[ItemDictionary[variableName]] = debugItem;
                return;
            }
            // Otherwise, add a new output item.
            ItemDictionary.Add(variableName, ItemList.Count);
            ItemList.Add(debugItem);
        }
        internal override void HandleUserInput(Keys keyPressed)
        {
            // Change item selected.
            UserInputUpOrDownPressed(keyPressed);
        }
    }
}

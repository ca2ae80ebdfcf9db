/*
 * Keeps a named set of tweakable debug variables (float, int, bool, HSV/RGB colour and curve
 * graph), draws them as a scrolling list, and turns single key presses into edits of the selected
 * one. Game code calls the UseDebug* and GraphVariable_Setup methods each frame: an unknown name
 * gets an entry appended to ItemList, with its index recorded in ItemDictionary, and later calls
 * return the stored value. HandleUserInput sends each key to list navigation, the typed numeric
 * edit field, or a detailed editing mode for colours and graphs. Draw reads the same selection
 * index, scroll offset and edit state to choose what text, colours and extra panels to show.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LanmeLin
{
    class DebugConsoleVariablesContainer : DebugConsoleModeContainer<DebugConsoleVariable>
    {
        /// <summary>
        /// Keys that begin typing a new value when no edit is in progress. OemMinus is only in this
        /// set and not in keysWhichEditTheField, so a minus sign can only be the first character
        /// typed, e.g. "-" then "3" gives "-3".
        /// </summary>
        Keys[] keysWhichInitiateFieldEditing = new Keys[]{Keys.D0, Keys.D1, Keys.D2, Keys.D3, Keys.D4, Keys.D5, Keys.D6, Keys.D7, Keys.D8, Keys.D9, Keys.OemPeriod, Keys.OemMinus, Keys.Back, Keys.Delete};
        /// <summary>
        /// Keys that end typing. Only Enter commits the text, through SetEditFieldToVariable; Up
        /// and Down end the edit and leave the stored value as it was.
        /// </summary>
        Keys[] keysWhichEndFieldEditing = new Keys[]{Keys.Up, Keys.Down, Keys.Enter};
        /// <summary>
        /// Keys accepted while typing. Left and Right are in this set but
        /// AddCharacterToFieldWeAreEditing does nothing for them, so they never change the text.
        /// </summary>
        Keys[] keysWhichEditTheField = new Keys[]{ Keys.D0, Keys.D1, Keys.D2, Keys.D3, Keys.D4, Keys.D5, Keys.D6, Keys.D7, Keys.D8, Keys.D9, Keys.OemPeriod, Keys.Back, Keys.Delete, Keys.Left, Keys.Right };
        // Tells us we are interaing with a more detailed setting for a partiuclar variable. 
        // For example, editing the individual colour components of a 0-255 Colour variable
        bool isInDetailedEditingMode;
        /// <summary>
        /// True while graph editing moves a point's tangent instead of the point. It lives on the
        /// container, not on the variable, so it stays set when the selection moves to another
        /// graph.
        /// </summary>
        bool isInTangentMode;
        /// <summary>
        /// Which tangent of the current graph point Up and Down adjust in tangent mode; Left and
        /// Right pick the side.
        /// </summary>
        GPEnumSide tangentSideToEdit;
        /// <summary>
        /// Flipped before use on every press of 5, so starting at true means the first press passes
        /// false to GraphPoint_ComputeTangent.
        /// </summary>
        bool toggleTangentInterpoaltionIsSmooth;
        /// <summary>
        /// Flipped on each press of 6 in graph editing.
        /// </summary>
        bool toggelSegmentIsContinuousOrStep;

        //==========================================
        // Construction
        //==========================================
        internal DebugConsoleVariablesContainer() 
        {
            // Every variable starts in plain list mode: no detailed colour or graph editing and no
            // tangent editing, with the right tangent chosen.
            isInDetailedEditingMode = false;
            isInTangentMode = false;
            tangentSideToEdit = GPEnumSide.Right;
            toggleTangentInterpoaltionIsSmooth = true;
            toggelSegmentIsContinuousOrStep = true;
            
            
        }

        
        // Return's a list of all variables we have evaluated this frame.
        internal List<DebugConsoleVariable> GetDuplicateListOfVariables()
        {
            // A new list object, so callers can iterate it while UseDebugVariable calls keep
            // appending to ItemList.
            List<DebugConsoleVariable> duplicateResults = new List<DebugConsoleVariable>(this.ItemList);
            return duplicateResults;
        }

        /// <summary>
        /// Clears any numeric values we have been previously editing.
        /// </summary>
        internal override void HasJustAcquiredFocus()
        {
            // Drops any half-typed number, so coming back to this mode shows stored values rather
            // than resuming an old edit.
            this.editingNumericField = false;
            this.ClearNumericEditingField();
        }



        /// <summary>
        /// Draws this container to the screen
        /// </summary>
        internal override void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
            

            // Starts from the shared console background rectangle but pins X at 96. Text begins 10
            // px in and 3 px down, with the heading 23 px above the first row.
            Rectangle locationRect = DebugConsoleModeContainer.ConsoleBackgroundRect;
            locationRect.X = 96;
            
            int textX = locationRect.X + 10;
            int textY = locationRect.Y + 3;

            Vector2 locationToDrawAt = new Vector2(textX, textY);


            DrawPanelBacking(spriteBatch, locationRect);

            spriteBatch.DrawString(spriteFont, "Variables Mode", locationToDrawAt, DebugConsoleModeContainer.headingTextColour);
            locationToDrawAt.Y += 23;

            int listSize = ItemList.Count;
            int listIndex = 0;


            Color colourToDrawIn = Color.Black;
            // First item shown is the selected index minus the selection's row on screen. For
            // example, itemIndexing 7 with cursorPosInDisplay 2 starts drawing at item 5. The loop
            // stops after maxDisplayable rows or at the end of the list, whichever comes first.
            int itemIndex = itemIndexing - cursorPosInDisplay;
            for (listIndex = 0; listIndex < maxDisplayable && itemIndex < listSize; listIndex++, itemIndex++)
            {
                if (itemIndexing == itemIndex)
                {
                    colourToDrawIn = DebugConsoleModeContainer.selectedTextColour;
                }
                else
                {
                    colourToDrawIn = DebugConsoleModeContainer.textColour;
                }

                DebugConsoleVariable vv = ItemList[itemIndex];
                    
                // While the selected Int or Float is being typed, its row shows the typed text in
                // place of the stored value until Enter commits it.
                if (editingNumericField && itemIndexing == itemIndex )
                {
                    if (vv.Type == DebugConsoleVariableType.Float)
                    {
                        spriteBatch.DrawString(spriteFont, vv.Name + " = " + this.editNumericFieldString, locationToDrawAt, colourToDrawIn);
                    }
                    else if (vv.Type == DebugConsoleVariableType.Int)
                    {

                        spriteBatch.DrawString(spriteFont, vv.Name + " = " + this.editNumericFieldString, locationToDrawAt, colourToDrawIn);
                    }
                    else if (vv.Type == DebugConsoleVariableType.Bool)
                    {
                        // Bools are stored in IntVariableValue, and any value other than zero
                        // counts as TRUE.
                        if (vv.IntVariableValue != 0)
                        {
                            spriteBatch.DrawString(spriteFont, vv.Name + " = TRUE", locationToDrawAt, colourToDrawIn);
                        }
                        else
                        {
                            spriteBatch.DrawString(spriteFont, vv.Name + " = FALSE", locationToDrawAt, colourToDrawIn);
                        }
                    }
                }
                else
                {
                    if (vv.Type == DebugConsoleVariableType.Float)
                    {
                        spriteBatch.DrawString(spriteFont, vv.Name + " = " + vv.FloatVariableValue, locationToDrawAt, colourToDrawIn);
                    }
                    else if (vv.Type == DebugConsoleVariableType.Int)
                    {

                        spriteBatch.DrawString(spriteFont, vv.Name + " = " + vv.IntVariableValue, locationToDrawAt, colourToDrawIn);
                    }
                    else if (vv.Type == DebugConsoleVariableType.Bool)
                    {
                        if (vv.IntVariableValue != 0)
                        {
                            spriteBatch.DrawString(spriteFont, vv.Name + " = TRUE", locationToDrawAt, colourToDrawIn);
                        }
                        else
                        {
                            spriteBatch.DrawString(spriteFont, vv.Name + " = FALSE", locationToDrawAt, colourToDrawIn);
                        }
                    }
                    else if (vv.Type == DebugConsoleVariableType.Colour_HSV)
                    {
                        DrawColourVariable(spriteBatch, spriteFont, vv, locationToDrawAt, colourToDrawIn, itemIndex );
                        

                    }
                    else if (vv.Type == DebugConsoleVariableType.Graph)
                    {
                        // The large graph panel is drawn only for the selected row, and before the
                        // row's label text.
                        if (itemIndexing == itemIndex)
                        {
                            DrawGraph(spriteBatch, spriteFont, vv);
                        }


                        spriteBatch.DrawString(spriteFont, vv.Name + " = Graph", locationToDrawAt, colourToDrawIn);
                    }
                }

                // Rows are a fixed 20 px apart whatever the font's line height.
                locationToDrawAt.Y += 20;
            }
        }

        private void DrawColourVariable(SpriteBatch spriteBatch, SpriteFont spriteFont, DebugConsoleVariable vv, Vector2 topLeftCorner, Color col, int j)
        {
            // Components are shown as whole percentages from 0 to 100. The alpha value W is always
            // shown this way, whatever the mode.
            int NewHue = FloatToIntPercent(vv.vec4VariableValue.X);
            int NewSat = FloatToIntPercent(vv.vec4VariableValue.Y);
            int NewBri = FloatToIntPercent(vv.vec4VariableValue.Z);
            int Alpha = FloatToIntPercent(vv.vec4VariableValue.W);

            // Hue is stored as 0 to 360
            if (vv.isInHSVMode)
            {
                // In HSV mode, hue is shown in degrees instead. X = 0.5 shows as 180 here but as
                // 50 in RGB mode, and the result is clamped to 0 to 360.
                NewHue = GeneralMathsHelpers.Range( (int)(vv.vec4VariableValue.X * 360.0f), 0, 360);
            }
            else
            {
                NewHue = FloatToIntPercent(vv.vec4VariableValue.X);
            }

            // The name's width sets where the 32x19 swatch goes (2 px after the name) and where
            // the numbers start (45 px after it, which leaves room for the swatch).
            Vector2 stringSize = spriteFont.MeasureString( vv.Name );

            // Display the colour, and then the Variable Name + value
            spriteBatch.Draw(DebugConsoleModeContainer.ConsoleBackgroundTexture,    // Background Texture
                                new Rectangle((int)topLeftCorner.X + (int)stringSize.X + 2, (int)topLeftCorner.Y + 4, 32, 19),    // Location Rect
                                vv.GetColourOpaque());   // Colour in center of texture

            Vector2 cursorPos = topLeftCorner;
            spriteBatch.DrawString(spriteFont, vv.Name, cursorPos, col);
            cursorPos.X += stringSize.X;
            cursorPos.X += 45;

            float XGap = 0;

            string secondPart;

            secondPart = NewHue.ToString() + ",";
            // Each component gets its own colour so the one being edited stands out. The check
            // itemIndexing == j limits that to the selected row, and vec4CurrentComponentEditing
            // picks which of the four entries is highlighted.
            spriteBatch.DrawString(spriteFont, secondPart, cursorPos, GetHSVComponentColour(itemIndexing == j, vv.vec4CurrentComponentEditing == 0));
            cursorPos.X += spriteFont.MeasureString(secondPart).X + XGap;

            secondPart = NewSat.ToString() + ",";
            spriteBatch.DrawString(spriteFont, secondPart, cursorPos, GetHSVComponentColour(itemIndexing == j, vv.vec4CurrentComponentEditing == 1));
            cursorPos.X += spriteFont.MeasureString(secondPart).X + XGap;

            secondPart = NewBri.ToString() + ",";
            spriteBatch.DrawString(spriteFont, secondPart, cursorPos, GetHSVComponentColour(itemIndexing == j, vv.vec4CurrentComponentEditing == 2));
            cursorPos.X += spriteFont.MeasureString(secondPart).X + XGap;

            secondPart = Alpha.ToString();
            spriteBatch.DrawString(spriteFont, secondPart, cursorPos, GetHSVComponentColour(itemIndexing == j, vv.vec4CurrentComponentEditing == 3));

            // Draw additional backing rectangle
            if (itemIndexing == j)
            {
                // The details panel with the large swatch and the RGB and HSV strings is shown
                // only for the selected colour row.
                DrawColourVariable_ExtraPanel(spriteBatch, spriteFont, vv);
            }

        }

        private void DrawColourVariable_ExtraPanel(SpriteBatch spriteBatch, SpriteFont spriteFont, DebugConsoleVariable vv)
        {
            float lineSize = 19;
            float lineSeperatorSize = 5;
            float screenWidth = 1280;
            float screenHeight = 720;

            // The 1280x720 starting values are always replaced by the real back-buffer size here.
            screenWidth = spriteBatch.GraphicsDevice.PresentationParameters.Bounds.Width;
            screenHeight = spriteBatch.GraphicsDevice.PresentationParameters.Bounds.Height;

            float panelWidth = screenWidth * 0.85f;
            // Three text lines plus padding: 19 * 3 + 5 * 3.5 = 74.5, which becomes 75 px once
            // cast and 1 is added.
            float panelHeight = lineSize * 3 + lineSeperatorSize * 3.5f;

            // Position of panel
            float posX = screenWidth * 0.075f;
            float posY = screenHeight * 0.075f;

            Rectangle rect;
            // Placed 7.5% in from the top-left corner. The width is 85% of the screen but capped
            // at 600 px; at 1280 wide, 1088 + 1 becomes 600.
            rect = new Rectangle((int)posX, (int)posY, Math.Min((int)panelWidth + 1, 600), (int)panelHeight + 1 );
            spriteBatch.Draw(DebugConsoleModeContainer.ConsoleBackgroundTexture, rect, new Color(0, 0, 0, 0.4f));



            // draw a small colour sqaure with a black background
            int squareWidth = 200;
            int sqaureBorder = 5;
            int colourBorder = 5;

            // draw a small colour sqaure with a black background
            rect = new Rectangle((int)posX, (int)posY, squareWidth, (int)panelHeight+1);
            spriteBatch.Draw(DebugConsoleModeContainer.ConsoleBackgroundTexture, rect, Color.Black);

            rect = new Rectangle((int)posX + sqaureBorder, (int)posY + colourBorder, squareWidth - sqaureBorder*2, (int)panelHeight+1 - colourBorder*2 );
            // Inner swatch with a 5 px black border on each side. With the 75 px panel it is 190 x
            // 65 px, drawn with GetColour, not the opaque colour used in the list row.
            spriteBatch.Draw(DebugConsoleModeContainer.ConsoleBackgroundTexture, rect, vv.GetColour());




            // Draw the RGB values to the right 
            float textPosX = posX + squareWidth + lineSeperatorSize;
            float textPosY = posY + lineSeperatorSize;

            Color textCol = new Color(0.5f, 0.5f, 0.5f, 0.4f);

            string msg;
            // The first line shows the key hint when not in detailed mode, and the current colour
            // mode once editing.
            if (this.isInDetailedEditingMode == false)
            {
                spriteBatch.DrawString(spriteFont, "Press Enter To Edit Color", new Vector2(textPosX, textPosY), textCol);
            }
            else
            {
                if (vv.isInHSVMode)
                {
                    spriteBatch.DrawString(spriteFont, "HSV Mode  1-Toggle mode", new Vector2(textPosX, textPosY), textCol);
                }
                else
                {
                    spriteBatch.DrawString(spriteFont, "RGB Mode  1-Toggle mode", new Vector2(textPosX, textPosY), textCol);
                }
            }

            // returns Hex or RGB values
            msg = vv.Colour_GetRGBString();
            spriteBatch.DrawString(spriteFont, msg, new Vector2(textPosX, textPosY + (lineSize * 1)), textCol);

            msg = vv.Colour_GetHSVString();
            spriteBatch.DrawString(spriteFont, msg, new Vector2(textPosX, textPosY + (lineSize * 2)), textCol);
        }



        /// <summary>
        /// Returns the colour of the particular component which we are hilighting.
        /// </summary>
        private Color GetHSVComponentColour(bool is_selected, bool is_ComponentSelected)
        {
            // Truth table: a row that is not selected uses textColour. A selected row uses
            // selectedTextColour, except that the selected component turns red, and only while
            // detailed editing mode is on.
            Color result = new Color();

            if (is_selected)
            {
                if( is_ComponentSelected )
                    result = Color.Red;
                else
                    result = DebugConsoleModeContainer.selectedTextColour;

                // Outside detailed editing, no single component is singled out, so the red
                // highlight chosen just above is replaced.
                if (this.isInDetailedEditingMode == false)
                {
                    result = DebugConsoleModeContainer.selectedTextColour;
                }
            }
            else
            {
                result = DebugConsoleModeContainer.textColour;
            }

            return result;
        }

        /// <summary>
        /// Scales 0 to 1 into a whole-number percentage by truncation, clamped to 0 to 100. For
        /// example, 0.456 gives 45, -0.2 gives 0 and 1.5 gives 100.
        /// </summary>
        int FloatToIntPercent( float f )
        {
            int Result = (int)(f * 100.0f);
            if (Result < 0) return 0;
            if (Result > 100) return 100;

            return Result;
        }










        private void DrawGraph(SpriteBatch spriteBatch, SpriteFont spriteFont, DebugConsoleVariable vv )
        {
            float screenWidth = 1280;
            float screenHeight = 720;

            screenWidth = spriteBatch.GraphicsDevice.PresentationParameters.Bounds.Width;
            screenHeight = spriteBatch.GraphicsDevice.PresentationParameters.Bounds.Height;

            float panelWidth = screenWidth * 0.85f;
            // Unlike the colour panel, this one has no 600 px cap. At 1280x720 it is 1088 x 612
            // px, starting at (96, 54).
            float panelHeight = screenHeight * 0.85f;

            // Position of panel
            float posX = screenWidth * 0.075f;
            float posY = screenHeight * 0.075f;

            Rectangle rect;
            rect = new Rectangle((int)posX, (int)posY, (int)panelWidth + 1, (int)panelHeight + 1);
            spriteBatch.Draw(DebugConsoleModeContainer.ConsoleBackgroundTexture, rect, new Color(0, 0, 0, 0.4f));

            // Draw some background lines inside the panel
            // Magix numbers
            int numVertLines = 4;
            int numHorzLines = 4;
            int yOffset = 0;

            // The loop runs numVertLines + 1 times, so both edges and the lines inside are drawn.
            // That gives 5 lines, 272 px apart at 1280 wide.
            for (int lineNum = 0; lineNum < numVertLines + 1; lineNum++)
            {
                rect = new Rectangle((int)(posX + lineNum * panelWidth / numVertLines - yOffset) , (int)posY, 1, (int) panelHeight );
                spriteBatch.Draw(DebugConsoleModeContainer.ConsoleBackgroundTexture, rect, new Color(0, 0, 0, 0.4f));
            }

            // Same scheme for horizontal lines: 5 lines, 153 px apart when the panel is 612 px
            // tall.
            for (int lineNum = 0; lineNum < numHorzLines + 1; lineNum++)
            {
                rect = new Rectangle((int)posX, (int)(posY + lineNum * panelHeight / numHorzLines - yOffset), (int)panelWidth, 1);
                spriteBatch.Draw(DebugConsoleModeContainer.ConsoleBackgroundTexture, rect, new Color(0, 0, 0, 0.4f));
            }


            // Display the current point editing
            Color textCol = new Color(0.4f, 0.4f, 0.4f, 0.4f);

            Vector2 currentPoint = vv.GetCurrentGraphPoint();
            string msg;
            // Magix Number
            float textPosX = posX + 5;
            float textPosY = posY + 5;
            int curPointEditing = vv.grCurrentPointEditing;

            float lineYSize = 19;

            // The header line depends on the mode: the point's coordinates, the chosen tangent's
            // value when in tangent mode, or a prompt to press Enter. The key list is shown only
            // while editing.
            if (isInDetailedEditingMode)
            {
                if (isInTangentMode == false)
                {
                    spriteBatch.DrawString(spriteFont, "Point " + curPointEditing + " = (" + currentPoint.X.ToString("F2") + "," + currentPoint.Y.ToString("F2") + ")", new Vector2(textPosX, textPosY), textCol);
                }
                else
                {
                    msg = " ";
                    float tangentVal = 0;
                    float tanIn = 0;
                    float tanOut = 0;
                    vv.GetCurrentGraphTangents(out tanIn, out tanOut);
                    // Left means the incoming tangent and Right the outgoing one, matching the out
                    // parameters of GetCurrentGraphTangents.
                    if (this.tangentSideToEdit == GPEnumSide.Left)  // tangent in
                    {
                        msg = "Left Tangent";
                        tangentVal = tanIn;
                    }
                    else
                    {
                        msg = "Right Tangent";
                        tangentVal = tanOut;
                    }
                    spriteBatch.DrawString(spriteFont, "Point " + curPointEditing + " " + msg + " = " + tangentVal.ToString("F2"), new Vector2(textPosX, textPosY), textCol);
                }

                spriteBatch.DrawString(spriteFont, "1-Prev  2-Next  3-Delete  4-Add", new Vector2(textPosX, textPosY + lineYSize * 1), textCol);
                spriteBatch.DrawString(spriteFont, "5-Interpolation  6-Step  7-Edit Tangents  8 or 9-ReCalc Tangents", new Vector2(textPosX, textPosY + lineYSize * 2), textCol);
                spriteBatch.DrawString(spriteFont, "0-Send to Clipboard", new Vector2(textPosX, textPosY + lineYSize * 3), textCol);
            }
            else
            {
                spriteBatch.DrawString(spriteFont, "Press Enter To Edit Point ", new Vector2(textPosX, textPosY), textCol);
            }

            // Draw a large number of points on the curve, very small really usesless method
            // Magic number
            int numLines = 200;
            // The loop runs numLines + 1 times, so t goes from 0 to 1 inclusive in 201 steps. Each
            // step draws one pixel taken from the 1x1 source rectangle at (1, 1) of the background
            // texture.
            for (int lineNum = 0; lineNum < numLines + 1; lineNum++)
            {
                Vector2 locationOnCurve = vv.GetGraphPoint_0to1((float)lineNum / (float)numLines);

                float x = posX + panelWidth * locationOnCurve.X;
                // Screen Y grows downward, so the curve's Y is flipped. Y = 0 lands on the panel's
                // bottom edge and Y = 1 on its top.
                float y = posY - panelHeight * locationOnCurve.Y + panelHeight;

                spriteBatch.Draw(DebugConsoleModeContainer.ConsoleBackgroundTexture, new Vector2(x, y), new Rectangle(1, 1, 1, 1), new Color(0.9f, 0.7f, 0.9f, 0.5f));
            }


            // Draw all of the sample poitns on the curve
            numLines = vv.curveVariable.Keys.Count;

            Color colourOfDot = new Color();
            for (int lineNum = 0; lineNum < numLines; lineNum++)
            {
                // Here the overload is given a key index instead of a 0 to 1 fraction, so each dot
                // lands on one of the curve's stored keys.
                Vector2 locationOnCurve = vv.GetGraphPoint_0to1( lineNum );

                int pointX = (int)(posX + panelWidth * locationOnCurve.X);
                int pointY = (int)(posY - panelHeight * locationOnCurve.Y + panelHeight);

                if( vv.grCurrentPointEditing == lineNum )
                    colourOfDot = new Color(1.0f, 0, 0, 0.5f);
                else
                    colourOfDot = new Color(0, 1.0f, 0, 0.5f);

                // A 3x3 dot centred on the key by the -1 offsets: red for the point being edited,
                // green for the others, both half transparent.
                spriteBatch.Draw(DebugConsoleModeContainer.ConsoleBackgroundTexture, new Vector2(pointX - 1, pointY - 1), new Rectangle(1, 1, 3, 3), colourOfDot);
                
            }
        }








        /// <summary>
        /// Returns true if a variable with this name has already been requested.
        /// </summary>
        private bool DoesVariableExist( string name )
        {
            // Used by the read-only getters, so a lookup never creates an entry.
            return ItemDictionary.ContainsKey(name);
        }

        public float UseDebugVariable(string Name, float InitialValue)
        {
            // Float variables made through this overload step by 0.1 per arrow press.
            return UseDebugVariable(Name, InitialValue, 0.1f);
        }

        public float UseDebugVariable(string Name, float InitialValue, float IncrDecrAmount)
        {
            // On the first call with a name, the variable is made with InitialValue as both its
            // current and original value, and its list index is recorded. Later calls ignore
            // InitialValue and IncrDecrAmount and return whatever the console has set.
            // ItemDictionary[name] always equals the entry's position in ItemList, because the
            // index is taken from Count just before Add.
            DebugConsoleVariable vv;
            if (this.ItemDictionary.ContainsKey(Name))
            {
                // Always get the type from the container for this type of variable
                int foundItem = this.ItemDictionary[Name];
                // The stored entry's type is not checked. If a name was first created as a
                // different type, this returns that entry's FloatVariableValue.
                vv = this.ItemList[foundItem];
            }
            else
            {
                vv = new DebugConsoleVariable();
                vv.SetValues(Name, InitialValue, InitialValue, IncrDecrAmount);
                this.ItemDictionary.Add(Name, this.ItemList.Count);
                this.ItemList.Add(vv);
            }

            return vv.FloatVariableValue;
        }


        /// <summary>
        /// Read-only: an unknown name returns 0 and is not registered, so it never shows up in the
        /// console list.
        /// </summary>
        public float UseDebugFloatVariable(string Name)
        {
            if (DoesVariableExist(Name) == false)
            {
                return 0;
            }

            int foundItem = this.ItemDictionary[Name];
            var varItem = this.ItemList[foundItem];
            return varItem.FloatVariableValue;
        }

        public int UseDebugVariable(string Name, int InitialValue)
        {
            // Int variables made through this overload step by 1 per arrow press.
            return UseDebugVariable(Name, InitialValue, 1);
        }

        public int UseDebugVariable(string Name, int InitialValue, int IncrDecrAmount)
        {
            DebugConsoleVariable vv;
            if (this.ItemDictionary.ContainsKey(Name))
            {
                // Always get the type from the container for this type of variable
                int foundItem = ItemDictionary[Name];
                vv = ItemList[foundItem];
            }
            else
            {
                vv = new DebugConsoleVariable();
                // The ints are passed to SetValues, so this creates the variable the same way as
                // the float overload but with the int values.
                vv.SetValues(Name, InitialValue, InitialValue, IncrDecrAmount);
                this.ItemDictionary.Add(Name, this.ItemList.Count);
                this.ItemList.Add(vv);
            }

            return vv.IntVariableValue;
        }

        public int UseDebugIntVariable(string Name)
        {
            if (DoesVariableExist(Name) == false)
            {
                return 0;
            }

            int foundItem = this.ItemDictionary[Name];
            var varItem = this.ItemList[foundItem];
            return varItem.IntVariableValue;
        }

        public bool UseDebugVariable(string Name, bool InitialValue)
        {
            DebugConsoleVariable vv;
            if (this.ItemDictionary.ContainsKey(Name))
            {
                // Always get the type from the container for this type of variable
                int foundItem = ItemDictionary[Name];
                vv = ItemList[foundItem];
            }
            else
            {
                vv = new DebugConsoleVariable();
                // Bools have no step size. The value is read back from IntVariableValue, where
                // zero means false and anything else means true.
                vv.SetValues(Name, InitialValue, InitialValue);
                ItemDictionary.Add(Name, ItemList.Count);
                ItemList.Add(vv);
            }
            if (vv.IntVariableValue == 0)
            {
                return false;
            }
            else
            {
                return true;
            }

            
        }

        /// <summary>
        /// Read-only: an unknown name returns false and creates nothing.
        /// </summary>
        public bool UseDebugBoolVariable(string Name)
        {
            if (DoesVariableExist(Name) == false)
            {
                return false;
            }
            else
            {
                int foundItem = ItemDictionary[Name];
                var vv = ItemList[foundItem];
                if (vv.IntVariableValue == 0)
                    return false;
                else
                    return true;
            }
        }

        public Vector4 UseDebugVariable(string Name, DebugConsoleVariableType vtype, Vector4 InitialValue, Vector4 IncrDecrAmount)
        {
            return UseDebugVariable(Name, vtype, InitialValue, IncrDecrAmount, false);
        }

        /// <summary>
        /// The HSV flag is applied only when the entry is first created. On later calls the
        /// console's own toggle decides the mode.
        /// </summary>
        public Vector4 UseDebugVariable(string Name, DebugConsoleVariableType vtype, Vector4 InitialValue, Vector4 IncrDecrAmount, bool isInHSVMode)
        {
            DebugConsoleVariable vv;
            if (this.ItemDictionary.ContainsKey(Name))
            {
                // Always get the type from the container for this type of variable
                int foundItem = this.ItemDictionary[Name];
                vv = this.ItemList[foundItem];
            }
            else
            {
                vv = new DebugConsoleVariable();
                vv.SetValues(Name, vtype, InitialValue, InitialValue, IncrDecrAmount);
                vv.isInHSVMode = isInHSVMode;
                this.ItemDictionary.Add(Name, this.ItemList.Count);
                this.ItemList.Add(vv);
            }

            // Colour entries return the result of GetColour_Vec4 rather than the raw components,
            // which may be held as HSV. Other vector entries return vec4VariableValue unchanged.
            if (vv.Type == DebugConsoleVariableType.Colour_HSV)
            {
                return vv.GetColour_Vec4();
            }
            else
            {
                return vv.vec4VariableValue;
            }
        }

        /// <summary>
        /// An unknown name returns a zero Vector4 and creates nothing.
        /// </summary>
        public Vector4 UseDebugVector4ColourVariable(string Name)
        {
            if (DoesVariableExist(Name) == false)
            {
                return new Vector4();
            }

            int foundItem = this.ItemDictionary[Name];
            var vv = this.ItemList[foundItem];
            return vv.GetColour_Vec4();
        }

        public Vector4 UseDebugVector4Variable(string Name)
        {
            if (DoesVariableExist(Name) == false)
            {
                return new Vector4();
            }

            int foundItem = this.ItemDictionary[Name];
            var varItem = this.ItemList[foundItem];
            return varItem.vec4VariableValue;
        }

        /// <summary>
        /// Returns the value of the graph at the given position.
        /// </summary>
        public float UseDebugGraphVariable( string Name, float t )
        {
            // An unknown name returns 0 without creating a graph. Otherwise t is passed to
            // EvaluateGraph on the stored entry.
            if (DoesVariableExist(Name) == false)
            {
                return 0;
            }

            int foundItem = ItemDictionary[Name];
            var varItem = ItemList[foundItem];
            return varItem.EvaluateGraph( t );
        }


        /// <summary>
        /// Returns null for an unknown name, so callers must check it before using the Curve.
        /// </summary>
        public Curve UseDebugGraphVariable(string Name)
        {
            if (DoesVariableExist(Name) == false)
            {
                return null;
            }

            int foundItem = ItemDictionary[Name];
            var vv = ItemList[foundItem];
            return vv.curveVariable;
        }

        public void GraphVariable_Setup(string Name, params float[] graphPoints)
        {

            // The points are applied only while grHaveAddedGraphPoints is false. This lets the
            // call run every frame without undoing edits made in the console.
            DebugConsoleVariable vv = GetCreateDebugVariable(Name);


            if (vv.grHaveAddedGraphPoints == false)
            {
                vv.SetValues_Graph(Name, graphPoints);
            }
        }

        public void GraphVariable_Setup(string Name, float amountToMovePointsX, float amountToMovePointsY, float minX, float maxX, float minY, float maxY)
        {
            DebugConsoleVariable vv = GetCreateDebugVariable(Name);

            // Unlike the points overload, this applies the movement steps and X/Y limits on every
            // call.
            vv.SetValues_Graph(Name, amountToMovePointsX, amountToMovePointsY, minX, maxX, minY, maxY);
        }



        /// <summary>
        /// Finds or appends an entry without calling SetValues. The new entry gets its name and
        /// values only from the SetValues_Graph call its callers make right after.
        /// </summary>
        private DebugConsoleVariable GetCreateDebugVariable( string Name )
        {
            DebugConsoleVariable vv;
            if (this.ItemDictionary.ContainsKey(Name))
            {
                // Always get the type from the container for this type of variable
                int foundItem = ItemDictionary[Name];
                vv = ItemList[foundItem];
            }
            else
            {
                vv = new DebugConsoleVariable();
                this.ItemDictionary.Add(Name, this.ItemList.Count);
                this.ItemList.Add(vv);
            }

            return vv;
        }








        private void IncrementCurrentVariable()
        {
            // The index check covers an empty list, where itemIndexing may still be 0. The shift
            // states for decrease and increase are passed on so the variable can choose its step
            // size.
            if (this.itemIndexing < this.ItemList.Count)
            {
                var vv = this.ItemList[this.itemIndexing];
                vv.Increment(DebugConsoleModeContainer.isDecreaseModifierDown, DebugConsoleModeContainer.isIncreaseModifierDown);
                // Writing the entry back keeps the list slot holding the updated variable.
                this.ItemList[this.itemIndexing] = vv;
            }
        }

        private void DecrementCurrentVariable()
        {
            if (this.itemIndexing < this.ItemList.Count)
            {
                DebugConsoleVariable vv = this.ItemList[this.itemIndexing];
                vv.Decrement(DebugConsoleModeContainer.isDecreaseModifierDown, DebugConsoleModeContainer.isIncreaseModifierDown);
                this.ItemList[this.itemIndexing] = vv;
            }
        }

        private void RevertCurrentVariableToOriginalValue()
        {
            if (this.itemIndexing < this.ItemList.Count)
            {
                var vv = this.ItemList[this.itemIndexing];
                // Restores the value the variable was created with, i.e. the InitialValue from its
                // first UseDebugVariable call.
                vv.RevertToOriginalValue();
                this.ItemList[this.itemIndexing] = vv;
            }

        }

        internal override void HandleUserInput(Keys keyPressed)
        {
            // An empty list reports Int, so no detailed editing mode can be toggled while nothing
            // is selected.
            DebugConsoleVariableType var = GetCurrentVariableType();

            if (var == DebugConsoleVariableType.Colour_HSV ||
                var == DebugConsoleVariableType.Graph)
            {
                // This runs before the branch below, so the Enter that turns detailed mode on or
                // off is seen with the new state. Entering sends that Enter to the colour or graph
                // handler, which ignores it. Leaving sends it through plain list handling, where a
                // non-editing Enter does nothing.
                CheckForDetailedEditingModeActivation(keyPressed);
            }


            // In plain list mode, keys go to navigation, arrow steps, typed editing and revert, in
            // that order. In detailed mode, every key goes to the handler for the selected
            // variable's type.
            if (isInDetailedEditingMode == false)
            {
                UserInputUpOrDownPressed(keyPressed);

                UserInputLeftOrRightPressed(keyPressed);

                HandleUserInputForVariables(keyPressed);

                CheckForRevertToOriginalValue(keyPressed);
            }
            else if( var == DebugConsoleVariableType.Colour_HSV )
            {
                HandleColourHSVUserInput(keyPressed);
            }
            else if( var == DebugConsoleVariableType.Graph )
            {
                HandleGraphUserInput(keyPressed);
            }
        }

        private DebugConsoleVariableType GetCurrentVariableType()
        {
            if (this.itemIndexing < this.ItemList.Count)
            {
                DebugConsoleVariable vv = this.ItemList[this.itemIndexing];
                return vv.Type;
            }
            return DebugConsoleVariableType.Int;
        }

        private void CheckForDetailedEditingModeActivation(Keys keyPressed)
        {
            // Enter only toggles detailed mode when no number is being typed, so committing a
            // typed value can never also open the colour or graph editor.
            if (keyPressed == Keys.Enter && this.editingNumericField == false)
            {
                // Vector colour type variables will enter a detailed editing mode
                isInDetailedEditingMode = !isInDetailedEditingMode;
            }
        }



        private void UserInputLeftOrRightPressed(Keys keyPressed)
        {
            {
                if (keyPressed == Keys.Left)
                {
                    DecrementCurrentVariable();
                }

                if (keyPressed == Keys.Right)
                {
                    IncrementCurrentVariable();
                }
            }
        }

        private void HandleUserInputForVariables(Keys keyPressed)
        {
            // Typing starts only for Int and Float. The field is cleared and the first key applied
            // at once, so pressing 5 shows "5" straight away, while Backspace or Delete start with
            // an empty field.
            if (editingNumericField == false)
            {
                for (int count = 0; count < this.keysWhichInitiateFieldEditing.Length; count++)
                {
                    if (keyPressed == keysWhichInitiateFieldEditing[count])
                    {
                        if (itemIndexing < this.ItemList.Count)
                        {
                            DebugConsoleVariableType type = this.ItemList[itemIndexing].Type;
                            if (type != DebugConsoleVariableType.Bool &&
                                type != DebugConsoleVariableType.Colour_HSV &&
                                type != DebugConsoleVariableType.Graph)
                            {
                                this.editingNumericField = true;
                                this.ClearNumericEditingField();
                                this.AddCharacterToFieldWeAreEditing(keyPressed);
                            }
                        }
                    }
                }
            }
            else
            {
                // Up, Down and Enter all stop typing, but only Enter parses and stores the text.
                // Up and Down also reach UserInputUpOrDownPressed in HandleUserInput, which runs
                // before this method.
                for (int count = 0; count < this.keysWhichEndFieldEditing.Length; count++)
                {
                    if (keyPressed == keysWhichEndFieldEditing[count])
                    {
                        this.editingNumericField = false;
                        if (keyPressed == Keys.Enter)
                        {
                            SetEditFieldToVariable();
                        }
                    }
                }

                // The end keys and the edit keys do not overlap, so a key that ends typing is
                // never also added to the text.
                for (int count = 0; count < this.keysWhichEditTheField.Length; count++)
                {
                    if (keyPressed == keysWhichEditTheField[count])
                    {
                        this.AddCharacterToFieldWeAreEditing(keyPressed);
                    }
                }
            }
        }

        private void MoveCursorWhileEditing(Keys keyPressed)
        {
        }

        private void CheckForRevertToOriginalValue(Keys keyPressed)
        {
            // R resets the selected variable to its original value. This is reached only outside
            // detailed mode.
            if (keyPressed == Keys.R)
                RevertCurrentVariableToOriginalValue();
        }



        /// <summary>
        /// Copy the string we have in our numeric edit field to the variable we are wanting to change.
        /// Note we cannot change variables if we are not editing a numeric field.
        /// </summary>
        private void SetEditFieldToVariable()
        {
            // Empty or unparsable text stores zero. For example, "-" alone gives 0. Parsing uses
            // the invariant culture, so '.' is the decimal separator in every locale.
            if (itemIndexing < this.ItemList.Count)
            {
                var vv = ItemList[itemIndexing];

                if (vv.Type == DebugConsoleVariableType.Int)
                {
                    int parsedInt;
                    // An Int field never holds '.', because AddDecimalPoint adds one only for
                    // Float variables. So only a lone "-" or an over-long number fails here.
                    if ( this.editNumericFieldString.Length > 0 && int.TryParse(editNumericFieldString.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedInt) )
                    {
                        vv.SetValue(parsedInt);
                    }
                    else
                    {
                        vv.SetValue(0);
                    }

                    // Writing the entry back keeps the list slot holding the value just parsed.
                    ItemList[itemIndexing] = vv;
                }
                else
                {
                    if (vv.Type == DebugConsoleVariableType.Float)
                    {
                        float parsedFloat;
                        if (this.editNumericFieldString.Length > 0 && float.TryParse(editNumericFieldString.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out parsedFloat))
                        {
                            vv.SetValue(parsedFloat);
                        }
                        else
                        {
                            vv.SetValue(0.0f);
                        }

                        ItemList[itemIndexing] = vv;
                    }
                }
            }

        }


        /// <summary>
        /// Depending upon the key pressed, we construct a new numeric string for the variable we are
        /// currently editing.
        /// </summary>
        private void AddCharacterToFieldWeAreEditing(Keys keyPressed)
        {
            Keys key = keyPressed;
            switch (key)
            {
                // A decimal point is added only when the selected variable is a Float.
                case Keys.OemPeriod:
                    {
                        this.AddDecimalPoint();
                        break;
                    }
                case Keys.OemMinus:
                    {
                        this.AppendCharToEditField('-');
                        break;
                    }
                case Keys.D0:
                    {
                        this.AppendCharToEditField('0');
                        break;
                    }
                case Keys.D1:
                    {
                        this.AppendCharToEditField('1');
                        break;
                    }
                case Keys.D2:
                    {
                        this.AppendCharToEditField('2');
                        break;
                    }
                case Keys.D3:
                    {
                        this.AppendCharToEditField('3');
                        break;
                    }
                case Keys.D4:
                    {
                        this.AppendCharToEditField('4');
                        break;
                    }
                case Keys.D5:
                    {
                        this.AppendCharToEditField('5');
                        break;
                    }
                case Keys.D6:
                    {
                        this.AppendCharToEditField('6');
                        break;
                    }
                case Keys.D7:
                    {
                        this.AppendCharToEditField('7');
                        break;
                    }
                case Keys.D8:
                    {
                        this.AppendCharToEditField('8');
                        break;
                    }
                case Keys.D9:
                    {
                        this.AppendCharToEditField('9');
                        break;
                    }
                case Keys.Back:     //Backspace
                    {
                        // Backspace and Delete each clear the whole field rather than one
                        // character.
                        this.ClearNumericEditingField();
                        break;
                    }
                case Keys.Delete:
                    {
                        this.ClearNumericEditingField();
                        break;
                    }

                // These keys are listed so that they explicitly leave the text unchanged.
                case Keys.Space:
                    {
                        break;
                    }
                case Keys.PageDown:
                    {
                        break;
                    }
                case Keys.PageUp:
                    {
                        break;
                    }
                case Keys.End:
                    {
                        break;
                    }
                case Keys.Home:
                    {
                        break;
                    }
                case Keys.Left:
                    {
                        break;
                    }
                case Keys.Up:
                    {
                        break;
                    }
                case Keys.Right:
                    {
                        break;
                    }
                case Keys.Down:
                    {
                        break;
                    }
                case Keys.Select:
                    {
                        break;
                    }
                case Keys.Print:
                    {
                        break;
                    }
                case Keys.Execute:
                    {
                        break;
                    }
                case Keys.PrintScreen:
                    {
                        break;
                    }
                case Keys.Insert:
                    {
                        break;
                    }
                case Keys.Help:
                    {
                        break;
                    }
            }
            // Every key press is followed by a cleanup pass, so the text is tidied after each
            // character rather than only when it is committed.
            this.ValidateNumericFieldString();
        }

        private void AppendCharToEditField( char character )
        {
            this.editNumericFieldString.Append(character);
        }

        private void AddDecimalPoint()
        {
            if (itemIndexing < this.ItemList.Count)
            {
                var vv = ItemList[itemIndexing];
                if (vv.Type == DebugConsoleVariableType.Float)
                {
                    this.AppendCharToEditField('.');
                }
            }
        }

        private void ClearNumericEditingField()
        {
            // A new, empty builder replaces the old text. Both starting an edit and Backspace or
            // Delete go through here.
            this.editNumericFieldString = new StringBuilder();
        }

        /// <summary>
        /// Strips out extra decimals, and removes invalid strings.
        /// </summary>
        private void ValidateNumericFieldString()
        {
            int stringLength = this.editNumericFieldString.Length;

            if (stringLength == 0)
            {
                return;
            }

            // A leading '.' gets a '0' put in front of it, so typing "." first gives "0.".
            if (editNumericFieldString[0] == '.')
            {
                this.editNumericFieldString.Insert(0, "0");
            }

            stringLength = this.editNumericFieldString.Length;

            // Each key adds at most one character, so dropping the last one keeps the text at 10
            // characters. An 11th digit never appears.
            if (stringLength > 10)
            {
                this.editNumericFieldString.Remove(stringLength - 1, 1);
            }

            stringLength = this.editNumericFieldString.Length;
            int numDecimalPointFound = 0;
            // Any '.' after the first is deleted, e.g. "1.2." becomes "1.2".
            for (int count = 0; count < stringLength; count++)
            {
                if (this.editNumericFieldString[count] == ('.'))
                {
                    numDecimalPointFound += 1;
                    if (numDecimalPointFound > 1)
                    {
                        this.editNumericFieldString.Remove(count, 1);
                    }
                }
            }
        }

        internal void LoadDebugVariable( DebugConsoleVariable loadedVariable )
        {
            // Entries with an empty name are ignored, which keeps an empty string out of
            // ItemDictionary as a key.
            if (loadedVariable.Name.Length == 0)
                return;
        
            string nameOfVariable = loadedVariable.Name;
            if (this.ItemDictionary.ContainsKey(nameOfVariable))
            {
                // Override the value of this variable
                DebugConsoleVariable variable = this.ItemList[ItemDictionary[nameOfVariable]];
                // An existing variable keeps its type, step sizes and graph. Only the float, int
                // and vector values and the colour mode are taken from the loaded one.
                variable.FloatVariableValue = loadedVariable.FloatVariableValue;
                variable.IntVariableValue = loadedVariable.IntVariableValue;
                if (variable.isInHSVMode != loadedVariable.isInHSVMode)
                {
                    // The mode is switched through the converting toggle before the vector is
                    // copied, so isInHSVMode matches the loaded value. The loaded raw components
                    // then overwrite whatever the conversion produced.
                    variable.Colour_ToggleHSVRGBModeAndConvert();
                }
                variable.vec4VariableValue = loadedVariable.vec4VariableValue;
                this.ItemList[ItemDictionary[nameOfVariable]] = variable;
            }
            else
            {
                // Add a new entry for this new variable
                this.ItemDictionary.Add(nameOfVariable, this.ItemList.Count);
                // A name not yet used in code is added exactly as loaded, so it appears in the
                // list before any UseDebug* call asks for it.
                this.ItemList.Add(loadedVariable);
            }
        }

        //==========================================
        // 
        // HandleColourHSVUserInput
        // 
        //==========================================
        private void HandleColourHSVUserInput(Keys keyPressed)
        {
            // Guards against an empty list or a selection past the end before indexing.
            if (itemIndexing >= this.ItemList.Count)
            {
                return;
            }

            DebugConsoleVariable vv = this.ItemList[itemIndexing];
            HandleColourHSVUserInputForVariable(vv, keyPressed);
        }

        private void HandleColourHSVUserInputForVariable(DebugConsoleVariable variable, Keys keyPressed)
        {
            // Left and Right choose the component, Up and Down adjust it, and 1 switches between
            // HSV and RGB with conversion. The calls act on the entry taken from the list; nothing
            // is written back to the list slot afterwards.
            if (keyPressed == Keys.Left)
            {
                variable.ColourHSV_PrevComponent();
            }

            if (keyPressed == Keys.Right)
            {
                variable.ColourHSV_NextComponent();
            }

            if (IsUpBeingPressed(keyPressed))
            {
                variable.ColourHSV_IncrementComponent();
            }

            if (IsDownBeingPressed(keyPressed))
            {
                variable.ColourHSV_DecrementComponent();
            }

            if (keyPressed == Keys.D1)
            {
                variable.Colour_ToggleHSVRGBModeAndConvert();
            }
          
        }


        //==========================================
        // 
        // HandleGraphUserInput
        // 
        //==========================================
        private void HandleGraphUserInput(Keys keyPressed)
        {
            // Same guard as the colour handler: nothing happens when the selection does not match
            // an item.
            if (itemIndexing >= this.ItemList.Count)
            {
                return;
            }

            DebugConsoleVariable vv = this.ItemList[itemIndexing];
            HandleGraphUserInputForVariable(vv, keyPressed);
        }

        private void HandleGraphUserInputForVariable(DebugConsoleVariable variable, Keys keyPressed)
        {
            // 1 and 2 move between points, and they work in both point and tangent mode.
            if (keyPressed == Keys.D1)
            {
                variable.Graph_MoveToPrevPoint();
            }

            if (keyPressed == Keys.D2)
            {
                variable.Graph_MoveToNextPoint();
            }


            // In point mode, the arrows move the current point in X and Y. In tangent mode, Up and
            // Down change the chosen tangent, and Left and Right only choose which side to edit.
            if (isInTangentMode == false)
            {
                if (keyPressed == Keys.Left)
                {
                    variable.GraphPoint_MoveX_Decrease();
                }

                if (keyPressed == Keys.Right)
                {
                    variable.GraphPoint_MoveX_Increase();
                }

                if (IsUpBeingPressed(keyPressed))
                {
                    variable.GraphPoint_MoveY_Increase();
                }

                if (IsDownBeingPressed(keyPressed))
                {
                    variable.GraphPoint_MoveY_Decrease();
                }
            }
            else
            {
                if (IsUpBeingPressed(keyPressed))
                {
                    variable.GraphPoint_MoveTangent_Up(this.tangentSideToEdit);
                }

                if (IsDownBeingPressed(keyPressed))
                {
                    variable.GraphPoint_MoveTangent_Down(this.tangentSideToEdit);
                }


                if (keyPressed == Keys.Left)
                {
                    this.tangentSideToEdit = GPEnumSide.Left;
                }

                if (keyPressed == Keys.Right)
                {
                    this.tangentSideToEdit = GPEnumSide.Right;
                }
            }

            // 3 removes the current point and 4 adds one.
            if (keyPressed == Keys.D3)
            {
                variable.GraphPoint_Remove();
            }

            if (keyPressed == Keys.D4)
            {
                variable.GraphPoint_Add();
            }

            if (keyPressed == Keys.D5)
            {
                // Smooth  / Smooth
                this.toggleTangentInterpoaltionIsSmooth = !this.toggleTangentInterpoaltionIsSmooth;
                variable.GraphPoint_ComputeTangent(this.toggleTangentInterpoaltionIsSmooth);
            }

            if (keyPressed == Keys.D6)
            {
                // The variable toggles its own segment setting; the container's flag flips
                // alongside it.
                this.toggelSegmentIsContinuousOrStep = !this.toggelSegmentIsContinuousOrStep;
                variable.GraphPoint_ToggleSegmentStepOrContinuous();
            }

            if (keyPressed == Keys.D7)
            {
                // Stays set when the selection moves to another graph or detailed mode is left,
                // because it is not reset when either happens.
                this.isInTangentMode = !this.isInTangentMode;
            }

            if (keyPressed == Keys.D8)
            {
                // 8 and 9 recalculate every tangent of the curve, passing true and false
                // respectively.
                variable.Graph_RecalculateAllTangents(true);
            }

            if (keyPressed == Keys.D9)
            {
                variable.Graph_RecalculateAllTangents(false);
            }
            if (keyPressed == Keys.D0)
            {
                // 0 sends the graph to the clipboard.
                variable.Graph_SendToClipboard();
            }
        }
    }
}

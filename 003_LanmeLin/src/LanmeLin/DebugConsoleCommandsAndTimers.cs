using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#if DEBUG
namespace LanmeLin
{
    internal class DebugConsoleCommandsContainer : DebugConsoleModeContainer<DebugConsoleCommand>
    {
        internal override void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
            Rectangle backgroundRect = ConsoleBackgroundRect;
            Vector2 textPosition = new Vector2(backgroundRect.X + 10, backgroundRect.Y + 3);
            DrawPanelBacking(spriteBatch, backgroundRect);
            spriteBatch.DrawString(spriteFont, "Commands Mode", textPosition, headingTextColour);
            int numberOfItemsInList = ItemList.Count;
            textPosition.Y += 23;
            Color textColour = Color.Black;
            for (int i = itemIndexing - cursorPosInDisplay; i < numberOfItemsInList && i < maxDisplayable + itemIndexing - cursorPosInDisplay; i++)
            {
                if (itemIndexing == i)
                {
                    textColour = selectedTextColour;
                }
                else
                {
                    textColour = DebugConsoleModeContainer.textColour;
                }
                DebugConsoleCommand info = ItemList[i];
                spriteBatch.DrawString(spriteFont, info.Name, textPosition, textColour);
                textPosition.Y += 20;
            }
        }

        internal void RegisterCommand(string commandName, DebugConsoleCommandDelegate command)
        {
            DebugConsoleCommand newCommand = new DebugConsoleCommand(commandName, command);
            if (ItemDictionary.ContainsKey(commandName))
            {
                ItemList[ItemDictionary[commandName]] = newCommand;
            }
            else
            {
                ItemDictionary.Add(commandName, ItemList.Count);
                ItemList.Add(newCommand);
            }
            return;
        }

        internal override void HandleUserInput(Keys keyPressed)
        {
            UserInputUpOrDownPressed(keyPressed);
            if (keyPressed == Keys.Enter)
            {
                ExectueCommand();
            }
        }

        internal void ExectueCommand()
        {
            if (ItemList.Count > 0)
            {
                ItemList[itemIndexing].Command();
            }
        }
    }


    /// <summary>
    /// Inherited from DebugConsoleModeContainer so that we can display Timing Information in the debug console
    /// </summary>
    internal class DebugConsoleTimersContainer : DebugConsoleModeContainer<DebugConsoleTimer>
    {
        private long amountOfMemoryAllocated;
        private long amountOfMemoryAllocatedPreviousSecond;
        private long countFrames;

        internal DebugConsoleTimersContainer()
        {
            amountOfMemoryAllocatedPreviousSecond = amountOfMemoryAllocated = GC.GetTotalMemory(false);
            countFrames = 0;
        }

        /// <summary>
        /// Over-ridden for Timing Information
        /// </summary>
        internal override void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
            Rectangle backgroundRect = ConsoleBackgroundRect;
            long memoryAllocated = amountOfMemoryAllocated - amountOfMemoryAllocatedPreviousSecond;
            Vector2 textPosition = new Vector2(backgroundRect.X + 10, backgroundRect.Y + 3);
            DrawPanelBacking(spriteBatch, backgroundRect);
            string line01 = "Profiling      bps " + Convert.ToString(memoryAllocated);
            string line01a = "Profiling ";
            spriteBatch.DrawString(spriteFont, line01, textPosition, headingTextColour);
            if (haveGotGameTime && DebugConsoleModeContainer.gameTimeIsRunningSlowly)
            {
                spriteBatch.DrawString(spriteFont, "Slow", new Vector2(textPosition.X + spriteFont.MeasureString(line01a).X, textPosition.Y), Color.Red);
            }
            int numberOfItemsInList = ItemList.Count;
            textPosition.Y += 23;
            Color textColour;
            for (int i = itemIndexing - cursorPosInDisplay; i < numberOfItemsInList && i < maxDisplayable + itemIndexing - cursorPosInDisplay; i++)
            {
                if (itemIndexing == i)
                {
                    textColour = selectedTextColour;
                }
                else
                {
                    textColour = DebugConsoleModeContainer.textColour;
                }
                DebugConsoleTimer info = ItemList[i];
                if (info.JustDisplayCounter)
                {
                    spriteBatch.DrawString(spriteFont, info.Name + ".Counter = " + info.Counter, textPosition, textColour);
                }
                else
                {
                    spriteBatch.DrawString(spriteFont, info.Name + " Avg = " + info.AveragedTimeFromStartToStopMicroSeconds + " MicroSecs " + info.TimeFromStartToStopMicroSeconds + " MilliSecs " + info.TimeFromStartToStopMilliSeconds, textPosition, textColour);

                }
                textPosition.Y += 20;
            }
        }

        /// <summary>
        /// Starts the timng of an operation.  If an operation already exists with this name, then
        /// it restart the timings of that operation.
        /// </summary>
        /// <param name="thingToTime">The name of the thing that we are timing</param>
        internal void StartTiming(string thingToTime)
        {
            if (ItemDictionary.ContainsKey(thingToTime))
            {
                int index = ItemDictionary[thingToTime];
                DebugConsoleTimer currentInfo = ItemList[index];
                currentInfo.StartTiming();
                ItemList[index] = currentInfo;
            }
            else
            {
                AddItem(thingToTime, DebugConsoleTimer.StartNewTimer(thingToTime));
            }
        }


        /// <summary>
        /// Stops the timing of an operation.  If operation does not exist, nothing happens.
        /// </summary>
        /// <param name="thingToTime">The name of the thing that we are timing</param>
        internal void StopTiming(string thingToTime)
        {
            if (ItemDictionary.ContainsKey(thingToTime))
            {
                int index = ItemDictionary[thingToTime];
                DebugConsoleTimer currentInfo = ItemList[index];
                currentInfo.StopTiming();
                ItemList[index] = currentInfo;
            }
        }

        /// <summary>
        /// Increments the counter of a thing.  If no counter exists with this name yet, then
        /// a new counter is started.
        /// </summary>
        /// <param name="thingToCount">The name of the thing that we are counting</param>
        internal void StartCounting(string thingToCount)
        {
            if (ItemDictionary.ContainsKey(thingToCount))
            {
                int index = ItemDictionary[thingToCount];
                DebugConsoleTimer currentInfo = ItemList[index];
                currentInfo.IncrementCounter();
                ItemList[index] = currentInfo;
            }
            else
            {
                AddItem(thingToCount, DebugConsoleTimer.StartNewCounter(thingToCount));
            }
        }

        /// <summary>
        /// The only user input for this mode is moving up or down the list.
        /// </summary>
        /// <param name="keyPressed">key that it was just pressed</param>
        internal override void HandleUserInput(Keys keyPressed)
        {
            UserInputUpOrDownPressed(keyPressed);
        }

        internal void CheckMemoryAllocated()
        {
            countFrames++;
            if (countFrames > 60)
            {
                countFrames = 0;
                amountOfMemoryAllocatedPreviousSecond = amountOfMemoryAllocated;
                amountOfMemoryAllocated = GC.GetTotalMemory(false);
            }
        }
    }

    /// <summary>
    /// Used to save the information about a point in a timing results list.
    /// </summary>
    internal struct DebugConsoleTimer
    {
        public string Name;
        bool justDisplayCounter;
        int lastAveragedTickCountDifference;
        int runningTotal;
        int numberOfTimingsInRunningTotal;
        long counter;
        long startTick;
        int tickCountDifference;

        /// <summary>
        /// Returns a new timer that has started timing.
        /// </summary>
        internal static DebugConsoleTimer StartNewTimer(string timerName)
        {
            DebugConsoleTimer newInfo = new DebugConsoleTimer();
            newInfo.Name = timerName;
            newInfo.startTick = DebugTimer.ElapsedTicks;
            return newInfo;
        }

        /// <summary>
        /// Returns a new counter that only displays its count.
        /// </summary>
        internal static DebugConsoleTimer StartNewCounter(string counterName)
        {
            DebugConsoleTimer newInfo = new DebugConsoleTimer();
            newInfo.Name = counterName;
            newInfo.startTick = DebugTimer.ElapsedTicks;
            newInfo.counter = 0;
            newInfo.justDisplayCounter = true;
            return newInfo;
        }

        /// <summary>
        /// Resets everything back to zero.
        /// </summary>
        internal void Reset()
        {
            this = new DebugConsoleTimer();
        }

        /// <summary>
        /// Starts a timing cycle.
        /// </summary>
        internal void StartTiming()
        {
            startTick = DebugTimer.ElapsedTicks;
        }

        /// <summary>
        /// Ends a timing cycle.
        /// </summary>
        internal void StopTiming()
        {
            long tick2 = DebugTimer.ElapsedTicks;
            tickCountDifference = (int)(tick2 - startTick);
            CalculateAverage();
        }

        /// <summary>
        /// Calculates an average 
        /// </summary>
        private void CalculateAverage()
        {
            if (numberOfTimingsInRunningTotal > 10)
            {
                if (DebugTimer.TicksPerSecond > 0)
                    lastAveragedTickCountDifference = runningTotal / numberOfTimingsInRunningTotal;
                else
                    lastAveragedTickCountDifference = 0;
                runningTotal = 0;
                numberOfTimingsInRunningTotal = 0;
            }
            runningTotal += tickCountDifference;
            numberOfTimingsInRunningTotal++;
            IncrementCounter();
        }

        /// <summary>
        /// Simply just used to count how many times this is called.
        /// </summary>
        internal void IncrementCounter()
        {
            if (counter == long.MaxValue)
            {
                counter = 0;
            }
            counter++;
        }


        /// <summary>
        /// Whether only the counter is displayed.
        /// </summary>
        internal bool JustDisplayCounter { get { return justDisplayCounter; } set { justDisplayCounter = value; } }

        /// <summary>
        /// Returns the difference between the stop and startTick in MilliSeconds.
        /// </summary>
        internal int TimeFromStartToStopMilliSeconds { get { return tickCountDifference / (int)DebugTimer.TicksPerMillisecond; } }

        /// <summary>
        /// Returns the averaged difference between the stop and startTick in MilliSeconds.
        /// </summary>
        internal int AveragedTimeFromStartToStopMilliSeconds { get { return lastAveragedTickCountDifference / (int)DebugTimer.TicksPerMillisecond; } }

        /// <summary>
        /// Returns the difference between the stop and startTick in MicroSeconds.
        /// </summary>
        internal int TimeFromStartToStopMicroSeconds { get { return (int)(tickCountDifference / (double)DebugTimer.TicksPerMicrosecondDoublePrecision); } }

        /// <summary>
        /// Returns the averaged difference between the stop and startTick in MicroSeconds.
        /// </summary>
        internal int AveragedTimeFromStartToStopMicroSeconds { get { return (int)(lastAveragedTickCountDifference / (double)DebugTimer.TicksPerMicrosecondDoublePrecision); } }

        /// <summary>
        /// Returns the counter.
        /// </summary>
        internal long Counter { get { return counter; } }
    }

}
#endif

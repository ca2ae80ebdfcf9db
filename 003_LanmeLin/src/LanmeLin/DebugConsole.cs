using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;



namespace LanmeLin
{
	/// Has its own XNA drawing code, so if lost in graphics device
	/// use these steps to get it working again:
	/// (1) Check that it gets the Draw() call in the main Draw() function...
	/// (2) In member LoadContent, add Fonts into the projects Resource Content list...
	///     Select font, font, size and effect... Build and compile the Project (rebuild)...
	/// (3) Check that LoadContent() gets called.
	/// (4) In Update, check that the ProcessUserInput() is getting called every frame etc
	/// (5) In ProcessUserInput, handle debug console modes etc.
	public static class DebugConsole
	{
		// -------------------------------------------------------------------------------------------
		// ---------------- Member variables -------------------------------------------------------
		// -------------------------------------------------------------------------------------------

		private static DebugConsoleModeContainer currentContainer;
		private static DebugConsoleModeContainer extraCurrentContainerForVariables;

		private static DebugConsoleVariablesContainer VariablesContainer;
		private static DebugConsoleCommandsContainer CommandsContainer;
		private static DebugConsoleTimersContainer TimersContainer;
		private static DebugConsoleOutputContainer OutputContainer;

		private static Dictionary<string, object> particularObjectsDictionary;


		private static int containerThatShouldHaveFocus;

		// -----------------------------------------------------------
		// LoadContent, initialize, background texture etc
		// -----------------------------------------------------------
		// SpriteFonts
		private static SpriteFont KootenayFont;

		// Textures, background rect texture etc
		private static Texture2D consoleBackgroundTexture;

		// Content, rectangles, origins etc
		private static ContentManager contentManager;
		private static Rectangle consoleBackgroundRect;

		// spritebatch for writing to debugconsole
		private static SpriteBatch DrawText;


		// -----------------------------------------------------------
		// Active state etc
		// -----------------------------------------------------------

		// Bool
		private static bool activeAndVisible;
		// Other
		private static DebugConsoleMode mode;

		// -----------------------------------------------------------
		// Sound test
		// -----------------------------------------------------------
		// Sound
		private static SoundEffect soundA;
		private static SoundEffect soundB;
		private static SoundEffect soundC;


		// -----------------------------------------------------------
		// Keyboard input etc.
		// -----------------------------------------------------------
		// Keyboard
		private static KeyboardState keyboardState;
		private static Keys[] keysToCheck;


		// -----------------------------------------------------------
		// Save/load files
		// -----------------------------------------------------------
		// Save/load files
		private static string saveFolderName;
		private static XmlSerializer variablesSerializer;


		// -------------------------------------------------------------------------------------------
		// ----------- Constructor ---------------------------------------------------------------------
		// -------------------------------------------------------------------------------------------

		/// <summary>
		/// Constructor
		/// </summary>
		static DebugConsole()
		{
			// Initialize static fields
			saveFolderName = "SaveFolderNameHere";

			VariablesContainer = new DebugConsoleVariablesContainer();
			CommandsContainer = new DebugConsoleCommandsContainer();
			TimersContainer = new DebugConsoleTimersContainer();
			OutputContainer = new DebugConsoleOutputContainer();
			particularObjectsDictionary = new Dictionary<string, object>();

			currentContainer = null;
			extraCurrentContainerForVariables = null;

			// Sounds
			soundA = null;
			soundB = null;
			soundC = null;

			// Focus
			containerThatShouldHaveFocus = 0;

			// Font
			KootenayFont = null;

			// Content and background rectangle
			contentManager = null;
			consoleBackgroundTexture = null;
			consoleBackgroundRect = Rectangle.Empty;
			DrawText = null;

			// Bool
			activeAndVisible = false;

			// Debug console mode... i.e. whether it's active, or logging, or doing something else etc...
			mode = DebugConsoleMode.Inactive;

			// Keyboard state etc...
			keyboardState = new KeyboardState();
			keysToCheck = new Keys[]
			{
				// Q, A...
				Keys.Q, Keys.A, 
				
				// Arrow keys..Up, down, left, right...
				Keys.Up, Keys.Down, Keys.Left, Keys.Right,

				// Space, enter
				Keys.Space, Keys.Enter,
					
				// D, P, C, V for 'directory', 'parameter', 'command', 'variable'...
				Keys.D, Keys.P, Keys.C, Keys.V,

				// Dot for 'reset to defaults'
				Keys.OemPeriod,
				
				// Backspace
				Keys.Back,

				// delete for debugging...
				Keys.Delete,

				// numbers 0 to 9 inclusive
				Keys.D0, Keys.D1, Keys.D2, Keys.D3, 
				Keys.D4, Keys.D5, Keys.D6, Keys.D7, 
				Keys.D8, Keys.D9,

				// R for 'Read file'
				Keys.R,

				// hyphen for negative numbers...
				Keys.OemMinus
			
			};

		}

		// -------------------------------------------------------------------------------------------
		// ----------------- Public methods -------------------------------------------------------
		// -------------------------------------------------------------------------------------------


		// --------------------------------
		// Member functions
		// --------------------------------


		/// <summary>
		/// Load content for debug console
		/// </summary>
		/// <param name="gameServices"></param>
		/// <returns></returns>
		public static bool LoadContent(GameServiceContainer gameServices, string saveDataName)
		{
			// Set folder name, and load the variables saved under it...
			saveFolderName = saveDataName;
			Load();

			// Get graphics device etc
			IGraphicsDeviceService _graphics = (IGraphicsDeviceService)gameServices.GetService(typeof(IGraphicsDeviceService));
			GraphicsDevice graphicsDevice = _graphics.GraphicsDevice;

			int BackBufferWidth = graphicsDevice.PresentationParameters.BackBufferWidth;
			int BackBufferHeight = graphicsDevice.PresentationParameters.BackBufferHeight;
			
			// Default console width and height...
			int consoleWidth_DEFAULT = 300;
			int consoleHeight_DEFAULT = 128;

			// Temp, hack, test...
			consoleHeight_DEFAULT = 152;

			// Create a new content manager to load content...
			contentManager = new ContentManager(gameServices);
			KootenayFont = contentManager.Load<SpriteFont>(@"SyvoFenContent\SpriteFont1");

			// Load sounds...
			soundA = contentManager.Load<SoundEffect>(@"SyvoFenContent\NoteAlert");
			soundB = contentManager.Load<SoundEffect>(@"SyvoFenContent\NoteAlienSomething");
			soundC = contentManager.Load<SoundEffect>(@"SyvoFenContent\NoteFrequency900");

			// Create console background rectangle...
			consoleBackgroundRect = new Rectangle(
				consoleWidth_DEFAULT + 96 + 10,
				BackBufferHeight - consoleHeight_DEFAULT - 54,
				consoleWidth_DEFAULT,
				consoleHeight_DEFAULT);

			// Initialize spritebatch
			DrawText = new SpriteBatch(graphicsDevice);

			// Create background texture
			CreateBackgroundTexture(graphicsDevice);

			// Set console background and rectangle for all containers...
			DebugConsoleModeContainer.SetConsoleBackground(consoleBackgroundRect, consoleBackgroundTexture);

			// Return success...
			return true;
		}

		/// <summary>
		/// Create the plain white background texture
		/// </summary>
		private static void CreateBackgroundTexture(GraphicsDevice graphicsDevice)
		{
			// Create texture
			consoleBackgroundTexture = new Texture2D(graphicsDevice, 8, 8, false, SurfaceFormat.Color);

			// Create colour data array...
			Color[] colours = new Color[64];
			for(int x = 0; x < 8; x++)
			{
				for (int y = 0; y < 8; y++)
				{
					colours[x + (y * 8)] = Color.White;
				}
			}

			// Set data...
			consoleBackgroundTexture.SetData<Color>(colours);
		}


		/// <summary>
		/// Update
		/// </summary>
		public static void UpdateConsole()
		{
			// Call with null...
			UpdateConsole(null);
		}


		/// <summary>
		/// UpdateConsole, called once per frame...
		/// </summary>
		/// <param name="gt">GameTime, or null</param>
		public static void UpdateConsole(GameTime gt)
		{
			// Pass in gameTime variables...
			// IF not null...
			if (gt == null)
			{
				DebugConsoleModeContainer.haveGotGameTime = false;
				DebugConsoleModeContainer.gameTimeIsRunningSlowly = false;
			}
			else
			{
				DebugConsoleModeContainer.haveGotGameTime = true;
				DebugConsoleModeContainer.gameTimeIsRunningSlowly = gt.IsRunningSlowly;
			}

			// Process keyboard presses...
			ProcessUserInput();

		}





		/// <summary>
		/// Draw
		/// </summary>
		public static void Draw()
		{
			// Don't try and draw if not active...
			if (activeAndVisible == false)
			{
				return;
			}

			// Draw the background, then the text...
			DrawText.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			// Draw current container...
			if (currentContainer != null)
			{
				currentContainer.Draw(DrawText, KootenayFont);
			}

			// Draw extra container... for variables
			if (extraCurrentContainerForVariables != null)
			{
				extraCurrentContainerForVariables.Draw(DrawText, KootenayFont);
			}

			// End spritebatch, and reset the graphic state...
			DrawText.End();

			ResetGraphicState();
		}

		/// <summary>
		/// Reset graphic state so 3D object drawing works after 2D sprite drawing...
		/// </summary>
		private static void ResetGraphicState()
		{
			DrawText.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			DrawText.GraphicsDevice.BlendState = BlendState.Opaque;
			DrawText.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
			DrawText.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
		}




		// -----------------------------------------------------------
		// Get debug variables, float, int etc.
		// -----------------------------------------------------------
		/// <summary>
		/// Returns an updateable float for use in your game. Changes will be saved to file automatically if modified by the debug console.
		/// </summary>
		/// <param name="Name">Name of the variable, as seen in the debug console... e.g. "CloudSpeed"</param>
		/// <param name="InitialValue">The default variable</param>
		/// <returns></returns>
		public static float GetVariable(string Name, float InitialValue)
		{
			return VariablesContainer.UseDebugVariable(Name, InitialValue, 0.1f);
		}

		/// <summary>
		/// Returns an updateable float for use in your game. IncrDecrAmount describes how much to change it by when modified via the debug console. Changes will be saved to file automatically if modified by the debug console.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="InitialValue"></param>
		/// <param name="IncrDecrAmount"></param>
		/// <returns></returns>
		public static float GetVariable(string Name, float InitialValue, float IncrDecrAmount)
		{
			return VariablesContainer.UseDebugVariable(Name, InitialValue, IncrDecrAmount);
		}

		/// <summary>
		/// Returns an already-seen float. Can be useful for debugging, when you want to check what a variable already on the debug console's value is.
		/// </summary>
		/// <param name="Name"></param>
		/// <returns></returns>
		public static float GetFloatVariable(string Name)
		{
			return VariablesContainer.UseDebugFloatVariable(Name);
		}

		/// <summary>
		/// Returns an updateable int for use in your game. Changes will be saved to file automatically if modified by the debug console.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="InitialValue"></param>
		/// <returns></returns>
		public static int GetVariable(string Name, int InitialValue)
		{
			return VariablesContainer.UseDebugVariable(Name, InitialValue, 1);
		}

		/// <summary>
		/// Returns an updateable int for use in your game. IncrDecrAmount describes how much to change it by when modified via the debug console. Changes will be saved to file automatically if modified by the debug console.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="InitialValue"></param>
		/// <param name="IncrDecrAmount"></param>
		/// <returns></returns>
		public static int GetVariable(string Name, int InitialValue, int IncrDecrAmount)
		{
			return VariablesContainer.UseDebugVariable(Name, InitialValue, IncrDecrAmount);
		}

		/// <summary>
		/// Returns an already-seen int. Can be useful for debugging, when you want to check what a variable already on the debug console's value is.
		/// </summary>
		/// <param name="Name"></param>
		/// <returns></returns>
		public static int GetIntegerVariable(string Name)
		{
			return VariablesContainer.UseDebugIntVariable(Name);
		}

		/// <summary>
		/// Returns an updateable bool for use in your game. Changes will be saved to file automatically if modified by the debug console.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="InitialValue"></param>
		/// <returns></returns>
		public static bool GetVariable(string Name, bool InitialValue)
		{
			return VariablesContainer.UseDebugVariable(Name, InitialValue);
		}

		/// <summary>
		/// Returns an already-seen bool. Can be useful for debugging, when you want to check what a variable already on the debug console's value is.
		/// </summary>
		/// <param name="Name"></param>
		/// <returns></returns>
		public static bool GetBoolVariable(string Name)
		{
			return VariablesContainer.UseDebugBoolVariable(Name);
		}


		/// <summary>
		/// Returns an updateable Vector4 for use in your game. Changes will be saved to file automatically if modified by the debug console.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="hue"></param>
		/// <param name="saturation"></param>
		/// <param name="value"></param>
		/// <param name="alpha"></param>
		/// <returns></returns>
		public static Vector4 GetColourVariable(string Name, float hue, float saturation, float value, float alpha)
		{
			return VariablesContainer.UseDebugVariable(Name, DebugConsoleVariableType.Colour_HSV, 
				new Vector4(hue, saturation, value, alpha), new Vector4(0.01f, 0.01f, 0.01f, 0.01f), true);
		}

		/// <summary>
		/// Returns an updateable Vector4 for use in your game. Changes will be saved to file automatically if modified by the debug console.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="r"></param>
		/// <param name="g"></param>
		/// <param name="b"></param>
		/// <param name="alpha"></param>
		/// <returns></returns>
		public static Vector4 GetColourVariable(string Name, byte r, byte g, byte b, byte alpha)
		{
			Vector4 colour = new Vector4(r / 255.0f, g / 255.0f, b / 255.0f, alpha / 255.0f);
			return VariablesContainer.UseDebugVariable(Name, DebugConsoleVariableType.Colour_HSV, 
				colour, new Vector4(0.01f, 0.01f, 0.01f, 0.01f), false);
		}

		/// <summary>
		/// Returns an updateable Vector4 for use in your game. Changes will be saved to file automatically if modified by the debug console. Initial Value is the given colour, with r,g,b,alpha set from 0 to 1 (0 to 255 divided by 255).
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="rgbColour"></param>
		/// <returns></returns>
		public static Vector4 GetColourVariable(string Name, Color rgbColour)
		{
			Vector4 colour = rgbColour.ToVector4();
			return VariablesContainer.UseDebugVariable(Name, DebugConsoleVariableType.Colour_HSV,
				colour, new Vector4(0.01f, 0.01f, 0.01f, 0.01f), false);
		}

		/// <summary>
		/// Returns an already-seen Vector4. Can be useful for debugging, when you want to check what a variable already on the debug console's value is.
		/// </summary>
		/// <param name="Name"></param>
		/// <returns></returns>
		public static Vector4 GetColourVariable_OLD(string Name)
		{
			return VariablesContainer.UseDebugVector4Variable(Name);
		}

		/// <summary>
		/// Returns a colour HSVA. A more user-friendly way of interacting with the colour, when in the debug console. Also has the HSVA value converted to its respective RGBA counterparts, visible in the console. So this doesn't require you to convert to colour yourself. Has a nicer interface, nicer descriptors for hue, saturation, value, alpha, and names them HSVA, and converts.
		/// </summary>
		/// <param name="Name"></param>
		/// <returns></returns>
		public static Vector4 GetColourVariable(string Name)
		{
			return VariablesContainer.UseDebugVector4ColourVariable(Name);
		}

		/// <summary>
		/// Returns an updateable Curve for use in your game. Changes will not be saved to file.
		/// </summary>
		/// <param name="Name"></param>
		/// <returns></returns>
		public static Curve GetGraphVariable(string Name)
		{
			return VariablesContainer.UseDebugGraphVariable(Name);
		}

		/// <summary>
		/// Returns a float between 0 and 1 for use in your game. This float can be adjusted by the debug console and changed to whatever you like. This value will not be saved to file.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="t"></param>
		/// <returns></returns>
		public static float GetGraphVariable(string Name, float t)
		{
			return VariablesContainer.UseDebugGraphVariable(Name, t);
		}

		/// <summary>
		/// Sets up a graph for the Debug Console to handle, when not already set. GX01Y01 means X is between 0 and 1 (inclusive). Y01 means Y is between 0 and 1 (inclusive). Uses spacings of 0.01 and 0.01.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="t">At this t (is within domain is between 0 and 1)</param>
		/// <param name="graphPoints">Loops over the input graphPoints array. Every pair of floats is a x-y pair... 0 means y is 0, and 1 means x is 1. Example: If you want graph y=x, you can just type "0 0 10000 10000" where x=0, y=0 then x=10000, y=10000. The x and y values should always be the edge, positive values. Two floats, per x-y pair around the (back and forth) y axis.</param>
		/// <returns></returns>
		public static float GetGraphVariable_GX01Y01(string Name, float t, params float[] graphPoints)
		{
			// Setup initial...
			GetGraphVariable_SetupGX01Y01(Name, graphPoints);

			// Now return t...
			return VariablesContainer.UseDebugGraphVariable(Name, t);
		}

		/// <summary>
		/// Sets up a graph for the Debug Console to handle, when not already set. GX01Y11 means X is between 0 and 1 (inclusive). Y11 means Y is between -1 and 1 (inclusive). Uses spacings of 0.01 and 0.05.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="t">At this t (is within domain is between 0 and 1)</param>
		/// <param name="graphPoints">Loops over the input graphPoints array. Every pair of floats is a x-y pair... 0 means y is 0, and 1 means x is 1. Example: If you want graph y=x, you can just type "0 0 10000 10000" where x=0, y=0 then x=10000, y=10000. The x and y values should always be the edge, positive values. Two floats, per x-y pair around the (back and forth) y axis.</param>
		/// <returns></returns>
		public static float GetGraphVariable_GX01Y11(string Name, float t, params float[] graphPoints)
		{
			// Setup initial...
			GetGraphVariable_SetupGX01Y11(Name, graphPoints);

			// Now return t...
			return VariablesContainer.UseDebugGraphVariable(Name, t);
		}

		/// <summary>
		/// Sets up a graph for the Debug Console to handle, when not already set. GX01Y01 means X is between 0 and 1 (inclusive). Y01 means Y is between 0 and 1 (inclusive). Uses spacings of 0.01 and 0.01.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="graphPoints">Loops over the input graphPoints array. Every pair of floats is a x-y pair... 0 means y is 0, and 1 means x is 1. Example: If you want graph y=x, you can just type "0 0 10000 10000" where x=0, y=0 then x=10000, y=10000. The x and y values should always be the edge, positive values. Two floats, per x-y pair around the (back and forth) y axis.</param>
		/// <returns></returns>
		public static void GetGraphVariable_SetupGX01Y01(string Name, params float[] graphPoints)
		{
			// Get graph...
			VariablesContainer.GraphVariable_Setup(Name,
				0.01f, 0.01f,
				0.0f, 1.0f,
				0.0f, 1.0f);

			// Initial, setup all the graph points...
			VariablesContainer.GraphVariable_Setup(Name, graphPoints);
		}

		/// <summary>
		/// Sets up a graph for the Debug Console to handle, when not already set. GX01Y11 means X is between 0 and 1 (inclusive). Y11 means Y is between -1 and 1 (inclusive). Uses spacings of 0.01 and 0.05.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="graphPoints">Loops over the input graphPoints array. Every pair of floats is a x-y pair... 0 means y is 0, and 1 means x is 1. Example: If you want graph y=x, you can just type "0 0 10000 10000" where x=0, y=0 then x=10000, y=10000. The x and y values should always be the edge, positive values. Two floats, per x-y pair around the (back and forth) y axis.</param>
		/// <returns></returns>
		public static void GetGraphVariable_SetupGX01Y11(string Name, params float[] graphPoints)
		{
			// Get graph...
			VariablesContainer.GraphVariable_Setup(Name,
				0.01f, 0.05f,
				0.0f, 1.0f,
				-1.0f, 1.0f);

			// Initial, setup all the graph points...
			VariablesContainer.GraphVariable_Setup(Name, graphPoints);
		}

		public static void GetGraphVariable_SetupGX01Y11_OnlyYValues(string Name, params float[] YValues)
		{
			// Checks...
			if (YValues.Length <= 0)
			{
				return;
			}

			// Get graph...
			VariablesContainer.GraphVariable_Setup(Name,
				0.01f, 0.05f,
				0.0f, 1.0f,
				-1.0f, 1.0f);

			// Id YValues.Length == 1, just repeat the value...
			int graphPointArrayLength = YValues.Length * 2;
			float[] graphPoints = new float[graphPointArrayLength];
			if (YValues.Length == 1)
			{
				graphPoints = new float[] { 0.0f, YValues[0], 1.0f, YValues[0] };
				VariablesContainer.GraphVariable_Setup(Name, graphPoints);
				return;
			}

			// Loop over YValues setting each...
			for (int i = 0; i < graphPointArrayLength; i+=2)
			{
				float xValue = (i * 1.0f) / (graphPointArrayLength - 2);
				float yValue = YValues[i / 2];

				graphPoints[i] = xValue;
				graphPoints[i + 1] = yValue;
			}

			// Call actual...
			VariablesContainer.GraphVariable_Setup(Name, graphPoints);
		}

		/// <summary>
		/// The graph PointsX and PointsY amounts each say how much to change the point by when modifying with the debug console. The min and max X and Y values are for the graph, and the graph points are two floats for each pair of (x,y) points.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="amountToMovePointsX"></param>
		/// <param name="amountToMovePointsY"></param>
		/// <param name="minX"></param>
		/// <param name="maxX"></param>
		/// <param name="minY"></param>
		/// <param name="maxY"></param>
		/// <param name="graphPoints"></param>
		public static void GetGraphVariable_Setup(string Name, float amountToMovePointsX, float amountToMovePointsY, float minX, float maxX, float minY, float maxY, params float[] graphPoints)
		{
			// Setup...
			VariablesContainer.GraphVariable_Setup(Name, amountToMovePointsX, amountToMovePointsY, minX, maxX, minY, maxY);

			// Set the graph points now...
			VariablesContainer.GraphVariable_Setup(Name, graphPoints);
		}

		/// <summary>
		/// The graph PointsX and PointsY amounts each say how much to change the point by when modifying with the debug console. The min and max X and Y values are for the graph.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="amountToMovePointsX"></param>
		/// <param name="amountToMovePointsY"></param>
		/// <param name="minX"></param>
		/// <param name="maxX"></param>
		/// <param name="minY"></param>
		/// <param name="maxY"></param>
		public static void GetGraphVariable_Setup(string Name, float amountToMovePointsX, float amountToMovePointsY, float minX, float maxX, float minY, float maxY)
		{
			// Setup...
			VariablesContainer.GraphVariable_Setup(Name, amountToMovePointsX, amountToMovePointsY, minX, maxX, minY, maxY);
		}

		/// <summary>
		/// Loops over the input graphPoints array. Every pair of floats is a x-y pair... 0 means y is 0, and 1 means x is 1. Example: If you want graph y=x, you can just type "0 0 10000 10000" where x=0, y=0 then x=10000, y=10000. The x and y values should always be the edge, positive values. Two floats, per x-y pair around the (back and forth) y axis.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="graphPoints"></param>
		public static void GetGraphVariable_Setup(string Name, params float[] graphPoints)
		{
			// Initial, setup all the graph points...
			VariablesContainer.GraphVariable_Setup(Name, graphPoints);
		}

		/// <summary>
		/// Convert a curve to the format required for the debug console variables container (graph setup). The graph that comes up in the debug console window is 500 x 300 pixels. To determine 'Points Gradient X', it's 500 * (maxX - minX) / 1000. To determine 'Points Gradient Y', it's 300 * (maxY - minY) / 1000.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="curve"></param>
		public static void GetGraphVariable_Setup(string Name, Curve curve)
		{
			// Get array to store points...
			CurveKey[] keys = new CurveKey[curve.Keys.Count];
			curve.Keys.CopyTo(keys, 0);

			// Get bounds...
			GetGraphVariable_Setup(Name, 
				curve.PreLoop, 
				curve.PostLoop, 
				keys);
		}

		/// <summary>
		/// Convert a list of key points to the format required for the debug console variables container (graph setup). The graph that comes up in the debug console window is 500 x 300 pixels. To determine 'Points Gradient X', it's 500 * (maxX - minX) / 1000. To determine 'Points Gradient Y', it's 300 * (maxY - minY) / 1000.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="PreLoop"></param>
		/// <param name="PostLoop"></param>
		/// <param name="curveKeys"></param>
		public static void GetGraphVariable_Setup(string Name, CurveLoopType PreLoop, CurveLoopType PostLoop, params CurveKey[] curveKeys)
		{


			// Get min and max...
			float minX = float.MaxValue;
			float minY = float.MaxValue;

			float maxX = float.MinValue;
			float maxY = float.MinValue;

			float yVal = 0.0f;
			float xVal = 0.0f;
			for (int i = 0; i < curveKeys.Length; i++)
			{
				// Get values
				yVal = curveKeys[i].Value;
				xVal = curveKeys[i].Position;

				// Get mins/maxs
				if (yVal < minY) { minY = yVal; }
				if (yVal > maxY) { maxY = yVal; }
				if (xVal < minX) { minX = xVal; }
				if (xVal > maxX) { maxX = xVal; }
			}

			// Add additional space to this...
			float expansion = 1.2f;
			float minYv2 = minY - Math.Abs(minY) * (expansion - 1.0f);
			float maxYv2 = maxY + Math.Abs(maxY) * (expansion - 1.0f);

			// Get range... Hence 'Points Gradient'...
			float xRange = maxX - minX;
			float yRange = maxYv2 - minYv2;

			float xGrad = xRange / 500.0f;
			float yGrad = yRange / 300.0f;


			// Setup a default version...
			GetGraphVariable_Setup(
				Name, 
				xGrad,
				yGrad,
				minX,
				maxX,
				minYv2,
				maxYv2);

			// Set the key points on the graph item...
			DebugConsoleVariable item = VariablesContainer.GetItem(Name);
			item.SetValues_Graph(Name, CurveTangent.Smooth, PreLoop, PostLoop, curveKeys);
		}


		// --------------------------------
		// Other functions
		// --------------------------------

		/// <summary>
		/// Registers a particular named object with the debug console. This means it can be accessed by its name, while debugging.
		/// Returns success as a bool.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool RegisterParticularObject(string Name, Object obj)
		{
			// Check usefult...
			if (obj == null)
			{
				return false;
			}

			// Try and get the object...
			Object value = null;
			bool valueFound = particularObjectsDictionary.TryGetValue(Name, out value);

			// If not found, add it...
			if (valueFound == false)
			{
				particularObjectsDictionary.Add(Name, obj);
				return true;
			}

			// Otherwise, object already found... Check they're the same object, and return success bool...
			bool objectsAreTheSame = (object)obj == (object)value;

			// Success only if it's the same object...
			if (objectsAreTheSame)
			{
				return valueFound;
			}
			return false;
		}

		
		// --------------------------------
		// Commands
		// --------------------------------


		/// <summary>
		/// Register a command, which can be started by entering its name in the commands window, and then using the movement keys to select commands and command parameters.
		/// The command is a delegate method, i.e. its declaration should look like DebugConsole.DebugConsoleCommandDelegate. Or: 'DCCommandReturnState DebugConsoleCommandDelegate(int selectedCommandParameter)'.
		/// </summary>
		/// <param name="commandName"></param>
		/// <param name="command"></param>
		public static void RegisterCommand(string commandName, DebugConsoleCommandDelegate command)
		{
			CommandsContainer.RegisterCommand(commandName, command);
		}





		// -------------------------------------------------------------------------------------------
		// ----------------- Input ---------------------------------------------------------------
		// -------------------------------------------------------------------------------------------

		/// <summary>
		/// Process user input based on current or initial state of various input methods. Takes care of showing and hiding the current container, too.
		/// </summary>
		private static void ProcessUserInput()
		{

			// -----------------------------------------------------------
			// Process keyboard (first) check if input is valid
			// -----------------------------------------------------------
			KeyboardState oldKeyboardState = keyboardState;
			keyboardState = Keyboard.GetState();

			// Increase modifier is left shift, decrease modifier is left control or the chat pad green key...
			DebugConsoleModeContainer.isIncreaseModifierDown = keyboardState.IsKeyDown(Keys.LeftShift);
			DebugConsoleModeContainer.isDecreaseModifierDown = keyboardState.IsKeyDown(Keys.LeftControl) || keyboardState.IsKeyDown(Keys.ChatPadGreen);


			// Set/cycle active... on release of right control or the chat pad orange key
			// NB Need previous frame...
			if ((keyboardState.IsKeyDown(Keys.RightControl) == false && oldKeyboardState.IsKeyDown(Keys.RightControl) == true) ||
				(keyboardState.IsKeyDown(Keys.ChatPadOrange) == false && oldKeyboardState.IsKeyDown(Keys.ChatPadOrange) == true))
			{
				// Ok, set it so container gets input...
				containerThatShouldHaveFocus = 1;
				

				// Cycle to next mode...
				switch (mode)
				{
					case DebugConsoleMode.Inactive:

						// Set mode and current container...
						mode = DebugConsoleMode.Commands;
						currentContainer = CommandsContainer;
						currentContainer.HasJustAcquiredFocus();
						break;

					case DebugConsoleMode.Commands:

						mode = DebugConsoleMode.Timing;
						currentContainer = TimersContainer;
						currentContainer.HasJustAcquiredFocus();
						break;

					case DebugConsoleMode.Timing:

						mode = DebugConsoleMode.Output;
						currentContainer = OutputContainer;
						currentContainer.HasJustAcquiredFocus();
						break;

					case DebugConsoleMode.Output:
					default:
						// Exit...
						mode = DebugConsoleMode.Inactive;
						currentContainer = null;
						
						// New container AND NEW FOCUS...
						containerThatShouldHaveFocus = -1;
						break;
				}
			}



			// Extra variables container...
			if ((keyboardState.IsKeyDown(Keys.Space) == false && oldKeyboardState.IsKeyDown(Keys.Space) == true))
			{

				// Toggle!
				if (extraCurrentContainerForVariables == null)
				{
					extraCurrentContainerForVariables = VariablesContainer;
					extraCurrentContainerForVariables.HasJustAcquiredFocus();

					// New container AND NEW FOCUS...
					containerThatShouldHaveFocus = -1;
				}
				else
				{
					extraCurrentContainerForVariables = null;

					// Switch back to main container...
					containerThatShouldHaveFocus = 1;
				}

			}


			// Set us active or not (depends active mode)...
			activeAndVisible = mode != DebugConsoleMode.Inactive || extraCurrentContainerForVariables != null;



			// Ok, only do this if we're on...
			if (activeAndVisible == false)
			{
				return;
			}


			// -----------------------------------------------------------
			// Main code (...if active and visible)
			// -----------------------------------------------------------

			// Process keys against all keys, the container handles each released key itself...
			if (currentContainer != null)
			{
				// Check focus...
				if (containerThatShouldHaveFocus == 1)
				{
					// Iterate around every item in keysToCheck array...
					for (int i = 0, len = keysToCheck.GetLength(0); i < len; i++)
					{

						// Check key...
						if (keyboardState.IsKeyDown(keysToCheck[i]) == false && oldKeyboardState.IsKeyDown(keysToCheck[i]) == true)
						{
							currentContainer.HandleUserInput(keysToCheck[i]);
						}
					}
				}
			}

			// Same for extraCurrentContainerForVariables
			if (extraCurrentContainerForVariables != null)
			{
				// Check focus...
				if (containerThatShouldHaveFocus == -1)
				{
					// Iterate around every item in keysToCheck array...
					for (int i = 0, len = keysToCheck.GetLength(0); i < len; i++)
					{

						// Check key...
						if (keyboardState.IsKeyDown(keysToCheck[i]) == false && oldKeyboardState.IsKeyDown(keysToCheck[i]) == true)
						{
							extraCurrentContainerForVariables.HandleUserInput(keysToCheck[i]);
							Save();
						}
					}
				}
			}

			// Detect memory usage...
			if (currentContainer == TimersContainer)
			{
				TimersContainer.CheckMemoryAllocated();
			}
		}

		/// <summary>
		/// Close the debug console (call when e.g. debug console closed without debug commands pressed).
		/// </summary>
		public static void CloseConsole()
		{
			// Reset stuff...
			mode = DebugConsoleMode.Inactive;
			currentContainer = null;
			activeAndVisible = false;
		}


		// -------------------------------------------------------------------------------------------
		// ----------------- Save / load -------------------------------------------------------
		// -------------------------------------------------------------------------------------------
		/// <summary>
		/// Writes the variables, all but the graphs, to the save file. (On the Xbox, res brought the storage device
		/// chosen; here the file is in the local application data folder, so res is unused.)
		/// </summary>
		public static void SaveFiles2(IAsyncResult res)
		{
			List<DebugConsoleVariable> variables = VariablesContainer.GetDuplicateListOfVariables();
			variables.RemoveAll(v => v.Type == DebugConsoleVariableType.Graph);

			string path = GetSaveFilePath();
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (Stream stream = File.Create(path))
			{
				GetVariablesSerializer().Serialize(stream, variables);
			}
		}


		/// <summary>
		/// Save...
		/// </summary>
		public static void Save()
		{
			SaveFiles2(null);
		}

		/// <summary>
		/// Load...
		/// </summary>
		public static void Load()
		{
			string path = GetSaveFilePath();
			if (File.Exists(path) == false)
			{
				return;
			}

			using (Stream stream = File.OpenRead(path))
			{
				foreach (DebugConsoleVariable variable in (List<DebugConsoleVariable>)GetVariablesSerializer().Deserialize(stream))
				{
					VariablesContainer.LoadDebugVariable(variable);
				}
			}
		}

		/// <summary>
		/// The save file: LocalApplicationData/(save name given to LoadContent)/DebugConsoleVariables.xml
		/// </summary>
		private static string GetSaveFilePath()
		{
			string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
			return Path.Combine(localAppData, saveFolderName, "DebugConsoleVariables.xml");
		}

		/// <summary>
		/// Serializes the variables' public fields, but not their curves (graphs aren't saved).
		/// </summary>
		private static XmlSerializer GetVariablesSerializer()
		{
			if (variablesSerializer == null)
			{
				XmlAttributes ignore = new XmlAttributes();
				ignore.XmlIgnore = true;
				XmlAttributeOverrides overrides = new XmlAttributeOverrides();
				overrides.Add(typeof(DebugConsoleVariable), "curveVariable", ignore);
				overrides.Add(typeof(DebugConsoleVariable), "curveVariableInitialValue", ignore);
				variablesSerializer = new XmlSerializer(typeof(List<DebugConsoleVariable>), overrides);
			}
			return variablesSerializer;
		}




		// -------------------------------------------------------------------------------------------
		// ----------------- Timing methods, use string to refer to threads... ------------------
		// -------------------------------------------------------------------------------------------

		/// <summary>
		/// Start an informative timer for the specified thingBeingStarted... You can call StopTiming with the same string at the end of the code that is being timed, which will then write to the debug output window the time taken...
		/// </summary>
		/// <param name="thingBeingTimed"></param>
		public static void StartTiming(string thingBeingTimed)
		{
			TimersContainer.StartTiming(thingBeingTimed);
		}

		/// <summary>
		/// Stop an informative timer that was set up via StartTiming with the specified string... Shows how long something took...
		/// </summary>
		/// <param name="thingBeingTimed"></param>
		public static void StopTiming(string thingBeingTimed)
		{
			TimersContainer.StopTiming(thingBeingTimed);
		}

		/// <summary>
		/// Everytime this method is called, the thingBeingStarted is counted and this count is shown in the timing window...
		/// </summary>
		/// <param name="thingToCount"></param>
		public static void CountNumberOfTimeThrough(string thingToCount)
		{
			TimersContainer.StartCounting(thingToCount);
		}


		// -------------------------------------------------------------------------------------------
		// ----------------- Writing variables / other output to a window in the console ---------
		// -------------------------------------------------------------------------------------------

		
		/// <summary>
		/// Write out a string to the output section of the Debug Console.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="stringOutput"></param>
		public static void WriteToOutput(string name, string stringOutput)
		{
			OutputContainer.WriteVariableToOutputWindow(name, stringOutput);
		}

		
		/// <summary>
		/// Write out a Vector3 to the output section of the Debug Console.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="vec3"></param>
		public static void WriteToOutput(string name, Vector3 vec3)
		{
			OutputContainer.WriteVariableToOutputWindow(name, DebugWriteToOutputHelpers.VectorToString(vec3));
		}
		
		
		/// <summary>
		/// Write out a float to the output section of the Debug Console.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="f"></param>
		public static void WriteToOutput(string name, float f)
		{
			OutputContainer.WriteVariableToOutputWindow(name, f.ToString("F02"));
		}
		
		
		/// <summary>
		/// Write out a int to the output section of the Debug Console.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="i"></param>
		public static void WriteToOutput(string name, int i)
		{
			OutputContainer.WriteVariableToOutputWindow(name, i.ToString());
		}


		// -------------------------------------------------------------------------------------------
		// ----------------- Play sounds ------------------------------------------------------
		// -------------------------------------------------------------------------------------------

		/// <summary>
		/// Play one of the predefined sound effects loaded by the debug console.
		/// </summary>
		/// <param name="sound"></param>
		public static void PlaySound(DebugConsoleSound sound)
		{
			switch (sound)
			{
				// Call the individual functions...
				case DebugConsoleSound.Alert:
					PlaySound_Alert();
					break;
				case DebugConsoleSound.AlienSomething:
					PlaySound_AlienSomething();
					break;
				case DebugConsoleSound.Frequency900:
					PlaySound_Frequency900();
					break;
			}
		}

		/// <summary>
		/// Play a predefined sound... In this case NoteAlert...
		/// </summary>
		private static void PlaySound_Alert()
		{
			// Checks...
			if (soundA == null) { return; }
			soundA.Play();
		}

		/// <summary>
		/// Play a predefined sound... In this case NoteAlienSomething...
		/// </summary>
		private static void PlaySound_AlienSomething()
		{
			// Checks...
			if (soundB == null) { return; }
			soundB.Play();
		}

		/// <summary>
		/// Play a predefined sound... In this case NoteFrequency900...
		/// </summary>
		private static void PlaySound_Frequency900()
		{
			// Checks...
			if (soundC == null) { return; }
			soundC.Play();
		}



		// -------------------------------------------------------------------------------------------
		// ----------------- Screenshot ------------------------------------------------------
		// -------------------------------------------------------------------------------------------
		public static void TakeScreenshot(string folderName, string fileName)
		{
			GraphicsDevice device = DrawText.GraphicsDevice;

			// Checks...
			if(device == null)
			{
				return;
			}
			
			// Take screenshot...
			ScreenshotHelper.TakeScreenshot(device, folderName, fileName);

		}

		public static void TakeScreenshot(string fileName)
		{

			GraphicsDevice device = DrawText.GraphicsDevice;

			// Checks...
			if(device == null)
			{
				return;
			}
			
			// Take screenshot...
			ScreenshotHelper.TakeScreenshot(device, fileName);

		}

		
	}
}

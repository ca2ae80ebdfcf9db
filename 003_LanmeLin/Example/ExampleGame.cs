// LanmeLin's example (issue 12): a game doing the caller's part of LanmeLin's jobs and nothing more. The debug console
// (a command for each of its sounds, variables of each kind, timing and output lines), the debug renderer's shapes,
// PrimitiveRenderer, ParticleRenderer with EmitterManager, SimplePolygonRenderer, JoypadControlledCamera (gamepad 1),
// DebugInput and screenshots. Keys: Right Ctrl cycles the console's modes (Commands, Timing, Output), Space shows its
// variables; S saves a screenshot with the console, D without it; Esc quits.
// "LanmeLinExample N" quits after N frames, saving a screenshot of the last one.
using System;
using LanmeLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanmeLinExample
{
	/// <summary>
	/// A spark for the particle renderer: flies out of the origin and lives half a second.
	/// </summary>
	class Spark : Particle
	{
		public static readonly Emitter Emitter = new ParticleProcessorEmitter();
		static readonly Random random = new Random();

		Vector3 position;
		Vector3 velocity = new Vector3(random.NextSingle() - 0.5f, 1f, random.NextSingle() - 0.5f) * 0.1f;

		public override Vector3 Position { get { return position; } }
		public override Color Colour { get { return Color.Orange; } }

		public override void Update()
		{
			base.Update();
			position += velocity;
			isToBeDeleted = life > 30;
		}

		public override void SendToBeRendered()
		{
			polyRenderer.AddPolygon(position, Vector3.Zero, 0.1f, 1f, 1f, Colour, 0, 0);
		}

		protected override Emitter DefaultEmitter()
		{
			return Emitter;
		}
	}

	class ExampleGame : Game
	{
		readonly int quitAfterFrames;
		int frame;
		bool screenshotWithConsole, screenshotWithoutConsole;

		JoypadControlledCamera camera = new JoypadControlledCamera();
		Matrix home;
		PrimitiveRenderer primitives = new PrimitiveRenderer();
		ParticleRenderer particles = new ParticleRenderer();
		SimplePolygonRenderer polygons = new SimplePolygonRenderer();
		VertexPositionColorTexture[] triangle =
		{
			new VertexPositionColorTexture(new Vector3(-4f, 0f, 2f), Color.Pink, new Vector2(0f, 0f)),
			new VertexPositionColorTexture(new Vector3(-3f, 1.5f, 2f), Color.Pink, new Vector2(1f, 1f)),
			new VertexPositionColorTexture(new Vector3(-2f, 0f, 2f), Color.Pink, new Vector2(1f, 0f)),
		};
		float angle;
		Vector4 boxColour;

		public ExampleGame(int quitAfterFrames)
		{
			this.quitAfterFrames = quitAfterFrames;
			GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
			graphics.PreferredBackBufferWidth = 1280;
			graphics.PreferredBackBufferHeight = 720;
			Window.Title = "LanmeLin example";
		}

		protected override void LoadContent()
		{
			DebugConsole.LoadContent(Services, "LanmeLinExample");
			DebugConsole.RegisterCommand("Play Alert", () => DebugConsole.PlaySound(DebugConsoleSound.Alert));
			DebugConsole.RegisterCommand("Play AlienSomething", () => DebugConsole.PlaySound(DebugConsoleSound.AlienSomething));
			DebugConsole.RegisterCommand("Play Frequency900", () => DebugConsole.PlaySound(DebugConsoleSound.Frequency900));
			DebugConsole.RegisterCommand("Screenshot", () => screenshotWithConsole = true);
			DebugConsole.RegisterCommand("Camera home", () => camera.SetPositionAndRotation(ref home));

			DebugRenderer.LoadContent(Services);
			primitives.LoadContent(Services);
			particles.LoadContent(Services);
			EmitterManager.ConnectToRenderer(particles);
			EmitterManager.AddEmitter(Spark.Emitter);
			Particle.ConnectToRenderer(particles);
			polygons.LoadContent(Services);

			camera.SetPosition(0f, 3f, 10f);
			camera.PointTowards2(Vector3.Zero);
			home = camera.GetAxes();
		}

		protected override void Update(GameTime gameTime)
		{
			DebugConsole.StartTiming("Update");
			DebugInput.UpdateInputState();
			DebugInput.PollScreenshotKey_SandD();
			screenshotWithConsole |= DebugInput.takeScreenshotThisFrame_HUD;
			screenshotWithoutConsole |= DebugInput.takeScreenshotThisFrame_NoHUD;
			if (DebugInput.QuickExitButtonsPressed())
			{
				Exit();
			}
			DebugConsole.UpdateConsole(gameTime);
			camera.UpdateUserInputAndPosition();

			// The console's variables: float, int, bool, colour, graph
			float spin = DebugConsole.GetVariable("Spin", 0.02f, 0.01f);
			int sparks = Math.Clamp(DebugConsole.GetVariable("Sparks a frame", 2), 0, 15);
			bool grid = DebugConsole.GetVariable("Grid", true);
			boxColour = DebugConsole.GetColourVariable("Box colour", 0.55f, 0.8f, 1f, 1f);
			float pulse = DebugConsole.GetGraphVariable_GX01Y01("Pulse", (frame % 60) / 60f, 0f, 0.5f, 0.5f, 1f, 1f, 0.5f);

			angle += spin;
			frame++;
			DebugRenderer.AddBox(new Vector3(0f, 1f, 0f), Matrix.CreateRotationY(angle), new Vector3(2f, 1f, 1f), new Color(boxColour));
			DebugRenderer.AddSphere(new Vector3(3f, 1f, 0f), pulse * 2f, Color.Yellow);
			DebugRenderer.AddCapsule(new Vector3(-3f, 0.5f, -2f), new Vector3(-3f, 2.5f, -2f), 1f, Color.LightGreen);
			DebugRenderer.AddArrow(Vector3.Zero, new Vector3(0f, 3f, 0f), Color.Red);
			DebugRenderer.AddCircle(Vector3.Zero, 6f, Color.White);
			DebugRenderer.AddAxes(Matrix.CreateTranslation(4f, 0f, 3f));
			if (grid)
			{
				DebugRenderer.AddPlaneXZ(Vector3.Zero, 12f, Color.Gray);
			}

			for (int i = 0; i < sparks; i++)
			{
				new Spark().AddParticleToDefaultEmitter();
			}
			EmitterManager.Update();

			DebugConsole.WriteToOutput("Frame", frame);
			DebugConsole.WriteToOutput("Angle", angle);
			DebugConsole.WriteToOutput("Camera", camera.GetPosition());
			DebugConsole.WriteToOutput("Keys", string.Join(" ", DebugInput.Gets_KeyboardStatePressedKeys()));
			DebugConsole.CountNumberOfTimeThrough("Updates");
			DebugConsole.StopTiming("Update");
			DebugRenderer.Update();
		}

		protected override void Draw(GameTime gameTime)
		{
			DebugConsole.StartTiming("Draw");
			GraphicsDevice.Clear(Color.DarkSlateGray);
			Matrix world = Matrix.Identity, view = camera.GetViewMatrix(), projection = camera.GetProjectionMatrix();

			DebugRenderer.Draw(view, projection);

			primitives.SetEffectState(ref world, ref view, ref projection);
			primitives.StartNewBatch(PrimitiveRendererType.Line);
			for (int i = -5; i <= 5; i++)
			{
				primitives.AddLine(new Vector3(i, 0f, -5f), new Vector3(i, 0f, 5f), Color.SteelBlue);
			}
			primitives.StartNewBatch(PrimitiveRendererType.Quadrilateral);
			primitives.AddPolygon(new Vector3(3f, 3f, -2f), 0.5f, new Color(boxColour));
			primitives.DrawCached();
			primitives.RemoveAllPrimitiveBatches();

			particles.SetEffectState(ref world, ref view, ref projection);
			EmitterManager.SendToRenderer(particles);
			particles.DrawCached();
			particles.RemoveAllPrimitiveBatches();

			polygons.Draw(triangle, 1, ref view);
			DebugConsole.StopTiming("Draw");

			if (screenshotWithoutConsole)
			{
				DebugConsole.TakeScreenshot("LanmeLinExample-" + frame + ".png");
				screenshotWithoutConsole = false;
			}
			DebugConsole.Draw();
			bool lastFrame = quitAfterFrames > 0 && frame >= quitAfterFrames;
			if (screenshotWithConsole || lastFrame)
			{
				DebugConsole.TakeScreenshot("LanmeLinExample-" + frame + ".png");
				screenshotWithConsole = false;
			}
			if (lastFrame)
			{
				Exit();
			}
		}

		static void Main(string[] args)
		{
			using (ExampleGame game = new ExampleGame(args.Length > 0 ? int.Parse(args[0]) : 0))
			{
				game.Run();
			}
		}
	}
}

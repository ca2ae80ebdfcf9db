/*
 * Holds the game's shared rendering state in static fields and draws the 3D scene for one view:
 * ocean, sky, helicopter, pickups, background cubes, shadows, player arm, weapons, dog, drone and
 * laser models, plus the sniper-scope overlay. The static constructor leaves every asset null, so
 * LoadAndInitialiseContent (and SetSpriteBatch for the scope) must run before Update or any Draw
 * call, because the draw methods read graphicsDevice, the models and the effects directly. Update
 * advances the shared animations by a fixed step per call, and Draw renders one splitscreen view,
 * with each helper resetting the device states it needs. The lighting fields are written by
 * SetLights_EarthSunset and the SetLight methods and read back through the GetLight accessors. The
 * fog getters switch each fog value on the current level's fog setting.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using LanmeLin;
using ZDQContentPipelineFiles; //Added for MonoGame compatibility
using ModelMesh = Microsoft.Xna.Framework.Graphics.ModelMesh;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using ModelMeshPart = Microsoft.Xna.Framework.Graphics.ModelMeshPart;
using BasicEffect = Microsoft.Xna.Framework.Graphics.BasicEffect;


namespace ZombieDeathQuota
{
    //STANDIN CLASS TO MAKE XNA DEVELOPMENT EASIER
    public static class Renderer
    {
        /// <summary>
        /// World-space height of the ocean plane. DrawOcean lifts the scaled ocean mesh by this
        /// amount on Y.
        /// </summary>
        public const float WaterSurfacelevel = 0.25f;

        /// <summary>
        /// Assigned in LoadAndInitialiseContent. Every draw and device-state helper dereferences
        /// it, so none of them can run before loading.
        /// </summary>
        public static GraphicsDevice graphicsDevice;
        /// <summary>
        /// Set only through SetSpriteBatch, not by LoadAndInitialiseContent. DrawSniperScope draws
        /// with it.
        /// </summary>
        public static SpriteBatch spriteBatch;
        /// <summary>
        /// Kept after loading so that the sub-renderers and the weapon loader can use the same
        /// content manager.
        /// </summary>
        public static ContentManager contentManager;

        /// <summary>
        /// At load, the first mesh part's effect is replaced with oceanEffect, so drawing Meshes[0]
        /// runs the ocean shader.
        /// </summary>
        public static Model oceanModel;        
        /// <summary>
        /// Loaded from the "SkyUnitRadius" asset. DrawSkybox scales it by 1000 around the eye.
        /// </summary>
        public static Model skyModel;
        /// <summary>
        /// Bones 2 and 3 are rotated a little on each Update while the helicopter is visible.
        /// </summary>
        public static Model HelicopterModel;
        /// <summary>
        /// For this model and the three below, the first effect is cast to BasicEffect at load and
        /// set to per-vertex lighting.
        /// </summary>
        public static Model dellasArm;
        public static Model laserScopeModel;
        public static Model dogModel;
        /// <summary>
        /// The two dog textures are swapped onto the dog model's first effect by DrawDog and
        /// DrawDrone, depending on their flags.
        /// </summary>
        public static Texture2D dogTex_Hellhound;
        public static Texture2D dogTex_Camo;
        public static Model droneBoltModel;

        /// <summary>
        /// Built by Create_CursorSkeletonDepthState. It passes only pixels whose depth equals the
        /// stored depth and never writes depth.
        /// </summary>
        public static DepthStencilState cursorSkeletonDepthState;
        
        /// <summary>
        /// Custom ocean shader. Its textures are bound once at load, and its transform, animation
        /// and fog parameters are set on each DrawOcean.
        /// </summary>
        public static Effect oceanEffect;
        /// <summary>
        /// Bound to the sky mesh part on each DrawSkybox call.
        /// </summary>
        public static Effect skyAndMiscEffect;
        
        /// <summary>
        /// The two ocean normal maps are bound to the OceanNormalmap and OceanNormalmap2 parameters
        /// once, in LoadAnInitaliseOcean.
        /// </summary>
        public static Texture2D oceanNormalmap;
        public static Texture2D oceanNormalmap2;
        /// <summary>
        /// Holds the same texture object as skyEarthTex after loading.
        /// </summary>
        public static Texture2D skyAlienTex;
        public static Texture2D skyEarthTex;
        /// <summary>
        /// Full-screen scope overlay drawn by DrawSniperScope, faded by the player's sniper
        /// transition value.
        /// </summary>
        public static Texture2D sniperScopeTex;

        /// <summary>
        /// Ocean animation phase in [0, 1). OceanUpdateWaveAnim adds 0.0003 per call, so one cycle
        /// takes about 3,334 Update calls before it snaps back to 0.
        /// </summary>
        public static float animOcean;

        /// <summary>
        /// Created once in the static constructor and handed out through GetBlendStateForGhostDog.
        /// </summary>
        public static BlendState ghostDogBlendState; 

        //Settings for the lights required for the ocean, and for drawing the models with 3 lights.
        public static Vector3 AmbientLightColour;
        /// <summary>
        /// The strength fields scale their matching colours in GetLight_DiffuseColour and
        /// GetLight_KeySpecularColour, so a colour of white at strength 0.5 reads back as (0.5,
        /// 0.5, 0.5).
        /// </summary>
        public static float AmbientLightStrength;
        /// <summary>
        /// The direction fields are normalised when set through SetLight or SetLight_Key.
        /// </summary>
        public static Vector3 KeyLightDirection;
        public static Vector3 KeyLightDiffuseColour;
        /// <summary>
        /// Key, fill and rim diffuse strengths are rescaled together by
        /// LightHelper_MakeDiffuseStrengthAllAddUpTo, so setting one alone does not fix the final
        /// share it gets.
        /// </summary>
        public static float KeyLightDiffuseStrength;
        public static Vector3 KeyLightSpecularColour;
        /// <summary>
        /// Key specular strength is never rescaled. SetLights_EarthSunset leaves it at 0.5.
        /// </summary>
        public static float KeyLightSpecularStrength;
        public static Vector3 FillLightDirection;
        public static Vector3 FillLightColour;
        public static float FillLightStrength;
        public static Vector3 RimLightDirection;
        public static Vector3 RimLightColour;
        public static float RimLightStrength;
        /// <summary>
        /// Offsets added to the ambient strength and to the diffuse target total when
        /// SetLights_EarthSunset runs. Changing them has no effect until SetLights_EarthSunset (or
        /// UI_SetSceneSetting_EarthZombieGame) is called again.
        /// </summary>
        public static float ColourCorrection_AmbientLightStrength;
        public static float ColourCorrection_DiffuseLightStrength;

        //Visual partical effects - rain, explosions, etc.
        public static ZombieBackgroundModel backgroundCubes = new ZombieBackgroundModel();

        /// <summary>
        /// Slot index is the WeaponNames value cast to int, limited through
        /// GeneralMathsHelpers.Range. LoadAnInitaliseWeapons fills six slots, and slots never
        /// loaded stay null, which DrawWeapon treats as nothing to draw.
        /// </summary>
        public static WeaponModel[] weaponsModels = new WeaponModel[20];
        /// <summary>
        /// Each emitter is constructed here but needs Initialize from
        /// LoadAnInitaliseEmittersAndParticles, which gives it its own CubeEmitterType.
        /// </summary>
        public static CubeEmitter emitterFire = new CubeEmitter();
        public static CubeEmitter emitterBloodSplatter1 = new CubeEmitter();
        public static CubeEmitter emitter_WaterSplash = new CubeEmitter();
        public static CubeEmitter emitter_MuzzleFlash1 = new CubeEmitter();
        public static CubeEmitter emitter_RicochetMud = new CubeEmitter();
        public static CubeEmitter emitter_FlameThrower = new CubeEmitter();
        public static CubeEmitter emitter_ExplosionGrenade = new CubeEmitter();
        /// <summary>
        /// Sub-renderers are created with the class but get their content only in
        /// LoadAndInitialiseContent. The shadow renderer is loaded separately, per level, through
        /// LoadAndInitialiseShadowRenderer.
        /// </summary>
        public static PickupRenderer pickupRenderer = new PickupRenderer();
        public static ShadowRenderer shadowRenderer = new ShadowRenderer();
        public static BloodHazeRenderer bloodHazeRenderer = new BloodHazeRenderer();
        /// <summary>
        /// Second haze instance for the right-hand player. DrawScreenEffects picks between the two
        /// by side, and Update and ResetForNewLevel drive both.
        /// </summary>
        public static BloodHazeRenderer bloodHazeRenderer_player2 = new BloodHazeRenderer();
        public static DudeRenderer dudeRenderer = new DudeRenderer();

        /// <summary>
        /// Updated by Update through UpdateZoneNoiseAnimation and loaded with the rest of the
        /// content.
        /// </summary>
        public static MPZoneRenderer zoneRenderer = new MPZoneRenderer();

        /// <summary>
        /// Runs before the first access to Renderer, so only work that needs no graphics device can
        /// happen here. The blend state and the light values qualify, while models and effects wait
        /// for LoadAndInitialiseContent.
        /// </summary>
        static Renderer()
        {
            graphicsDevice = null; //need to init in initContent
            spriteBatch = null; //need to init in initContent            
            contentManager = null; //need to init in initContent
            oceanModel = null; //need to init in initContent
            skyModel = null; //need to init in initContent
            HelicopterModel = null; //need to init in initContent
            dellasArm = null; //need to init in initContent
            laserScopeModel = null; //need to init in initContent
            dogModel = null; //need to init in initContent            
            dogTex_Camo = null; //need to init in initContent
            dogTex_Hellhound = null; //need to init in initContent
            droneBoltModel = null; //need to init in initContent

            cursorSkeletonDepthState = null; //need to init in initContent

            oceanEffect = null; //need to init in initContent
            skyAndMiscEffect = null; //need to init in initContent
            oceanNormalmap = null; //need to init in initContent
            oceanNormalmap2 = null; //need to init in initContent
            skyAlienTex = null; //need to init in initContent
            skyEarthTex = null; //need to init in initContent
            sniperScopeTex = null; //need to init in initContent

            animOcean = 0;

            // White, strength-1 defaults for every light. SetLights_EarthSunset at the end of this
            // constructor overwrites all of these except the specular colour's use as a default.
            AmbientLightColour = Color.White.ToVector3();
            AmbientLightStrength = 1.0f;
            KeyLightDirection = Vector3.UnitZ;
            KeyLightDiffuseColour = Color.White.ToVector3();
            KeyLightDiffuseStrength = 1.0f;
            KeyLightSpecularColour = Color.White.ToVector3();
            KeyLightSpecularStrength = 1.0f;
            FillLightDirection = Vector3.UnitZ;
            FillLightColour = Color.White.ToVector3();
            FillLightStrength = 1.0f;
            RimLightDirection = Vector3.UnitZ;
            RimLightColour = Color.White.ToVector3();
            RimLightStrength = 1.0f;
            // Both corrections must be assigned before SetLights_EarthSunset below, because it
            // adds them into the ambient strength and the diffuse target.
            ColourCorrection_AmbientLightStrength = 0;
            ColourCorrection_DiffuseLightStrength = 0;
            
            // BlendState needs no device to construct, so it can be built here rather than during
            // content loading.
            ghostDogBlendState = CreateBlendStateForGhostDog();
            // Leaves the lights in the sunset setup: ambient 0.2 and diffuse strengths summing to
            // 0.8 while the corrections are zero.
            SetLights_EarthSunset();
        }

        /// <summary>
        /// Must be called before any frame that shows the sniper scope, because spriteBatch stays
        /// null otherwise.
        /// </summary>
        public static void SetSpriteBatch(SpriteBatch sprite_batch)
        {
            spriteBatch = sprite_batch;
        }

        /// <summary>
        /// Stores the device and content manager first, because every loader below reads those
        /// static fields instead of taking them as arguments. The ocean effect and the sky model
        /// must both be loaded before the final UI_SetSceneSetting_EarthZombieGame call, which
        /// writes into them.
        /// </summary>
        public static void LoadAndInitialiseContent(GraphicsDevice graphicsDev, ContentManager content)
        {
            graphicsDevice = graphicsDev;
            contentManager = content;

            // Background cubes get their GPU resources here. The level's cube layout comes later
            // through LoadBackgroundCubes.
            backgroundCubes.Initialize(graphicsDevice, contentManager);

            // Loads oceanEffect and the sky textures, which the scene setting at the end of this
            // method depends on.
            LoadAnInitaliseOcean();
            LoadAnInitaliseWeapons();
            LoadAnInitaliseEmittersAndParticles();
            pickupRenderer.LoadAndInitialise(graphicsDevice, contentManager);
            dudeRenderer.LoadAndInitialise(graphicsDevice, contentManager);
            bloodHazeRenderer.LoadAndInitialiseContent(graphicsDevice, contentManager);
            bloodHazeRenderer_player2.LoadAndInitialiseContent(graphicsDevice, contentManager);
            zoneRenderer.LoadAndInitialiseContent(graphicsDevice, contentManager);

            // Must be loaded before UI_SetSceneSetting_EarthZombieGame, which sets the texture on
            // this model's first effect.
            skyModel = contentManager.Load<Model>("SkyUnitRadius");

            HelicopterModel = contentManager.Load<Model>("Helicopter");

            dellasArm = contentManager.Load<Model>("DellaArm");
            // The as-cast yields null if the model's first effect is not a BasicEffect, and the
            // next line would then throw NullReferenceException. The same holds for the three
            // models below.
            BasicEffect albedo_dellaarm = dellasArm.Meshes[0].Effects[0] as BasicEffect;
            // Per-vertex lighting is chosen with lighting on. The later draw calls vary only the
            // colour, fog and texture values on this same effect.
            albedo_dellaarm.PreferPerPixelLighting = false;
            albedo_dellaarm.LightingEnabled = true;

            laserScopeModel = contentManager.Load<Model>("LaserScope");
            BasicEffect albedo_laserscope = laserScopeModel.Meshes[0].Effects[0] as BasicEffect;
            albedo_laserscope.PreferPerPixelLighting = false;
            albedo_laserscope.LightingEnabled = true;

            dogModel = contentManager.Load<Model>("Dog");           
            BasicEffect albedo_dog = dogModel.Meshes[0].Effects[0] as BasicEffect;
            albedo_dog.PreferPerPixelLighting = false;
            albedo_dog.LightingEnabled = true;

            droneBoltModel = contentManager.Load<Model>("DroneBolt");
            BasicEffect albedo_dronebolt = droneBoltModel.Meshes[0].Effects[0] as BasicEffect;
            albedo_dronebolt.PreferPerPixelLighting = false;
            albedo_dronebolt.LightingEnabled = true;
            
            // Built once and kept, so its state object is not recreated per frame.
            cursorSkeletonDepthState = Create_CursorSkeletonDepthState();

            // Binds the sunset sky texture to the sky and ocean, sets the ocean's scene colours,
            // and reapplies the sunset lights.
            UI_SetSceneSetting_EarthZombieGame();
        }

        /// <summary>
        /// Copies every stencil setting from DepthStencilState.Default and changes only the depth
        /// rules. The depth test stays on with an Equal comparison, and depth writes are off. Only
        /// fragments landing at exactly the depth already stored pass, so the state draws over
        /// geometry already rendered with the same depth values and leaves the depth buffer
        /// untouched.
        /// </summary>
        private static DepthStencilState Create_CursorSkeletonDepthState()
        {
            DepthStencilState depth = new DepthStencilState();
            DepthStencilState default_state = DepthStencilState.Default;

            depth.CounterClockwiseStencilDepthBufferFail = default_state.CounterClockwiseStencilDepthBufferFail;
            depth.CounterClockwiseStencilFail = default_state.CounterClockwiseStencilFail;
            depth.CounterClockwiseStencilFunction = default_state.CounterClockwiseStencilFunction;
            depth.CounterClockwiseStencilPass = default_state.CounterClockwiseStencilPass;
            // With writes off and an Equal comparison, drawing under this state cannot change
            // which surface is nearest for later draws.
            depth.DepthBufferEnable = true;
            depth.DepthBufferFunction = CompareFunction.Equal;
            depth.DepthBufferWriteEnable = false;
            depth.ReferenceStencil = default_state.ReferenceStencil;
            depth.StencilDepthBufferFail = default_state.StencilDepthBufferFail;
            depth.StencilEnable = default_state.StencilEnable;
            depth.StencilFail = default_state.StencilFail;
            depth.StencilFunction = default_state.StencilFunction;
            depth.StencilMask = default_state.StencilMask;
            depth.StencilPass = default_state.StencilPass;
            depth.StencilWriteMask = default_state.StencilWriteMask;
            depth.TwoSidedStencilMode = default_state.TwoSidedStencilMode;

            return depth;
        }
        
        /// <summary>
        /// Call order here does not matter, because each model lands in the slot of its own enum
        /// value rather than the next free one.
        /// </summary>
        private static void LoadAnInitaliseWeapons()
        {
            AddWeapon(WeaponNames.Pistol, "WeaponPistol");
            AddWeapon(WeaponNames.MachineGun, "WeaponMachineGun");
            AddWeapon(WeaponNames.Rifle, "WeaponRifle");
            AddWeapon(WeaponNames.Shotgun, "WeaponShotgun");            
            AddWeapon(WeaponNames.Grenade, "WeaponGrenade");
            AddWeapon(WeaponNames.FlameThrower, "WeaponFlameThrower");            
        }

        /// <summary>
        /// Loads a WeaponModel asset, prepares its effects, and stores it by enum value. Two names
        /// whose values map to the same slot would leave the later one in place.
        /// </summary>
        private static void AddWeapon(WeaponNames name, string weaponModelContentName)
        {
            WeaponModel model = contentManager.Load<WeaponModel>(weaponModelContentName);
            // Effects are prepared before the model goes into the array, so DrawWeapon never finds
            // an unprepared model there.
            model.LoadAndInitialiseEffects();

            int offset = (int)name;
            // Index bounded through GeneralMathsHelpers.Range with 0 and the array's last index,
            // the same mapping GetWeapon uses when reading back.
            offset = GeneralMathsHelpers.Range(offset, 0, weaponsModels.Length - 1);
            weaponsModels[offset] = model;
        }

        /// <summary>
        /// Loads the ocean, the sky and scope textures, and the dog skins. It then swaps the ocean
        /// mesh part's effect for oceanEffect, so that drawing the mesh runs the ocean shader. The
        /// normal maps and reflection texture are bound once here, while per-frame values are set
        /// in DrawOcean.
        /// </summary>
        private static void LoadAnInitaliseOcean()
        {
            oceanModel = contentManager.Load<Model>("Ocean");

            oceanEffect = contentManager.Load<Effect>("OceanEffect");
            skyAndMiscEffect = contentManager.Load<Effect>("SkyMiscEffect");

            oceanNormalmap = contentManager.Load<Texture2D>("WaterNormal1");
            oceanNormalmap2 = contentManager.Load<Texture2D>("WaterNormal2");
            
            skyEarthTex = contentManager.Load<Texture2D>("SkySunset");
            // Both sky fields point at the same sunset texture, so the reflection bound below
            // matches the sky drawn by DrawSkybox.
            skyAlienTex = skyEarthTex;

            sniperScopeTex = contentManager.Load<Texture2D>("SniperScope");
            dogTex_Hellhound = contentManager.Load<Texture2D>("DogHellHound");
            dogTex_Camo = contentManager.Load<Texture2D>("DogCamo");

            Microsoft.Xna.Framework.Graphics.ModelMeshPart meshpart = oceanModel.Meshes[0].MeshParts[0];
            meshpart.Effect = oceanEffect;
            // Technique 0 is selected once, and DrawOcean applies pass 0 of whatever technique is
            // current.
            oceanEffect.CurrentTechnique = oceanEffect.Techniques[0];
            oceanEffect.Parameters["OceanNormalmap"].SetValue(oceanNormalmap);
            oceanEffect.Parameters["OceanNormalmap2"].SetValue(oceanNormalmap2);
            // Overwritten with skyEarthTex in UI_SetSceneSetting_EarthZombieGame. Both fields hold
            // the same texture, so the image does not change.
            oceanEffect.Parameters["ReflectionTex"].SetValue(skyAlienTex);
        }

        /// <summary>
        /// Each of the seven emitters gets the shared device and content manager plus its own
        /// CubeEmitterType. Emitters used before this call have no content.
        /// </summary>
        private static void LoadAnInitaliseEmittersAndParticles()
        {
            emitterFire.Initialize(graphicsDevice, contentManager, CubeEmitterType.Fire);
            emitterBloodSplatter1.Initialize(graphicsDevice, contentManager, CubeEmitterType.Blood);            
            emitter_WaterSplash.Initialize(graphicsDevice, contentManager, CubeEmitterType.WaterSplash);            
            emitter_MuzzleFlash1.Initialize(graphicsDevice, contentManager, CubeEmitterType.MuzzleFlashPistol);            
            emitter_RicochetMud.Initialize(graphicsDevice, contentManager, CubeEmitterType.RicochetMud);            
            emitter_FlameThrower.Initialize(graphicsDevice, contentManager, CubeEmitterType.FlameThrower);            
            emitter_ExplosionGrenade.Initialize(graphicsDevice, contentManager, CubeEmitterType.ExplosionGrenade);            
        }

        /// <summary>
        /// Each animation moves by a fixed amount per call, with no elapsed-time input, so
        /// animation speed follows how often Update is called. The shared ocean phase and rotor
        /// bones serve both splitscreen views.
        /// </summary>
        public static void Update()
        {
            bloodHazeRenderer.Update();
            bloodHazeRenderer_player2.Update();
            // Rotor bones accumulate rotation. Skipping this call freezes the rotors at their
            // current angle.
            Helicopter_UpdateRotorAnimation();
            OceanUpdateWaveAnim();
            dudeRenderer.UpdateShieldColourCycle();
            zoneRenderer.UpdateZoneNoiseAnimation();
        }

        /// <summary>
        /// Splits a fixed 1280x720 target into two 640x720 halves: the left half starts at x 0 and
        /// the right at x 640. The sizes are literal, so a different back-buffer size is not
        /// followed.
        /// </summary>
        public static void S3D_SetViewAndViewport(bool leftside)
        {
            if (leftside == true)
            {
                graphicsDevice.Viewport = new Viewport(0, 0, 640, 720);
            }
            else
            {
                graphicsDevice.Viewport = new Viewport(640, 0, 640, 720);
            }
        }

        /// <summary>
        /// Restores the full 1280x720 viewport after the two half-width passes.
        /// </summary>
        public static void S3D_SetViewportBackToDefault()
        {
            graphicsDevice.Viewport = new Viewport(0, 0, 1280, 720);
        }

        /// <summary>
        /// Draws the 3D scene for one splitscreen view. Opaque groups run first, with default
        /// depth, so the ocean, and then the sky scaled out to 1000 units, fill only pixels not
        /// already covered by nearer geometry. The helicopter outline pass relies on the scene
        /// being in the depth buffer before it. Dudes are drawn last.
        /// </summary>
        public static void Draw(SplitscreenPlayer player_view)
        {            
            // Earlier passes such as the previous view's overlays may have left blend, cull,
            // sampler or depth state changed, so they are reset before the pickups draw.
            SetDeviceState_BacktoDefault();

            pickupRenderer.DrawPickupItems();
            World.pickupManager.DrawWeaponTypePickups();
            backgroundCubes.DrawBackground();
            shadowRenderer.DrawShadows();       
            DrawOcean(World.ViewProjectionMatrix, World.EyePosition, World.EyeDirection);          
            DrawSkybox();
            DrawHelicopterAndHelicopterHighlight(player_view);

            // Online games draw a single dude model per view through DrawDudes_OnlineVersion.
            // Otherwise the dude renderer's test path draws them.
            if (World.gameTypeIsOnline == true)
                DrawDudes_OnlineVersion(player_view);
            else
                DrawDudes(player_view);
        }

        /// <summary>
        /// Overlays drawn after the 3D scene for one side: the left side uses player one's blood
        /// haze and the right side player two's, followed by that side's sniper scope.
        /// </summary>
        public static void DrawScreenEffects(bool player1_leftside)
        {
            if(player1_leftside == true)
                bloodHazeRenderer.Draw();
            else
                bloodHazeRenderer_player2.Draw();            
            DrawSniperScope(player1_leftside);
        }

        public static void DrawParticles()
        {
        }

        /// <summary>
        /// Reads the sniper state of the side's player and returns early when the scope is not
        /// shown or its transition is below 0.001. The transition value fills all four colour
        /// channels, so it fades colour and alpha together. For example, 0.5 gives roughly
        /// Color(128, 128, 128, 128).
        /// </summary>
        private static void DrawSniperScope(bool player1_leftside)
        {
            float sniper_draw_transition = 0;
            if(player1_leftside == true)
            {
                if (World.delaPlayer1.healthWeaponsAndItems.IsInSniperMode_ShowScope() == false)
                    return;

                sniper_draw_transition = World.delaPlayer1.healthWeaponsAndItems.GetSniperTransitionPosition();
            }
            else
            {
                if (World.ericPlayer2.healthWeaponsAndItems.IsInSniperMode_ShowScope() == false)
                    return;

                sniper_draw_transition = World.ericPlayer2.healthWeaponsAndItems.GetSniperTransitionPosition();
            }

            // A near-zero transition would draw an invisible full-screen sprite, so it is skipped.
            if (sniper_draw_transition < 0.001f)
                return;
           
            // Destination covers the full 1280x720 area in both modes. Only the source rectangle
            // differs between one- and two-player games.
            Rectangle rect = new Rectangle(0, 0, 1280, 720);

            Stereo3D.Begin();

            if(World.IsTwoPlayerGame() ==  true)
            {
                // Integer division makes zoom_bonus / 2 equal -87. The source rectangle becomes
                // (169, -87, 687, 687) instead of a 512x512 region, centred near texel (512.5,
                // 256.5).
                int zoom_bonus = -175; //The zoom bonus for a 2player game. To make the scope a bit bigger.
                spriteBatch.Draw(sniperScopeTex, rect,
                new Rectangle(256 + zoom_bonus / 2, 0 + zoom_bonus / 2, 512 - zoom_bonus, 512 - zoom_bonus),
                new Color(sniper_draw_transition, sniper_draw_transition, sniper_draw_transition, sniper_draw_transition));
            }
            else
                spriteBatch.Draw(sniperScopeTex, rect, new Color(sniper_draw_transition,sniper_draw_transition,
                                                                sniper_draw_transition,sniper_draw_transition));
            Stereo3D.End();
        }

        /// <summary>
        /// Resets device state, rebinds skyAndMiscEffect to the sky mesh part, and draws the unit
        /// sphere scaled by 1000. It is centred on the eye's X and Z but held at Y -0.5, so the sky
        /// follows the camera horizontally and never gets closer. Fog strength is 1 on foggy levels
        /// and 0 otherwise.
        /// </summary>
        private static void DrawSkybox()
        {
            SetDeviceState_BacktoDefault();

            Microsoft.Xna.Framework.Graphics.ModelMeshPart meshpart = skyModel.Meshes[0].MeshParts[0];
            // The mesh part's effect is reassigned on each call. Once this has run, the sky mesh
            // draws with skyAndMiscEffect instead of the effect it was loaded with.
            meshpart.Effect = skyAndMiscEffect;
            skyAndMiscEffect.CurrentTechnique = skyAndMiscEffect.Techniques[0];

            float offset = -0.5f;

            //Transforms are Scale * Rotate * Translate
            skyAndMiscEffect.Parameters["World"].SetValue(Matrix.CreateScale(1000) * Matrix.CreateTranslation(World.EyePosition.X, offset, World.EyePosition.Z));
            // View is identity because Projection receives World.ViewProjectionMatrix, which
            // already contains the view transform. DrawOcean uses the same split.
            skyAndMiscEffect.Parameters["View"].SetValue(Matrix.Identity);
            skyAndMiscEffect.Parameters["Projection"].SetValue(World.ViewProjectionMatrix);
            skyAndMiscEffect.Parameters["SkyTex"].SetValue(skyEarthTex);

            float global_graphics_fog_strength_SeaSky = GetGlobalGraphicSettings_FogStrength_SkyAndSea();
            Vector3 global_graphics_fog_colour = GetGlobalGraphicSettings_FogColour();

            skyAndMiscEffect.Parameters["FogColor"].SetValue(global_graphics_fog_colour);
            skyAndMiscEffect.Parameters["FogStrength"].SetValue(global_graphics_fog_strength_SeaSky);
            skyAndMiscEffect.CurrentTechnique.Passes[0].Apply();
            skyModel.Meshes[0].Draw();
        }

        /// <summary>
        /// While the helicopter is at the evac point, an orange outline pass is drawn first for
        /// this view, unless this view's player is already aboard. The normal pass follows. The
        /// outline ignores depth, and the normal pass is depth-tested, so the normal pass paints
        /// over the outline wherever the helicopter is visible. The orange shows only where scenery
        /// hides the helicopter.
        /// </summary>
        public static void DrawHelicopterAndHelicopterHighlight(SplitscreenPlayer player_view)
        {
            bool is_player_on_regular_heli = World.evacHeli.IsAtEvacPoint();            
            if(is_player_on_regular_heli == true)
            {
                //Drawing Highlight which is turned off when on the heli.
                bool draw_this_players_highlight = true;                                
                // Each view checks only its own player. In a two-player game one side can keep the
                // highlight after the other player has boarded.
                if ((player_view == SplitscreenPlayer.One_LHS_Della) && (World.delaPlayer1.evacuationSuccessOnBoardHeli == true))
                    draw_this_players_highlight = false;
                if ((player_view == SplitscreenPlayer.Two_RHS_Eric) && (World.ericPlayer2.evacuationSuccessOnBoardHeli == true))
                    draw_this_players_highlight = false;                    
                
                if (draw_this_players_highlight == true)
                {
                    DrawHelicopter(player_view, true);
                }
            }

            // Runs whether or not the highlight drew. DrawHelicopter itself returns when the
            // helicopter is not visible.
            DrawHelicopter(player_view, false);
        }

        /// <summary>
        /// Both passes share the model's first BasicEffect, so each branch sets every field the
        /// other branch changes (texture, diffuse, emissive, fog). Leaving one out would carry the
        /// outline look into the normal pass or the reverse. The world transform applies pitch
        /// about X, then heading about Y, then moves to the helicopter's position.
        /// </summary>
        private static void DrawHelicopter(SplitscreenPlayer player_view, bool is_outline_pass)
        {
            if (World.evacHeli.IsVisible() == false)
                return;

            Vector3 heli_pos = World.evacHeli.GetPosition();
            float heading = World.evacHeli.GetHeading();
            float pitch = World.evacHeli.GetPitch();

            BasicEffect effect = HelicopterModel.Meshes[0].Effects[0] as BasicEffect;
            if (is_outline_pass == true)
            {
                // Depth test and depth writes are both off here, so the outline covers whatever
                // was drawn before it in this view.
                SetDeviceState_AdditiveBlend_NoZWriteOrRead();//Hack
                effect.TextureEnabled = false;
                // With texture off, diffuse zero and fog off, the emissive colour alone sets the
                // outline's flat orange.
                effect.DiffuseColor = Vector3.Zero;
                effect.EmissiveColor = new Vector3(1.0f, 0.412f, 0.16f);
                effect.FogEnabled = false;
            }
            else
            {
                SetDeviceState_BacktoDefault();
                effect.TextureEnabled = true;
                effect.DiffuseColor = Vector3.One;
                effect.EmissiveColor = Vector3.Zero;
                // The normal pass uses the helicopter-specific fog colour and fog end, with the
                // general fog start.
                effect.FogColor = GetGlobalGraphicSettings_FogColour_Helicopter();
                effect.FogEnabled = true;
                effect.FogStart = GetGlobalGraphicSettings_FogStart();
                effect.FogEnd = GetGlobalGraphicSettings_FogEnd_Helicopter();
            }            

            // View comes from World.Hack_ViewMatrix, and projection from the player whose
            // splitscreen view is being drawn.
            Matrix view = World.Hack_ViewMatrix;
            Matrix proj = World.GetWorldPlayer(player_view).ProjectionMatrix;
            // Set after the device-state helper above, which had chosen LinearWrap, so the
            // helicopter texture is point-sampled in both passes.
            graphicsDevice.SamplerStates[0] = SamplerState.PointWrap;
            HelicopterModel.Draw(Matrix.CreateRotationX(pitch) * Matrix.CreateRotationY(heading) * Matrix.CreateTranslation(heli_pos), view, proj);
        }
        
        /// <summary>
        /// Spins bone 2 and bone 3 by 0.33 rad per call in opposite directions. The rotation is
        /// multiplied onto the existing bone transform, so it builds up: about 19 calls make a full
        /// turn. Nothing runs while the helicopter is hidden.
        /// </summary>
        private static void Helicopter_UpdateRotorAnimation()
        {
            if (World.evacHeli.IsVisible() == false)
                return;

            float heading = World.evacHeli.GetHeading();
            float pitch = World.evacHeli.GetPitch();

            float RotorAnimSpd = 0.33f;
            
            // The new rotation is placed on the left, so it turns about the bone's own Y axis
            // before its existing offset from the parent.
            HelicopterModel.Bones[2].Transform = Matrix.CreateRotationY(RotorAnimSpd) * HelicopterModel.Bones[2].Transform;
            HelicopterModel.Bones[3].Transform = Matrix.CreateRotationY(-RotorAnimSpd) * HelicopterModel.Bones[3].Transform;
        }

        private static Vector3 Vec4toVec3(Vector4 v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// Sets only blend and depth state, so rasterizer and sampler states are whatever the
        /// previous draw left. The 2500-scale ocean is placed at the world origin at
        /// WaterSurfacelevel, unlike the sky, which follows the eye. Per-frame and level-dependent
        /// parameters are set on each call, then pass 0 of the current technique is applied and the
        /// first mesh drawn.
        /// </summary>
        private static void DrawOcean(Matrix viewprojmat, Vector3 eyePosition, Vector3 eyeDirection)
        {
            graphicsDevice.BlendState = BlendState.Opaque;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;

            oceanEffect.Parameters["World"].SetValue(Matrix.CreateScale(2500) * Matrix.CreateTranslation(0, WaterSurfacelevel, 0));
            oceanEffect.Parameters["View"].SetValue(Matrix.Identity);
            oceanEffect.Parameters["Projection"].SetValue(viewprojmat);
            // Feeds the phase advanced by OceanUpdateWaveAnim, so the waves move only as fast as
            // Update is called.
            oceanEffect.Parameters["animOcean"].SetValue(animOcean);
            oceanEffect.Parameters["WaterReflectRot"].SetValue(0.5187f);
            oceanEffect.Parameters["nWaterTexRepeats"].SetValue(15f);
            oceanEffect.Parameters["ReflectionStrength"].SetValue(0.3f);

            oceanEffect.Parameters["EyePosition"].SetValue(eyePosition);
            oceanEffect.Parameters["EyeDirection"].SetValue(eyeDirection);
            oceanEffect.Parameters["OceanColor"].SetValue(new Vector3(0.455f, 0.704f, 0.949f));
            oceanEffect.Parameters["SpecularPower"].SetValue(30f);
            // Fixed light direction, independent of KeyLightDirection and the SetLight methods.
            oceanEffect.Parameters["DirLight0Direction"].SetValue(new Vector3(0.588456f, -0.8084964f, 0.00729084f));

            float global_graphics_fog_start = GetGlobalGraphicSettings_FogStart();
            float global_graphics_fog_end = GetGlobalGraphicSettings_FogEnd();
            Vector3 global_graphics_fog_colour = GetGlobalGraphicSettings_FogColour();
            float global_graphics_fog_strength_SeaSky = GetGlobalGraphicSettings_FogStrength_SkyAndSea();

            // Set on each draw, replacing the fog colour written by
            // UI_SetSceneSetting_EarthZombieGame at load. The level-dependent fog travels in the
            // _G parameters below.
            oceanEffect.Parameters["FogColor"].SetValue(new Color(162, 179, 187).ToVector3());
            oceanEffect.Parameters["FogStart_G"].SetValue(global_graphics_fog_start);
            oceanEffect.Parameters["FogEnd_G"].SetValue(global_graphics_fog_end);
            oceanEffect.Parameters["FogColor_G"].SetValue(global_graphics_fog_colour);
            oceanEffect.Parameters["FogStrength_G"].SetValue(global_graphics_fog_strength_SeaSky);

            oceanEffect.CurrentTechnique.Passes[0].Apply();
            oceanModel.Meshes[0].Draw();
        }

        /// <summary>
        /// Wraps to exactly 0 rather than subtracting 1, so any overshoot past 1.0 is dropped and
        /// the phase restarts cleanly at 0.
        /// </summary>
        private static void OceanUpdateWaveAnim()
        {
            animOcean += 0.0003f;
            if (animOcean >= 1.0f)
            {
                animOcean = 0.0f;
            }
        }

        /// <summary>
        /// This is a function that can be used to set the lights to randomized values,
        /// to help find a good central set for initialisation.
        /// </summary>
        public static void SetLights_Randomize()
        {
            // Each colour and each of the three directions comes from GenerateRandom, and every
            // strength is set to 1. Unlike SetLights_EarthSunset, no colour correction or strength
            // rescaling is applied, so the three diffuse strengths total 3.
            Color colour = GenerateRandom.Colour();
            AmbientLightColour = colour.ToVector3();
            AmbientLightStrength = 1.0f;
            KeyLightDirection = GenerateRandom.DirectionVector();
            colour = GenerateRandom.Colour();
            KeyLightDiffuseColour = colour.ToVector3();
            KeyLightDiffuseStrength = 1.0f;            
            colour = GenerateRandom.Colour();
            KeyLightSpecularColour = colour.ToVector3();
            KeyLightSpecularStrength = 1.0f;
            FillLightDirection = GenerateRandom.DirectionVector();
            colour = GenerateRandom.Colour();
            FillLightColour = colour.ToVector3();
            FillLightStrength = 1.0f;
            RimLightDirection = GenerateRandom.DirectionVector();
            RimLightColour = GenerateRandom.Colour().ToVector3();
            RimLightStrength = 1.0f;
        }

        /// <summary>
        /// This does a little to set up stronger directional lighting.
        /// In high-noon raytrace, the sun dominates a lot more than in this.
        /// </summary>
        public static void SetLights_EarthSunset()
        {
            // Builds the sunset rig. Ambient is 0.2 plus its correction. The key light sits at
            // heading 97.5747° and elevation 11.4592°, with diffuse strength 2 and warm specular
            // at 0.5. The fill is 60° further round at 30° up (0.3), and the rim is opposite the
            // key at 60° up (0.7). The diffuse strengths are then rescaled to total 0.8 plus the
            // correction: 2 + 0.3 + 0.7 = 3, divided by 3.75, gives key 0.533, fill 0.08 and rim
            // 0.187.
            AmbientLightStrength = 0.2f + ColourCorrection_AmbientLightStrength;
            AmbientLightColour = new Vector3(1.0f,1.0f,1.0f);
            float key_light_y = 97.5747f;
            float key_light_x = 11.4592f;
            SetLight_Key(key_light_y, key_light_x, Color.White.ToVector3(), 2.0f, new Vector3(1.0f, 0.86f, 0.6f), 0.5f);

            // Heading and elevation are in degrees and are turned into a unit vector by
            // LightDirectionHelper.
            SetLight(LightType.Fill, key_light_y + 60.0f, 30.0f, Color.White.ToVector3(), 0.3f);

            SetLight(LightType.Rim, key_light_y + 180.0f, 60.0f, Color.White.ToVector3(), 0.7f);

            // Rescales only the key, fill and rim diffuse strengths. Ambient and key specular keep
            // the values set above.
            LightHelper_MakeDiffuseStrengthAllAddUpTo(0.8f + ColourCorrection_DiffuseLightStrength);
        }

        /// <summary>
        /// Converts a compass heading and an elevation in degrees to a direction, then hands it to
        /// the vector overload.
        /// </summary>
        public static void SetLight(LightType light, float lightYRotationDegrees, float lightHeightRotationDegrees, Vector3 colour, float lightStrength)
        {
            Vector3 direction = Renderer.LightDirectionHelper(lightYRotationDegrees, lightHeightRotationDegrees);
            SetLight(light, direction, colour, lightStrength);
        }

        /// <summary>
        /// Normalises its own copy of direction, because Vector3 is a struct and the caller's
        /// vector is unchanged. Key sets diffuse and specular to the same colour and strength,
        /// Ambient ignores the direction, and any other LightType value changes nothing.
        /// </summary>
        public static void SetLight(LightType light, Vector3 direction, Vector3 colour, float lightStrength)
        {
            direction.Normalize();
            switch (light)
            {
                case LightType.Ambient:
                    AmbientLightColour = colour;
                    AmbientLightStrength = lightStrength;
                    break;
                case LightType.Key:
                    KeyLightDirection = direction;
                    KeyLightDiffuseColour = colour;
                    KeyLightDiffuseStrength = lightStrength;
                    KeyLightSpecularColour = colour;
                    KeyLightSpecularStrength = lightStrength;
                    break;
                case LightType.Fill:
                    FillLightDirection = direction;
                    FillLightColour = colour;
                    FillLightStrength = lightStrength;
                    break;
                case LightType.Rim:
                    RimLightDirection = direction;
                    RimLightColour = colour;
                    RimLightStrength = lightStrength;
                    break;
            }
        }

        /// <summary>
        /// Same as SetLight for the key light, except that specular colour and strength can differ
        /// from diffuse.
        /// </summary>
        public static void SetLight_Key(float lightYRotationDegrees, float lightHeightRotationDegrees,
                                        Vector3 lightDiffuseColour, float lightDiffuseStrength,
                                        Vector3 lightSpecularColour, float lightSpecularStrength)
        {
            Vector3 direction = Renderer.LightDirectionHelper(lightYRotationDegrees, lightHeightRotationDegrees);
            SetLight_Key(direction, lightDiffuseColour, lightDiffuseStrength, lightSpecularColour, lightSpecularStrength);
        }

        public static void SetLight_Key(Vector3 direction, Vector3 lightDiffuseColour, float lightDiffuseStrength,
                                        Vector3 lightSpecularColour, float lightSpecularStrength)
        {
            // Normalised here so that callers can pass any non-unit vector.
            direction.Normalize();
            KeyLightDirection = direction;
            KeyLightDiffuseColour = lightDiffuseColour;
            KeyLightDiffuseStrength = lightDiffuseStrength;
            KeyLightSpecularColour = lightSpecularColour;
            KeyLightSpecularStrength = lightSpecularStrength;
        }

        /// <summary>
        /// Starts from +Z, tilts by the elevation about X, then turns by the heading about Y. The
        /// result is (sin h·cos e, −sin e, cos h·cos e). For example, elevation 30 and heading 0
        /// give (0, −0.5, 0.866), and elevation 0 with heading 90 gives (1, 0, 0). A positive
        /// elevation points the direction downward.
        /// </summary>
        private static Vector3 LightDirectionHelper(float lightYRotationDegrees, float lightHeightRotationDegrees)
        {
            Vector3 direction = new Vector3(0, 0, 1);

            //Origin is on the ground near the dudes. Compass heading based look positioning.
            //lightYRotationDegrees is the compass heading and lightHeightRotationDegrees the height angle.
            
            //First rotate on the X axis for the height, then on the Y axis for the heading.
            direction = Vector3.Transform(direction, Matrix.CreateRotationX(MathHelper.ToRadians(lightHeightRotationDegrees)));
            direction = Vector3.Transform(direction, Matrix.CreateRotationY(MathHelper.ToRadians(lightYRotationDegrees)));

            // Both rotations preserve length, so this only removes floating-point drift.
            direction.Normalize();
            return direction;
        }
        
        /// <summary>
        /// Scales the three light's intensities so that they add up to the target amount.
        /// </summary>
        /// <param name="amount"></param>
        private static void LightHelper_MakeDiffuseStrengthAllAddUpTo(float amount)
        {
            if (amount < 0.0001f)
                amount = 1;

            float strength_total = KeyLightDiffuseStrength + FillLightStrength + RimLightStrength;
            strength_total /= amount;
            
            if (strength_total <= 0.0001f)
                strength_total = 1;

            KeyLightDiffuseStrength /= strength_total;
            FillLightStrength /= strength_total;
            RimLightStrength /= strength_total;
        }

        /// <summary>
        /// Scales the four light's intensities so that they add up to the target amount.
        /// </summary>
        /// <param name="amount"></param>
        private static void LightHelper_MakeDiffuseAndAmbientStrengthsAllAddUpTo(float amount)
        {
            if (amount < 0.0001f)
                amount = 1;

            float strength_total = AmbientLightStrength + KeyLightDiffuseStrength + FillLightStrength + RimLightStrength;
            strength_total /= amount;

            if (strength_total <= 0.0001f)
                strength_total = 1;

            AmbientLightStrength /= strength_total;
            KeyLightDiffuseStrength /= strength_total;
            FillLightStrength /= strength_total;
            RimLightStrength /= strength_total;
        }
        
        /// <summary>
        /// Colour premultiplied by strength. With the sunset setup this is (1, 0.86, 0.6) × 0.5 =
        /// (0.5, 0.43, 0.3).
        /// </summary>
        public static Vector3 GetLight_KeySpecularColour()
        {
            return KeyLightSpecularColour * KeyLightSpecularStrength;
        }

        /// <summary>
        /// Each light's colour premultiplied by its strength, with ambient included. Any LightType
        /// not matched returns black.
        /// </summary>
        public static Vector3 GetLight_DiffuseColour(LightType light)
        {
            switch(light)
            {
                case LightType.Ambient:
                    return AmbientLightColour * AmbientLightStrength;
                case LightType.Key:
                    return KeyLightDiffuseColour * KeyLightDiffuseStrength;
                case LightType.Fill:
                    return FillLightColour * FillLightStrength;
                case LightType.Rim:
                    return RimLightColour * RimLightStrength;                
            }

            return Vector3.Zero;
        }

        /// <summary>
        /// Ambient has no direction, so it and any other unmatched value fall through to
        /// Vector3.Down.
        /// </summary>
        public static Vector3 GetLight_Direction(LightType light)
        {
            switch (light)
            {
                case LightType.Key:
                    return KeyLightDirection;
                case LightType.Fill:
                    return FillLightDirection;
                case LightType.Rim:
                    return RimLightDirection;
            }

            return Vector3.Down;
        }
        
        //Used for the phantom dog.
        private static BlendState CreateBlendStateForGhostDog()
        {
            BlendState BlendState = new Microsoft.Xna.Framework.Graphics.BlendState();
            BlendState.ColorBlendFunction = BlendFunction.Add;
            BlendState.ColorSourceBlend = Blend.Zero;
            BlendState.ColorDestinationBlend = Blend.InverseSourceAlpha;

            return BlendState;
        }

        public static BlendState GetBlendStateForGhostDog()
        {
            return ghostDogBlendState;
        }
        
        /// <summary>
        /// Opaque blend, counter-clockwise culling, linear wrap on sampler 0, and full depth test
        /// and write. Draw methods call this first to undo states other helpers leave behind.
        /// </summary>
        public static void SetDeviceState_BacktoDefault()
        {
            graphicsDevice.BlendState = BlendState.Opaque;            
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;
        }

        /// <summary>
        /// Depth is tested but not written, so blended surfaces drawn here do not hide things drawn
        /// after them.
        /// </summary>
        public static void SetDeviceState_AlphaBlendDepthRead()
        {
            graphicsDevice.BlendState = BlendState.AlphaBlend;
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
            graphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
        }

        /// <summary>
        /// Adds colour onto the frame with depth test on and depth writes off. DrawLaserScope uses
        /// this for the beam.
        /// </summary>
        public static void SetDeviceState_AdditiveBlend_NoZWrite()
        {
            graphicsDevice.BlendState = BlendState.Additive;
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
            graphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
        }

        /// <summary>
        /// Same as the default state except for point sampling on sampler 0. DrawDellasArm uses it
        /// for the arm texture.
        /// </summary>
        public static void SetDeviceState_DefaultWithPointTexture()
        {            
            graphicsDevice.BlendState = BlendState.Opaque;            
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.SamplerStates[0] = SamplerState.PointWrap;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;
        }

        /// <summary>
        /// Culling is off, so both faces of the mesh draw. Depth writes stay on, so a faded dog
        /// still blocks geometry drawn behind it afterwards.
        /// </summary>
        public static void SetDeviceState_GhostDog()
        {
            graphicsDevice.BlendState = BlendState.AlphaBlend;
            graphicsDevice.RasterizerState = RasterizerState.CullNone;
            graphicsDevice.SamplerStates[0] = SamplerState.PointWrap;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;
        }

        /// <summary>
        /// DepthStencilState.None turns off both depth testing and writing, and blending is opaque.
        /// The helicopter outline pass uses this so its flat colour shows through the scene.
        /// </summary>
        public static void SetDeviceState_AdditiveBlend_NoZWriteOrRead()
        {
            graphicsDevice.BlendState = BlendState.Opaque;
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
            graphicsDevice.DepthStencilState = DepthStencilState.None;
        }

        /// <summary>
        /// Called at the end of LoadAndInitialiseContent, while the sky mesh still carries the
        /// BasicEffect it was loaded with. It puts the sunset texture on that effect and as the
        /// ocean reflection, sets the ocean's ambient, light and fog colours, and then reapplies
        /// the sunset lights so the current colour corrections take effect.
        /// </summary>
        public static void UI_SetSceneSetting_EarthZombieGame()
        {
            BasicEffect basicEffect = skyModel.Meshes[0].Effects[0] as BasicEffect;
            basicEffect.Parameters["Texture"].SetValue(skyEarthTex);

            //Earth scene!            
            oceanEffect.Parameters["ReflectionTex"].SetValue(skyEarthTex);
            // Colour built from float channels and converted back to a Vector3 for the shader
            // parameter.
            oceanEffect.Parameters["FogColor"].SetValue(new Color(0.263f, 0.307f, 0.328f).ToVector3());
            oceanEffect.Parameters["AmbientLightColor"].SetValue(Vector3.Zero);
            oceanEffect.Parameters["DirLight0DiffuseColor"].SetValue(new Color(0.329f, 0.377f, 0.408f).ToVector3());
            oceanEffect.Parameters["DirLight0SpecularColor"].SetValue(new Color(0.6f, 0.6f, 0.6f).ToVector3());

            SetLights_EarthSunset();
        }

        /// <summary>
        /// Per-level layout for the background cubes, separate from the GPU content loaded once at
        /// startup.
        /// </summary>
        public static void LoadBackgroundCubes(ZombieLevelFile zombielevel)
        {
            backgroundCubes.LoadBackgroundCubes(zombielevel);
        }

        /// <summary>
        /// The shadow renderer is loaded per level with the level file, not in
        /// LoadAndInitialiseContent, so shadows need this call before DrawShadows has anything to
        /// draw.
        /// </summary>
        public static void LoadAndInitialiseShadowRenderer(GraphicsDevice graphicsDev, ContentManager content, ZombieLevelFile zombielevel)
        {
            shadowRenderer.LoadAndInitialise(graphicsDev, content, zombielevel);
        }

        /// <summary>
        /// Uses the same index mapping as AddWeapon. Slots never filled return null.
        /// </summary>
        private static WeaponModel GetWeapon(WeaponNames name)
        {            
            int offset = (int) name;
            offset = GeneralMathsHelpers.Range(offset, 0, weaponsModels.Length-1);

            return weaponsModels[offset];
        }

        /// <summary>
        /// The caller's world matrix is passed to World.ChangeBodyViewZ2 by reference before the
        /// null check, so it is changed even when no model is drawn. Drawing uses the scene's
        /// view-projection matrix.
        /// </summary>
        public static void DrawWeapon(WeaponNames name, ref Matrix world, Vector3 ambient_light, Vector3 direct_light)
        {
           WeaponModel model = GetWeapon(name);
           World.ChangeBodyViewZ2(ref world);

           if(model == null)
               return;

           model.Draw(graphicsDevice, world, World.ViewProjectionMatrix, ambient_light, direct_light);
        }

        /// <summary>
        /// Identical to DrawWeapon except that it uses World.ViewProjectionMatrix_ForArms, the
        /// projection the arm is drawn with.
        /// </summary>
        public static void DrawWeapon_CloseBy(WeaponNames name, ref Matrix world, Vector3 ambient_light, Vector3 direct_light)
        {
            WeaponModel model = GetWeapon(name);
            World.ChangeBodyViewZ2(ref world);

            if (model == null)
                return;

            model.Draw(graphicsDevice, world, World.ViewProjectionMatrix_ForArms, ambient_light, direct_light);
        }

        /// <summary>
        /// Lights the arm from light_amount, raised to at least 0.4 while the player's light is on,
        /// plus the muzzle-flash colour at 60% of its intensity when the flash value exceeds 0.01.
        /// The total is split into 0.3 diffuse and 0.4 emissive. For example, light 0.2 with the
        /// light on becomes 0.4, giving diffuse 0.12 and emissive 0.16. The texture follows the
        /// character skin, and any skin other than the first three gets playerTex4.
        /// </summary>
        public static void DrawDellasArm(Dela player, ref Matrix world, float light_amount, CharacterSelectorNames character_skin)
        {                        
            SetDeviceState_DefaultWithPointTexture();
            
            BasicEffect effect = dellasArm.Meshes[0].Effects[0] as BasicEffect;

            if (player.IsLightOn() == true)
                light_amount = Math.Max(light_amount, 0.4f);

            Vector3 muzzle_flash_colour;
            muzzle_flash_colour = Vector3.Zero;
            if(player.GetCurrentWeapon_IsMuzzleFlashOn() > 0.01f)
            {
                muzzle_flash_colour = player.GetCurrentWeapon_MuzzleFlashColour() * (0.6f * player.GetCurrentWeapon_MuzzleFlashIntensity());
            }
            
            Vector3 global_light = new Vector3(light_amount);
            if(character_skin == CharacterSelectorNames.C1_Bryce)            
                effect.Texture = dudeRenderer.player1Tex;            
            else if(character_skin == CharacterSelectorNames.C2_Knox)
                effect.Texture = dudeRenderer.player2Tex;
            else if (character_skin == CharacterSelectorNames.C3_Calder)
                effect.Texture = dudeRenderer.playerTex3;
            else
                effect.Texture = dudeRenderer.playerTex4;                        
            global_light += muzzle_flash_colour;
            effect.DiffuseColor = global_light * 0.3f;
            effect.EmissiveColor = global_light * 0.4f;
            effect.FogColor = GetGlobalGraphicSettings_FogColour_Helicopter();
            effect.FogEnabled = true;
            effect.FogStart = GetGlobalGraphicSettings_FogStart_Arm();
            effect.FogEnd = GetGlobalGraphicSettings_FogEnd_Arm();

            Matrix view = World.Hack_ViewMatrix_ForArms;
            Matrix proj = player.ProjectionMatrix;
            
            // The world matrix is changed through World.ChangeBodyViewZ, not the Z2 variant the
            // weapon draws use, just before the arm is drawn.
            World.ChangeBodyViewZ(ref world);
            dellasArm.Draw(world, view, proj);
        }

        /// <summary>
        /// The model's meshes serve as animation frames: anim_frame is bounded through
        /// GeneralMathsHelpers.Range to the mesh count minus 1, and only that mesh is drawn. The
        /// colour, fog and texture settings go to the first mesh's first effect. The initial
        /// default state is replaced by the ghost-dog state just before drawing, so culling is off
        /// and alpha blending is on for the dog.
        /// </summary>
        public static void DrawDog(ref Matrix world, float light_amount, float alpha, int anim_frame, bool is_bririnia_tex, SplitscreenPlayer player_view)
        {
            SetDeviceState_BacktoDefault();

            BasicEffect effect = dogModel.Meshes[0].Effects[0] as BasicEffect;
            Vector3 MtZ_light = new Vector3(light_amount);

            effect.View = World.Hack_ViewMatrix;
            effect.Projection = World.GetWorldPlayer(player_view).ProjectionMatrix;
            effect.World = world;
            // Same 0.3 diffuse / 0.4 emissive split as the arm, with no muzzle flash or light-on
            // floor.
            effect.DiffuseColor = MtZ_light * 0.3f;
            effect.EmissiveColor = MtZ_light * 0.4f;            
            effect.Alpha = alpha;
            effect.FogColor = GetGlobalGraphicSettings_FogColour_Helicopter();
            effect.FogEnabled = true;
            effect.FogStart = GetGlobalGraphicSettings_FogStart_Arm();
            effect.FogEnd = GetGlobalGraphicSettings_FogEnd_Arm();

            // The flag selects the camo skin when true and the hellhound skin otherwise.
            if (is_bririnia_tex == true)
                effect.Texture = dogTex_Camo;
            else 
                effect.Texture = dogTex_Hellhound;

            SetDeviceState_GhostDog();
            int anim_frame_safe = GeneralMathsHelpers.Range(anim_frame, 0, dogModel.Meshes.Count - 1);
            dogModel.Meshes[anim_frame_safe].Draw();
        }

        /// <summary>
        /// Draws the first mesh of the dog model with the dog's first effect. It sets no device
        /// state, so the blend, cull and depth rules are whatever the previous draw left. A hit
        /// flash forces the light to 10, giving diffuse 3 and emissive 4, which saturate to full
        /// brightness. The eye-light flag selects the hellhound texture when true and camo
        /// otherwise.
        /// </summary>
        public static void DrawDrone(ref Matrix world, float light_amount, float alpha, bool eye_light_on, SplitscreenPlayer player_view, bool hit_flash_on)
        {
            BasicEffect effect = dogModel.Meshes[0].Effects[0] as BasicEffect;

            if (hit_flash_on == true)
                light_amount = (1.0f *10);
            
            Vector3 MtZ_light = new Vector3(light_amount);

            effect.View = World.Hack_ViewMatrix;
            effect.Projection = World.GetWorldPlayer(player_view).ProjectionMatrix;
            effect.World = world;
            effect.DiffuseColor = MtZ_light * 0.3f;
            effect.EmissiveColor = MtZ_light * 0.4f;            
            effect.Alpha = alpha;
            effect.FogColor = GetGlobalGraphicSettings_FogColour_Helicopter();
            effect.FogEnabled = true;
            effect.FogStart = GetGlobalGraphicSettings_FogStart_Arm();
            effect.FogEnd = GetGlobalGraphicSettings_FogEnd_Arm();

            if (eye_light_on == true)
                effect.Texture = dogTex_Hellhound;
            else
                effect.Texture = dogTex_Camo;
            
            dogModel.Meshes[0].Draw();
        }

        /// <summary>
        /// Diffuse black and a fixed orange emissive make the bolt's colour independent of scene
        /// lighting. Only alpha and fog vary. Device state and texture are left as they were.
        /// </summary>
        public static void DrawDroneBolt(ref Matrix world, float light_amount, float alpha, SplitscreenPlayer player_view)
        {
            BasicEffect effect = droneBoltModel.Meshes[0].Effects[0] as BasicEffect;            
            effect.View = World.Hack_ViewMatrix;
            effect.Projection = World.GetWorldPlayer(player_view).ProjectionMatrix;
            effect.World = world;
            effect.DiffuseColor = new Vector3(0.0f,0.0f,0.0f);
            effect.EmissiveColor = new Vector3(1.0f, 0.33f, 0.11f);
            effect.Alpha = alpha;
            effect.FogColor = GetGlobalGraphicSettings_FogColour_Helicopter();
            effect.FogEnabled = true;
            effect.FogStart = GetGlobalGraphicSettings_FogStart_Arm();
            effect.FogEnd = GetGlobalGraphicSettings_FogEnd_Arm();
            droneBoltModel.Meshes[0].Draw();
        }

        /// <summary>
        /// Restores default device state before the dude renderer draws for this view.
        /// </summary>
        public static void DrawDudes(SplitscreenPlayer player_view)
        {
            SetDeviceState_BacktoDefault();
            dudeRenderer.DrawDudesTest(player_view);
        }

        public static void DrawDudes_OnlineVersion(SplitscreenPlayer player_view)
        {
            //In a two player game each viewport draws its own player.
            //Otherwise only player one is drawn.
            if(World.IsTwoPlayerGame() == true)
            {
                if(player_view == SplitscreenPlayer.One_LHS_Della)
                {
                    dudeRenderer.DrawDudeModel_OnlineVersion(player_view, World.delaPlayer1);
                }
                else if(player_view == SplitscreenPlayer.Two_RHS_Eric)
                {
                    dudeRenderer.DrawDudeModel_OnlineVersion(player_view, World.ericPlayer2);
                }
            }
            else
            {
                dudeRenderer.DrawDudeModel_OnlineVersion(player_view, World.delaPlayer1);
            }
        }

        public static void Debug_OutputDellasArmFistPosition(ref Matrix world, string name_of_arm)
        {
            Vector3 fist_position = new Vector3(0, 0, -0.28f);
            Vector3 fist_position2 = new Vector3(0.059f, 0.059f, -0.28f);

            Vector3 fist2 = Vector3.Transform(fist_position, world);
        }

        /// <summary>
        /// Draws player one's laser beam as a thin stretched model. The beam direction runs from
        /// the laser muzzle to the laser spot. The look-at matrix from the origin has no
        /// translation, so its transpose is its inverse rotation and turns the model's −Z axis onto
        /// the beam, and the muzzle position is then set as the translation. Scaling is applied
        /// first in model space: 0.011 across, and (laser length − 0.652) / 100 along Z. A length
        /// of 10.652 gives a Z scale of 0.1.
        /// </summary>
        public static void DrawLaserScope()
        {
            float laser_scope_timer = World.delaPlayer1.CalculateLaserSightIsReady();

            // Additive blending with depth writes off, so the beam brightens what is behind it and
            // does not hide later geometry.
            SetDeviceState_AdditiveBlend_NoZWrite();
            
            BasicEffect effect = laserScopeModel.Meshes[0].Effects[0] as BasicEffect;

            Vector3 muzzle_pos = World.delaPlayer1.GetGunMuzzleFlashPosition_LaserScope();
            Vector3 ray_pos = World.delaPlayer1.CalculateLaserSpotlight();
            Vector3 ray_dir = ray_pos - muzzle_pos;
            Ray shooting_ray = World.delaPlayer1.GetShootingRay();
            Vector3 ray_pos2 = shooting_ray.Position + (shooting_ray.Direction * -30.0f);

            Matrix world = Matrix.Transpose(Matrix.CreateLookAt(Vector3.Zero, ray_dir, Vector3.Up));
            world.Translation = muzzle_pos;
            float length = World.delaPlayer1.CalculateLaserLength() - 0.652f;
            float width_thick = 1.0f * 0.011f;
            world = Matrix.CreateScale(width_thick, width_thick, 1.0f * length / 100.0f) * world;

            effect.DiffuseColor = Vector3.Zero;
            // Pure red emissive at 0.23 times the readiness value. Readiness 0.5 gives (0.115, 0,
            // 0), which is added onto the frame.
            effect.EmissiveColor = new Vector3(1.0f, 0.0f, 0.0f) * 0.23f * laser_scope_timer;
            // Drawn with the arm view matrix and player one's projection, so the beam lines up
            // with the arm and weapon drawn the same way.
            laserScopeModel.Draw(world, World.Hack_ViewMatrix_ForArms, World.delaPlayer1.ProjectionMatrix);
        }

        /// <summary>
        /// Forwards to the pickup renderer so it starts each frame with a fresh list of pickups to
        /// draw.
        /// </summary>
        internal static void ResetPickDrawListForThisFrame()
        {
            pickupRenderer.ResetForThisFrame();
        }

        //New Graphic Functions to make fog setting different for different levels.
        public static float GetGlobalGraphicSettings_FogStrength_SkyAndSea()
        {
            if(PlayerBadgesLevelsScoringAndSettings.initLevel_FogSettings == FogAndLightingConditions.Foggy)
                return 1.0f;
            else
                return 0.0f;
        }
        
        /// <summary>
        /// Linear fog runs from start to end. With the foggy start of −40 and end of 30, a point at
        /// distance 0 is already 40 / 70 ≈ 57% fogged. In clear levels fog starts at 1 and ends at
        /// 200.
        /// </summary>
        public static float GetGlobalGraphicSettings_FogStart()
        {
            if (PlayerBadgesLevelsScoringAndSettings.initLevel_FogSettings == FogAndLightingConditions.Foggy)
                return -40.0f;
            else
                return 1.0f;
        }

        /// <summary>
        /// Fog start for the arm, dog, drone and bolt. On foggy levels it is 5 units further back
        /// than the general start, so close models begin even more fogged.
        /// </summary>
        public static float GetGlobalGraphicSettings_FogStart_Arm()
        {
            if (PlayerBadgesLevelsScoringAndSettings.initLevel_FogSettings == FogAndLightingConditions.Foggy)
                return -45.0f;
            else
                return 1.0f;
        }

        public static float GetGlobalGraphicSettings_FogEnd()
        {
            if (PlayerBadgesLevelsScoringAndSettings.initLevel_FogSettings == FogAndLightingConditions.Foggy)
                return 30.0f;
            else
                return 200.0f;
        }

        /// <summary>
        /// On foggy levels the helicopter's fog ends at 50 rather than 30, so it fades out more
        /// slowly with distance than the sea does.
        /// </summary>
        public static float GetGlobalGraphicSettings_FogEnd_Helicopter()
        {
            if (PlayerBadgesLevelsScoringAndSettings.initLevel_FogSettings == FogAndLightingConditions.Foggy)
                return 50.0f;
            else
                return 200.0f;
        }

        /// <summary>
        /// End distance paired with the arm fog start. It matches the general end in both cases.
        /// </summary>
        public static float GetGlobalGraphicSettings_FogEnd_Arm()
        {
            if (PlayerBadgesLevelsScoringAndSettings.initLevel_FogSettings == FogAndLightingConditions.Foggy)
                return 30.0f;
            else
                return 200.0f;
        }

        /// <summary>
        /// Fog colour for the sky, the sea's level fog and the general case. The foggy colour is
        /// lighter and bluer than the clear-level colour.
        /// </summary>
        public static Vector3 GetGlobalGraphicSettings_FogColour()
        {
            if (PlayerBadgesLevelsScoringAndSettings.initLevel_FogSettings == FogAndLightingConditions.Foggy)
                return new Vector3(0.406f, 0.484f, 0.54f);
            else
                return new Vector3(0.2509f, 0.2352f, 0.2235f);
        }

        /// <summary>
        /// On foggy levels this is the general fog colour at 95.5% brightness. Clear levels use a
        /// separate darker blue-grey.
        /// </summary>
        public static Vector3 GetGlobalGraphicSettings_FogColour_Helicopter()
        {
            if (PlayerBadgesLevelsScoringAndSettings.initLevel_FogSettings == FogAndLightingConditions.Foggy)
                return new Vector3(0.406f, 0.484f, 0.54f) * 0.955f;
            else
                return new Vector3(0.168f, 0.182f, 0.2f);
        }

        /// <summary>
        /// The torch cone colour and the range and falloff values below are fixed and do not depend
        /// on the fog setting.
        /// </summary>
        public static Vector3 GetGlobalGraphicsSettings_TorchSpotlightCone()
        {
            Vector3 no_fog_setting = new Vector3(0.98f, 0.88f, 1.0f);
            return no_fog_setting;
        }

        public static float GetGlobalGraphicsSettings_TorchSpotlight_Range()
        {
            float no_fog = 25.0f;
            return no_fog;
        }

        public static float GetGlobalGraphicsSettings_TorchSpotlight_LinearFalloff()
        {
            float no_fog = 1.0f;
            return no_fog;
        }
        
        /// <summary>
        /// The point light's range and falloff are fixed too, with a shorter range than the torch
        /// spotlight.
        /// </summary>
        public static float GetGlobalGraphicsSettings_PointLight_Range()
        {
            float no_fog = 13.0f;
            return no_fog;
        }

        public static float GetGlobalGraphicsSettings_PointLight_LinearFalloff()
        {
            float no_fog = 0.9f;
            return no_fog;
        }

        /// <summary>
        /// Resets only the two blood-haze renderers between levels. The ocean phase, rotor bones
        /// and light values carry over unchanged.
        /// </summary>
        internal static void ResetForNewLevel()
        {
            bloodHazeRenderer.ResetForNewLevel();
            bloodHazeRenderer_player2.ResetForNewLevel();            
        }
    }

}//End namespace

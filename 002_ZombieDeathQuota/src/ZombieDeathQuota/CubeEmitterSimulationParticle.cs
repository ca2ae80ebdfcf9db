/*
 * Simulates one cube-shaped particle for the cube emitter: an Init_ method picks its type,
 * randomises its lifetime, colour, size, spin and velocity, and stores them in public fields. Each
 * Update call then runs the position, rotation and colour steps for that type and advances the
 * life counter. BuildParticleVertices reads the resulting state, turning the scaled, rotated and
 * translated unit cube into eight corners plus a colour, and hands them to
 * CubeEmitter.Build_AddCube. All particles share the static fade and flame-thrower curves built
 * once in the static constructor.
 */
using System;
using ZombieDeathQuota;
using LanmeLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace ZombieDeathQuota
{
    public class CubeEmitterSimulationParticle
    {
        // Declarations...
        public CubeEmitterParticleType particleType;
        /// <summary>
        /// Number of Update calls so far; starts at 0 and is divided by maxAge to give the
        /// particle's normalised time in life.
        /// </summary>
        public int life;
        /// <summary>
        /// Last value of life at which the particle still counts as alive; with the default of 30 a
        /// particle survives 31 updates (life 0 to 30).
        /// </summary>
        public int maxAge;
        /// <summary>
        /// Passed unchanged to Build_AddCube with the particle's vertices.
        /// </summary>
        public int birthFrame;
        /// <summary>
        /// Rendered position: the cube's centre offset in TransformPoint.
        /// </summary>
        public Vector3 position_0;
        /// <summary>
        /// Base path for Fire and FlameThrower particles; each update reshapes it into position_0
        /// by scaling some of its axes.
        /// </summary>
        public Vector3 position_1;
        public Vector4 colour;
        public Vector4 initialColour;
        /// <summary>
        /// Per-axis half-extent, because cube corners are built at ±1 before multiplying by this.
        /// </summary>
        public Vector3 dimensions;
        /// <summary>
        /// Base size for types whose dimensions are recomputed every update (FlameThrower,
        /// ExplosionGrenade_Flash).
        /// </summary>
        public Vector3 initialDimensions;
        /// <summary>
        /// Velocity; the position steps add a fraction of it each update, and most of them also
        /// pull its Y down by a gravity constant.
        /// </summary>
        public Vector3 movementDirection;
        public Quaternion rotation;
        /// <summary>
        /// Per-update rotation increment multiplied into rotation; despite the name it is not
        /// changed after initialisation.
        /// </summary>
        public Quaternion startRotationSpeed;

        /// <summary>
        /// Static, so every particle of every emitter shares these curve objects; the static
        /// constructor builds them before first use.
        /// </summary>
        public static Curve2D fadeCurve;
        public static Curve2D fadeFlameThrowerCurve;
        public static Curve2D fadeCurveFireAlpha;
        public static Curve fadeCurveFireColour;
        public static Curve flameThrowerDimensionsCurve;
        public static Curve flameThrowerSprayRadCurve;

        // ...and setups

        static CubeEmitterSimulationParticle()
        {
            // Built from the same arguments as fadeCurve, so both curves currently give the same
            // values but can be adjusted independently.
            fadeFlameThrowerCurve = new Curve2D(CurveTangent.Linear,
                                  CurveLoopType.Constant, CurveLoopType.Constant,
                    new float[] { 0,1f, 0.5f,1f, 0.75f, 1f, 1, 0 });

            fadeCurve = new Curve2D(CurveTangent.Linear,
                                  CurveLoopType.Constant, CurveLoopType.Constant,
                    new float[] { 0,1f, 0.5f,1f, 0.75f, 1f, 1, 0 });
            fadeCurveFireAlpha = new Curve2D(CurveTangent.Linear,
                                  CurveLoopType.Constant, CurveLoopType.Constant,
                    new float[] { 0,0, 0.25f, 1f, 0.5f, 1f, 1, 0 });

            // XNA CurveKey arguments are position, value, tangent in and tangent out: the fire
            // colour rises from 0 to 0.6 at time 0.07, eases to 0.35 at 0.66 and returns to 0 at
            // 1.
            fadeCurveFireColour = CurveHelpers.CreateCurveFromString(
                                                CurveLoopType.Constant, CurveLoopType.Constant,
                                                new CurveKey[]{
					                                new CurveKey(0,    0,      0,     0.6f),
					                                new CurveKey(0.07f,0.6f,   0.6f,  -0.25f),
					                                new CurveKey(0.66f,0.35f, -0.25f, -0.35f),
					                                new CurveKey(1,    0,     -0.35f, 0)
                                                });
            // Keys run from value 0 at position 0 to value 1 at position 1; it is sampled with the
            // flame's distance along the spray, not its age.
            flameThrowerDimensionsCurve = CurveHelpers.CreateCurveFromString(
                                                CurveLoopType.Constant, CurveLoopType.Constant,
                                                new CurveKey[]{
					                                new CurveKey(0,    0,      0,     0.05f),
					                                new CurveKey(0.11f,0.05f,   0.05f,     0.25f),
					                                new CurveKey(0.44f,0.29f, 0.25f, 0.71f),
					                                new CurveKey(1,    1,     0.71f, 0)
                                                });
            // Spread factor for the flame-thrower cone, again from 0 at position 0 to 1 at
            // position 1, sampled by distance travelled.
            flameThrowerSprayRadCurve = CurveHelpers.CreateCurveFromString(
                                                CurveLoopType.Constant, CurveLoopType.Constant,
                                                new CurveKey[]{
					                                new CurveKey(0,    0,      0,     0.09f),
					                                new CurveKey(0.08f,0.09f,   0.13f,     0.56f),
					                                new CurveKey(0.43f,0.69f, 0.35f, 0.57f),
					                                new CurveKey(1,    1,     0.31f, 0)
                                                });
        }

        // ------------------------------------------ PUBLIC ----------------------------

        // ** Constructor

        public CubeEmitterSimulationParticle(int birth_frame)
        {
            // NotSet matches no branch in Update, so until an Init_ method sets a type the
            // particle only ages.
            particleType = CubeEmitterParticleType.NotSet;
            // Defaults, usually changed by class user...
            life = 0;
            // Default lifetime; every Init_ method in this class replaces it with a random range.
            maxAge = 30;
            birthFrame = birth_frame;
            position_0 = new Vector3();
            position_1 = new Vector3();
            colour = Vector4.One;
            initialColour = Vector4.One;
            dimensions = Vector3.One;
            initialDimensions = Vector3.One;
            movementDirection = new Vector3();
            rotation = Quaternion.Identity;
            startRotationSpeed = Quaternion.Identity;
        }

        // Public Methods

        public bool IsAlive()
        {
            // Inclusive test, so the particle still updates and draws on the frame where life
            // equals maxAge.
            return (life <= maxAge);
        }
        public float GetTimeInLife()
        {
            // Normalised age: 0 at birth and 1 on the last live update, e.g. life 15 with maxAge
            // 30 gives 0.5. A maxAge of 0 would divide by zero, giving NaN or infinity.
            return (((float)life) / (float)maxAge);
        }
        public void Update()
        {
            // Dead particles are frozen: no movement, colour change or further aging.
            if (IsAlive() == false) return;

            // Each type runs its own position, rotation and colour step in that order; the colour
            // steps read time in life before life is incremented below.
            if (particleType == CubeEmitterParticleType.Fire)
            {

                CalculatePosition_Fire();
                CalculateRotationSpeed();
                CalculateColour_Fire();
            }
            else
                if ((particleType == CubeEmitterParticleType.Blood1) || (particleType == CubeEmitterParticleType.Blood2))
                {
                    if (particleType == CubeEmitterParticleType.Blood1)
                    {
                        CalculatePosition_Blood();
                    }
                    else
                    {
                        CalculatePosition_Blood_FastSpark();
                    }
                    CalculateRotationSpeed();
                    CalculateColour_Blood();
                }
                else
                {
                    if (particleType == CubeEmitterParticleType.WaterSplash)
                    {
                        CalculatePosition_WaterSplash();
                        CalculateRotationSpeed();
                        CalculateColour_WaterSplash();
                    }
                    else
                        if (particleType == CubeEmitterParticleType.RicochetMud)
                        {
                            CalculatePosition_Ricochet();
                            CalculateRotationSpeed();
                            CalculateColour_Ricochet();
                        }
                        else
                            if (particleType == CubeEmitterParticleType.MuzzleFlashPistol)
                            {
                                CalculatePosition_MuzzleFlashPistol();
                                CalculateRotationSpeed_MuzzleFlashPistol();
                                CalculateColour_MuzzleFlashPistol();
                            }
                            else
                                if (particleType == CubeEmitterParticleType.FlameThrower)
                                {
                                    CalculatePosition_FlameThrower();
                                    CalculateRotationSpeed_FlameThrower();
                                    CalculateColour_FlameThrower();
                                }
                                else
                                    if (particleType == CubeEmitterParticleType.ExplosionGrenade_Flame)
                                    {
                                        CalculatePosition_ExplosionGrenade_Flame();
                                        CalculateRotationSpeed_ExplosionGrenade_Flame();
                                        CalculateColour_ExplosionGrenade_Flame();
                                    }
                                    else
                                        if (particleType == CubeEmitterParticleType.ExplosionGrenade_Flash)
                                        {
                                            CalculatePosition_ExplosionGrenade_Flash();
                                            CalculateRotationSpeed_ExplosionGrenade_Flash();
                                            CalculateColour_ExplosionGrenade_Flash();
                                        }

                }

            // Incremented after the type-specific steps, so the first update samples the curves at
            // time 0.
            life++;
        }

        private void CalculateColour()
        {
            float time_in_life_0_1 = GetTimeInLife();
            // The curve value on the next line replaces this linear fade.
            colour.W = 1.0f - time_in_life_0_1;

            colour.W = fadeCurve.Evaluate(time_in_life_0_1);
        }

        /// <summary>
        /// The red, green and blue channels share one curve value, so the colour keeps its hue and
        /// only brightens and darkens, while alpha follows its own curve.
        /// </summary>
        private void CalculateColour_Fire()
        {
            float time_in_life_0_1 = GetTimeInLife();
            float curve_fade_alpha = fadeCurveFireAlpha.Evaluate(time_in_life_0_1);
            float curve_fade_colour = fadeCurveFireColour.Evaluate(time_in_life_0_1);

            // Example: at time 0.07 the colour curve is 0.6, giving X = 0.24, Y ≈ 0.101 and Z ≈
            // 0.586.
            colour.X = 0.4f * curve_fade_colour;
            colour.Y = 0.16862745f * curve_fade_colour;
            colour.Z = 0.9764706f * curve_fade_colour;

            colour.W = curve_fade_alpha;
            // Caps the alpha at 15% of the alpha curve value.
            colour.W *= 0.15f; // Opacity
        }

        private void CalculatePosition_Blood()
        {
            // Moves 4% of the velocity per update.
            position_0 += (movementDirection * 0.4f) / 10.0f;

            const float GRAV = 0.26f;
            // Gravity lowers velocity Y by 0.26 each update; a starting Y of 1.4 becomes 1.4 − 6 ×
            // 0.26 = −0.16 after six updates, so the drop starts to fall.
            movementDirection -= new Vector3(0, GRAV, 0);
        }
        private void CalculatePosition_Blood_FastSpark()
        {
            position_0 += (movementDirection * 0.4f) / 10.0f;

            // Gravity is 0.1 per update, weaker than normal blood, so fast sparks travel flatter.
            const float GRAV = 0.26f / 2.6f;
            movementDirection -= new Vector3(0, GRAV, 0);
        }
        private void CalculateColour_Blood()
        {
            float time_in_life_0_1 = GetTimeInLife();

            // Scales all four channels including alpha, so the drop fades toward transparent black
            // as the curve falls.
            colour = initialColour * fadeCurve.Evaluate(time_in_life_0_1);
        }

        private void CalculatePosition_Ricochet()
        {
            position_0 += (movementDirection * 0.4f) / 10.0f;

            const float GRAV = 0.26f;
            movementDirection -= new Vector3(0, GRAV, 0);
        }
        private void CalculateColour_Ricochet()
        {
            float time_in_life_0_1 = GetTimeInLife();

            colour = initialColour * fadeCurve.Evaluate(time_in_life_0_1);
        }

        private void CalculatePosition_WaterSplash()
        {
            // Only 1% of the velocity per update, which balances the large 4.5 velocity set in
            // Init_WaterType1.
            position_0 += (movementDirection * 0.1f) / 10.0f;

            const float GRAV = 0.35f;
            movementDirection -= new Vector3(0, GRAV, 0);
        }
        private void CalculateColour_WaterSplash()
        {
            float time_in_life_0_1 = GetTimeInLife();
            float curve_fade = fadeCurve.Evaluate(time_in_life_0_1);
            colour = initialColour * curve_fade;
            // Alpha is taken straight from the curve rather than from initialColour.W × curve.
            colour.W = curve_fade;
        }

        private void CalculatePosition_MuzzleFlashPistol()
        {
            // Moves first, then squashes Y and Z by a factor MapTo derives from the particle's
            // distance from the origin, so the sideways and vertical spread depends on how far the
            // particle has travelled.
            position_0 += (movementDirection * 0.1f) / 10.0f;
            float pos_len = position_0.Length();
            float ypos_scaler = GeneralMathsHelpers.MapTo(0.5f, 2.0f, 1.0f, 0.2f, pos_len);
            position_0.Y *= ypos_scaler;
            position_0.Z *= ypos_scaler;

            const float GRAV = 0.35f;
            movementDirection -= new Vector3(0, GRAV, 0);
        }
        private void CalculateRotationSpeed_MuzzleFlashPistol()
        {
            // Slerp with amount 1 returns startRotationSpeed itself, so the full per-update spin
            // is applied.
            Quaternion lerped_q = Quaternion.Slerp(Quaternion.Identity, startRotationSpeed, 1f);
            rotation = Quaternion.Multiply(rotation, lerped_q);
        }
        private void CalculateColour_MuzzleFlashPistol()
        {
            float time_in_life_0_1 = GetTimeInLife();
            float curve_fade = fadeCurve.Evaluate(time_in_life_0_1);
            colour = initialColour * curve_fade;
        }

        private void CalculatePosition_FlameThrower()
        {
            // Advances the unspread path: with a velocity length near 80, each update moves about
            // 0.8 units, mostly along −X.
            position_1 += (movementDirection * 0.1f) / 10.0f;
            float time_in_life_0_1 = GetTimeInLife();
            // Progress along the spray: 0 at the nozzle and 1 at 15 units down −X, e.g. X = −7.5
            // gives 0.5. It drives the size and spread curves instead of age.
            float life_position_0_1 = GeneralMathsHelpers.Clamp0To1(-position_1.X / 15.0f);

            const float GRAV = 0.05f;
            // Light gravity, so the stream droops only slightly over its short life.
            movementDirection -= new Vector3(0, GRAV, 0);

            float current_dimensionality = flameThrowerDimensionsCurve.Evaluate(life_position_0_1);
            float current_spreadfactor = flameThrowerSprayRadCurve.Evaluate(life_position_0_1);
            // Only Y and Z are scaled, so the cone widens from the nozzle line as the flame moves
            // away while the X distance is kept.
            position_0 = new Vector3(position_1.X, position_1.Y * current_spreadfactor, position_1.Z * current_spreadfactor);
            float dim_rescaling = current_dimensionality;

            // Recomputed every update from initialDimensions, so flames grow as they travel out
            // from the nozzle.
            dimensions = initialDimensions * dim_rescaling; 


            float x_cutoff = 1.35f;
            // Particles still within 1.35 units of the nozzle are drawn shifted a further 0.25
            // along −X.
            if (position_0.X > -x_cutoff)
            {
                position_0.X -= 0.25f;
            }
        }
        private void CalculateRotationSpeed_FlameThrower()
        {
            // Applies 30% of the per-update spin, so flame cubes tumble slowly.
            Quaternion lerped_q = Quaternion.Slerp(Quaternion.Identity, startRotationSpeed, 0.3f);
            rotation = Quaternion.Multiply(rotation, lerped_q);
        }
        private void CalculateColour_FlameThrower()
        {
            float time_in_life_0_1 = GetTimeInLife();
            colour = initialColour * fadeFlameThrowerCurve.Evaluate(time_in_life_0_1);
        }

        private void CalculatePosition_ExplosionGrenade_Flame()
        {
            position_0 += (movementDirection * 0.4f) / 10.0f;
            // Adds 0.02 upward each update with no gravity, so explosion flames rise and speed up.
            movementDirection += new Vector3(0, 0.02f, 0);
        }
        private void CalculateRotationSpeed_ExplosionGrenade_Flame()
        {
            Quaternion lerped_q = Quaternion.Slerp(Quaternion.Identity, startRotationSpeed, 0.2f);
            rotation = Quaternion.Multiply(rotation, lerped_q);
        }
        private void CalculateColour_ExplosionGrenade_Flame()
        {
            float time_in_life_0_1 = GetTimeInLife();
            // Blend factor comes from time in life via MapTo, moving the colour from the hex
            // colour toward black as the flame ages.
            float factor = GeneralMathsHelpers.MapTo(0, 0.5f, 0, 1, time_in_life_0_1);
            colour = Vector4.Lerp(ColourHelpers.HexTripletToVec4("fe9311"), Color.Black.ToVector4(), factor);
            // Alpha is fixed before scaling, so the curve and the 0.25 factor also fade it; at a
            // curve value of 1, alpha is 0.5 × 0.25 = 0.125.
            colour.W = 0.5f;
            colour *= fadeFlameThrowerCurve.Evaluate(time_in_life_0_1);
            colour *= 0.25f;
        }
        private void CalculatePosition_ExplosionGrenade_Flash()
        {
            float time_in_life_0_1 = GetTimeInLife();
            position_0 += (movementDirection * 0.4f) / 10.0f;

            const float GRAV = 0.26f;
            movementDirection -= new Vector3(0, GRAV, 0);

            // Size follows GeneralMathsHelpers.Curve_Bell over the particle's life rather than its
            // distance.
            dimensions = initialDimensions * GeneralMathsHelpers.Curve_Bell(time_in_life_0_1);
        }
        private void CalculateRotationSpeed_ExplosionGrenade_Flash()
        {
            Quaternion lerped_q = Quaternion.Slerp(Quaternion.Identity, startRotationSpeed, 1f);
            rotation = Quaternion.Multiply(rotation, lerped_q);
        }
        private void CalculateColour_ExplosionGrenade_Flash()
        {
            float time_in_life_0_1 = GetTimeInLife();

            colour = initialColour * fadeFlameThrowerCurve.Evaluate(time_in_life_0_1);
            colour *= 0.5f;
            // Set after the scaling, so the flash keeps a constant low alpha while its RGB fades.
            colour.W = 0.1f;
        }
        
        private void CalculatePosition_Fire()
        {
            position_1 += (movementDirection * 0.4f) / 10.0f;
            float time_in_life_0_1 = GetTimeInLife();
            float curve_fire = fadeCurveFireAlpha.Evaluate(time_in_life_0_1);

            // The MapTo result replaces the alpha curve value as the factor that scales X and Z.
            curve_fire = GeneralMathsHelpers.MapTo(0, 0.25f, 0.25f, 1f, time_in_life_0_1);

            // Starts from the rising base path and scales only its X and Z, so the flame's
            // horizontal offset from the centre changes with age while its height is kept.
            position_0 = position_1;
            position_0.X *= curve_fire;
            position_0.Z *= curve_fire;
        }

        private void CalculateRotationSpeed()
        {
            Quaternion lerped_q = Quaternion.Slerp(Quaternion.Identity, startRotationSpeed, 1f);
            rotation = Quaternion.Multiply(rotation, lerped_q);
        }

        public Color GetColour()
        {
            // Packs the float colour into an XNA Color, whose channels are 0 to 1 floats converted
            // to bytes.
            return new Color(colour);
        }

        /// <summary>
        /// Maps a corner name to the matching ±1 corner of a unit cube, then places it in the
        /// world; an unlisted name leaves the zero vector, which lands on position_0.
        /// </summary>
        public Vector3 GetCubeVertex(CubeEmitterVertexName vert_name)
        {
            Vector3 v = new Vector3();

            switch (vert_name)
            {
                case CubeEmitterVertexName.LeftTopFront:
                    v = new Vector3(-1, 1, 1);
                    break;
                case CubeEmitterVertexName.LeftBottomFront:
                    v = new Vector3(-1, -1, 1);
                    break;
                case CubeEmitterVertexName.LeftTopBack:
                    v = new Vector3(-1, 1, -1);
                    break;
                case CubeEmitterVertexName.LeftBottomBack:
                    v = new Vector3(-1, -1, -1);
                    break;
                case CubeEmitterVertexName.RightTopFront:
                    v = new Vector3(1, 1, 1);
                    break;
                case CubeEmitterVertexName.RightBottomFront:
                    v = new Vector3(1, -1, 1);
                    break;
                case CubeEmitterVertexName.RightTopBack:
                    v = new Vector3(1, 1, -1);
                    break;
                case CubeEmitterVertexName.RightBottomBack:
                    v = new Vector3(1, -1, -1);
                    break;
            }

            return TransformPoint(v);
        }

        /// <summary>
        /// Scale, then rotate, then translate: scaling after rotating would stretch along world
        /// axes instead of the cube's own axes.
        /// </summary>
        private Vector3 TransformPoint(Vector3 p)
        {
            p *= dimensions;
            p = Vector3.Transform(p, rotation);
            p += position_0;
            return p;
        }

        internal void BuildParticleVertices(CubeEmitter cubeEmitter)
        {
            // Dead particles add no geometry, so the emitter draws only live cubes.
            if (this.IsAlive() == false) return; // Skip if we're dead

            // Calls GetCubeVertex eight times, so each corner is transformed separately with the
            // current dimensions, rotation and position.
            cubeEmitter.Build_AddCube(
                    GetCubeVertex(CubeEmitterVertexName.LeftTopFront),
                    GetCubeVertex(CubeEmitterVertexName.LeftBottomFront),
                    GetCubeVertex(CubeEmitterVertexName.LeftTopBack),
                    GetCubeVertex(CubeEmitterVertexName.LeftBottomBack),
                    GetCubeVertex(CubeEmitterVertexName.RightTopFront),
                    GetCubeVertex(CubeEmitterVertexName.RightBottomFront),
                    GetCubeVertex(CubeEmitterVertexName.RightTopBack),
                    GetCubeVertex(CubeEmitterVertexName.RightBottomBack),
                    GetColour(),
                    birthFrame);
        }

        /// <summary>
        /// Random start orientation from yaw and pitch (GenerateRandom.Float(3.14f)) with no roll,
        /// and a random per-update spin from yaw and pitch with a bound of 0.1.
        /// </summary>
        internal void SetOrientationAndRotationSpeed()
        {
            this.rotation = Quaternion.CreateFromYawPitchRoll(
                GenerateRandom.Float(3.14f),
                GenerateRandom.Float(3.14f),
                0);

            this.startRotationSpeed = Quaternion.CreateFromYawPitchRoll(
                GenerateRandom.Float(0.1f),
                GenerateRandom.Float(0.1f),
                0);
        }
        /// <summary>
        /// Same as the overload without a parameter, but the spin bound is max_rot_speed; the flame
        /// thrower passes 0.5.
        /// </summary>
        internal void SetOrientationAndRotationSpeed(float max_rot_speed)
        {
            rotation = Quaternion.CreateFromYawPitchRoll(
                GenerateRandom.Float(3.14f),
                GenerateRandom.Float(3.14f),
                0);

            startRotationSpeed = Quaternion.CreateFromYawPitchRoll(
                GenerateRandom.Float(max_rot_speed),
                GenerateRandom.Float(max_rot_speed),
                0);
        }

        internal void SetSize()
        {
            // Uniform size in the range 0.02 to 0.05, so the cube is not stretched.
            float tiny_size = GenerateRandom.Float(0.02f, 0.05f);
            this.dimensions = new Vector3(tiny_size);
        }

        internal void Init_SetDirection()
        {
            this.movementDirection = GenerateRandom.DirectionVector();
            // Adds an upward bias so particles launch upward before gravity in the position steps
            // pulls them down.
            this.movementDirection.Y += 1.4f;
        }

        internal void Init_MaximumAge()
        {
            this.maxAge = LanmeLin.GenerateRandom.Integer(10, 45);
        }

        internal void Init_BloodType1()
        {
            this.particleType = CubeEmitterParticleType.Blood1;
            // Random blend between two Color values; ToVector4 gives 0 to 1 channels.
            this.colour = Vector4.Lerp(
                new Color(158, 158, 186).ToVector4(),
                new Color(49, 49, 57).ToVector4(),
                LanmeLin.GenerateRandom.Float());
            // Vector4 is a struct, so this stores a separate copy that the colour step scales by
            // the fade curve each update.
            initialColour = colour;
            this.maxAge = LanmeLin.GenerateRandom.Integer(10, 25);
            Init_SetDirection();
            SetOrientationAndRotationSpeed();
            this.dimensions = new Vector3(GenerateRandom.Float(0.02f, 0.05f));
        }
        public void Init_BloodType2_FastSpark()
        {
            this.particleType = CubeEmitterParticleType.Blood2;
            this.colour = Vector4.Lerp(
                new Color(248, 235, 165).ToVector4(),
                new Color(252, 244, 195).ToVector4(),
                LanmeLin.GenerateRandom.Float());
            initialColour = colour;
            this.maxAge = LanmeLin.GenerateRandom.Integer(6, 12);
            // Faster and flatter launch than Blood1: a larger random direction with only +0.6
            // upward, paired with the weaker spark gravity.
            this.movementDirection = LanmeLin.GenerateRandom.DirectionVector() * 1.7f;
            this.movementDirection.Y += 0.6f;
            SetOrientationAndRotationSpeed();
            this.dimensions = new Vector3(GenerateRandom.Float(0.006f, 0.022f));
        }

        public void Init_FireType1()
        {
            particleType = CubeEmitterParticleType.Fire;
            this.colour = Vector4.One;
            this.maxAge = LanmeLin.GenerateRandom.Integer(25, 35);
            // A small random drift plus a strong upward push of 2 × (0.5 to 0.7), i.e. 1.0 to 1.4
            // in Y.
            this.movementDirection = LanmeLin.GenerateRandom.DirectionVector() * 0.1f + (new Vector3(0, LanmeLin.GenerateRandom.Float(0.5f, 0.7f), 0) * 2);
            SetOrientationAndRotationSpeed();
            // Random base offset within ±0.5 in X and Z around the emitter; CalculatePosition_Fire
            // scales these axes over time.
            this.position_1.X = GenerateRandom.Float(-0.5f, 0.5f);
            this.position_1.Z = GenerateRandom.Float(-0.5f, 0.5f);
            this.dimensions = new Vector3(GenerateRandom.Float(0.008f, 0.012f));
            if (GenerateRandom.Chance_OneOutOf(5))
            {
                this.dimensions = new Vector3(GenerateRandom.Float(0.01f, 0.022f));
            }
            dimensions *= 5;

            // This fixed size replaces the random size chosen above.
            this.dimensions = new Vector3(0.049999997f);
        }

        public void Init_WaterType1()
        {
            particleType = CubeEmitterParticleType.WaterSplash;
            this.initialColour = Vector4.Lerp(
                Color.LightSteelBlue.ToVector4(),
                Color.SkyBlue.ToVector4(),
                GenerateRandom.Float());
            this.initialColour.W = 1f;
            this.maxAge = LanmeLin.GenerateRandom.Integer(40, 45);
            this.movementDirection = LanmeLin.GenerateRandom.DirectionVector() * 4.5f;
            // Makes Y positive and doubles it, so every splash droplet starts upward.
            this.movementDirection.Y = Math.Abs(this.movementDirection.Y * 2.0f);
            SetOrientationAndRotationSpeed();
            this.dimensions = new Vector3(GenerateRandom.Float(0.002f, 0.012f));
        }

        public void Init_RicochetMud()
        {
            particleType = CubeEmitterParticleType.RicochetMud;
            this.initialColour = Vector4.Lerp(
                Color.Gray.ToVector4(),
                Color.White.ToVector4(),
                GenerateRandom.Float());
            this.initialColour.W = 1f;
            // Ricochet colour is set here as well as on each update, so colour is valid even
            // before the first Update.
            this.colour = this.initialColour;
            this.maxAge = LanmeLin.GenerateRandom.Integer(25, 30);
            this.movementDirection = LanmeLin.GenerateRandom.DirectionVector() * 4.5f;
            SetOrientationAndRotationSpeed();
            this.dimensions = new Vector3(GenerateRandom.Float(0.004f, 0.032f));
        }

        public void Init_MuzzleFlashPistol()
        {
            particleType = CubeEmitterParticleType.MuzzleFlashPistol;
            this.initialColour = Vector4.Lerp(
                Color.Yellow.ToVector4(),
                Color.OrangeRed.ToVector4(),
                GenerateRandom.Float());
            // This fixed colour replaces the random blend above; RGB is scaled to 40% and alpha
            // set to 0.1 for a faint flash.
            initialColour = new Vector4(1, 0.549f, 0.2f, 0.15f);
            initialColour *= 0.4f;
            initialColour.W = 0.1f;
            // A life of only a few updates makes the flash last just a few frames.
            this.maxAge = LanmeLin.GenerateRandom.Integer(1, 3);
            // Mostly −X with ±0.2 jitter, scaled by a random 0 to 1 and then 54.5, so speeds vary
            // a lot from flash to flash.
            this.movementDirection = (-Vector3.UnitX + (LanmeLin.GenerateRandom.DirectionVector() * 0.2f)) * LanmeLin.GenerateRandom.Float();
            this.movementDirection *= 54.5f;
            this.position_0 = (-(Vector3.UnitX * 0.1f) + (LanmeLin.GenerateRandom.DirectionVector() * 0.2f)) * LanmeLin.GenerateRandom.Float();
            SetOrientationAndRotationSpeed();
            // Multiplier 3.3, giving a size range of 0.0066 to 0.0396.
            float dimFactor = 2.2f * 1.5f;
            this.dimensions = new Vector3(GenerateRandom.Float(0.002f*dimFactor, 0.012f*dimFactor));
        }

        public void Init_FlameThrower()
        {
            particleType = CubeEmitterParticleType.FlameThrower;
            this.initialColour = Vector4.Lerp(
                Color.Yellow.ToVector4(),
                Color.OrangeRed.ToVector4(),
                GenerateRandom.Float());
            initialColour = ColourHelpers.HexTripletToVec4("662bf9");
            initialColour *= 0.45f;
            initialColour.W = 0.09f;
            int age_range = 13;
            this.maxAge = LanmeLin.GenerateRandom.Integer(age_range, age_range + 5);

            float radial_max = 0.19f;
            // Random point in a disc: a random angle turned into a vector and scaled by a random
            // radius.
            Vector2 spreadDir = GeneralMathsHelpers.CalculateAngleVector(GenerateRandom.Float(((float)Math.PI) * 2.0f)) * GenerateRandom.Float();
            // The disc point is mapped to Y and Z and limited by radial_max, tilting the −X
            // direction into a narrow cone; Normalize keeps the speed independent of the tilt.
            this.movementDirection = -Vector3.UnitX + new Vector3(0, spreadDir.Y, spreadDir.X) * radial_max;
            this.movementDirection.Normalize();
            this.movementDirection *= GenerateRandom.Float(0.8f, 1.0f);

            // Final speed is 64 to 80 units, i.e. 0.64 to 0.8 units of position_1 per update.
            this.movementDirection *= 80f;

            // Start point is spread along the first 0.75 units of the −X nozzle line, so a burst
            // does not begin as one cluster.
            position_1 = (-Vector3.UnitX * 0.75f) * LanmeLin.GenerateRandom.Float();
            SetOrientationAndRotationSpeed(0.5f);
            // Multiplier 30, giving a base size of 0.06 to 0.36 that the distance curve then
            // rescales.
            float dimFactor = 3.0f * 5.0f * 2.0f;
            this.initialDimensions = new Vector3(GenerateRandom.Float(0.002f * dimFactor, 0.012f * dimFactor));
        }

        public void Init_ExplosionGrenade_Flame()
        {
            particleType = CubeEmitterParticleType.ExplosionGrenade_Flame;
            this.initialColour = Vector4.Lerp(
                Color.Gray.ToVector4(),
                Color.White.ToVector4(),
                GenerateRandom.Float());
            this.initialColour.W = 1f;
            this.colour = this.initialColour;

            // Random point on a disc of radius up to 0.5 in the XZ plane, used as the flame's base
            // position.
            Vector2 circlePos = LanmeLin.GeneralMathsHelpers.CalculateAngleVector(GenerateRandom.AngleRadians()) * GenerateRandom.Float(0.5f);
            this.position_0 = new Vector3(circlePos.X, 0, circlePos.Y);
            this.maxAge = LanmeLin.GenerateRandom.Integer(12, 17);
            this.movementDirection = LanmeLin.GenerateRandom.DirectionVector() * 1.5f;
            this.movementDirection.Y = Math.Abs(this.movementDirection.Y);
            // Pushes the spawn point out along the flame's own upward-biased direction, so flames
            // start spread around the blast rather than at its centre.
            this.position_0 += movementDirection;
            SetOrientationAndRotationSpeed();
            this.dimensions = new Vector3(GenerateRandom.Float(0.2f, 0.8f));
        }

        public void Init_ExplosionGrenade_Flash()
        {
            particleType = CubeEmitterParticleType.ExplosionGrenade_Flash;

            this.initialColour = ColourHelpers.HexTripletToVec4("ffff80");
            this.initialColour.W = 1f;
            this.colour = this.initialColour;
            this.maxAge = LanmeLin.GenerateRandom.Integer(2, 7);
            this.movementDirection = LanmeLin.GenerateRandom.DirectionVector() * 8.5f;
            this.movementDirection.Y = Math.Abs(this.movementDirection.Y * 2.0f);
            SetOrientationAndRotationSpeed();

            // Base size of 1 to 2, reshaped every update by the bell curve in
            // CalculatePosition_ExplosionGrenade_Flash.
            this.initialDimensions = new Vector3(GenerateRandom.Float(1f, 2f));
        }

    }
}

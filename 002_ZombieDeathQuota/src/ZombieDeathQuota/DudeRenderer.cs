/*
 * Draws other players' character figures into a first-person view, and a single figure for the
 * character-select screen. LoadAndInitialise must run first: it keeps the device and loads four
 * clothing textures and the walk model. Each draw then rewrites lighting, fog, texture, matrices
 * and alpha on the model's Meshes[0].Effects[0] BasicEffect, applies its first pass and draws the
 * one mesh picked by animation frame. Local split-screen figures take light from the viewer's
 * torch and muzzle flash. Online figures add a hit flash, a shield tint that pulses with
 * UpdateShieldColourCycle, and an X-ray outline pass.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using LanmeLin;

namespace ZombieDeathQuota
{
    public class DudeRenderer
    {
        /// <summary>
        /// Stored by LoadAndInitialise; the draw methods set sampler and blend states on it.
        /// </summary>
        public GraphicsDevice graphicsDevice;
        /// <summary>
        /// Holds one mesh per animation frame, and every draw picks a single mesh by frame index.
        /// </summary>
        public Model dude_Walk;
        public Model dude_Shoot;

        /// <summary>
        /// Clothing textures by skin: Bryce or online index 0 uses player1Tex, Knox or 1 uses
        /// player2Tex, Calder or 2 uses playerTex3, and any other skin name, or online index 3,
        /// uses playerTex4.
        /// </summary>
        public Texture2D player1Tex;
        public Texture2D player2Tex;
        public Texture2D playerTex3;
        public Texture2D playerTex4;

        public Effect effectDudes;

        /// <summary>
        /// Pulse phase kept in the range 0 to 2, advanced by UpdateShieldColourCycle and read by
        /// both shield colour methods.
        /// </summary>
        private float shieldCycle;


        /// <summary>
        /// Every field starts null, so LoadAndInitialise must be called before any draw method,
        /// because the draw methods dereference these fields.
        /// </summary>
        public DudeRenderer()
        {
            graphicsDevice = null;
            dude_Walk = null;
            dude_Shoot = null;

            player1Tex = null;
            player2Tex = null;
            playerTex3 = null;
            playerTex4 = null;

            effectDudes = null;

            shieldCycle = 0;
        }


        internal void LoadAndInitialise(GraphicsDevice graphicsDev, ContentManager content)
        {
            graphicsDevice = graphicsDev;

            player1Tex = content.Load<Texture2D>("ManClothes1");
            player2Tex = content.Load<Texture2D>("ManClothes2");
            playerTex3 = content.Load<Texture2D>("ManClothes3");
            playerTex4 = content.Load<Texture2D>("ManClothes4");


            dude_Walk = content.Load<Model>("ManWalk");
            // The cast assumes the model was built with BasicEffect; if it was not, the cast
            // yields null and the next line throws. Lighting stays on and is computed per vertex.
            BasicEffect dude_walk_mesh_effect = dude_Walk.Meshes[0].Effects[0] as BasicEffect;
            dude_walk_mesh_effect.PreferPerPixelLighting = false;
            dude_walk_mesh_effect.LightingEnabled = true;
        }

        /// <summary>
        /// Only acts in a two-player game. The left view draws player two's figure as seen by
        /// player one, and the right view does the reverse; any other view value draws nothing.
        /// </summary>
        public void DrawDudesTest(SplitscreenPlayer player_view)
        {
            if (World.IsTwoPlayerGame())
            {
                if (player_view == SplitscreenPlayer.One_LHS_Della)
                {
                    DrawDudesTest(player_view, World.delaPlayer1, World.ericPlayer2);
                }
                else if (player_view == SplitscreenPlayer.Two_RHS_Eric)
                {
                    DrawDudesTest(player_view, World.ericPlayer2, World.delaPlayer1);
                }
            }
        }

        /// <summary>
        /// View is left as identity, so view_projection_matrix must already combine view and
        /// projection. With light_amount 1 the effect gets diffuse 0.3 and emissive 0.4 grey; fog
        /// is off and alpha comes from the caller.
        /// </summary>
        public void DrawDudesForCharacterSelectScreen(Matrix world, float light_amount, int i_anim_frame, CharacterSelectorNames character_name, Matrix view_projection_matrix, float alpha)
        {
            Model model = dude_Walk;
            BasicEffect model_effect = model.Meshes[0].Effects[0] as BasicEffect;

            Vector3 combined_light = new Vector3(light_amount);
            
            model_effect.DiffuseColor = combined_light * 0.3f;
            model_effect.EmissiveColor = combined_light * 0.4f;

            model_effect.FogEnabled = false;
            model_effect.Alpha = alpha;


            if (character_name == CharacterSelectorNames.C1_Bryce)
                model_effect.Texture = player1Tex;
            else if (character_name == CharacterSelectorNames.C2_Knox)
                model_effect.Texture = player2Tex;
            else if (character_name == CharacterSelectorNames.C3_Calder)
                model_effect.Texture = playerTex3;
            else // if eric
                model_effect.Texture = playerTex4;


            model_effect.World = world;
            model_effect.View = Matrix.Identity;
            model_effect.Projection = view_projection_matrix;
            model_effect.CurrentTechnique = model_effect.Techniques[0];
            model_effect.CurrentTechnique.Passes[0].Apply();


            graphicsDevice.SamplerStates[0] = SamplerState.PointWrap;
            // Alpha blending lets the figure fade, and it stays set on the device after this call
            // returns.
            graphicsDevice.BlendState = BlendState.AlphaBlend;


            // The frame index goes through Range with bounds 0 and Meshes.Count - 1 before it
            // indexes the mesh list.
            int anim_frame = GeneralMathsHelpers.Range(i_anim_frame, 0, model.Meshes.Count-1);
            model.Meshes[anim_frame].Draw();
        }
        
        
        /// <summary>
        /// Lights the other player with that player's own hand-position ambient light and draws the
        /// figure from the viewing player's camera.
        /// </summary>
        private void DrawDudesTest(SplitscreenPlayer player_view_who_we_are_playing, Dela player_who_we_are_playing, Dela other_player_model_to_draw)
        {            
            float light_amount = other_player_model_to_draw.ambientLightFromHandPosition;
            DrawModel(dude_Walk, other_player_model_to_draw.GetPositionRotationForDudes(), light_amount, other_player_model_to_draw.dudeAnimation.GetAnimName(), other_player_model_to_draw.dudeAnimation.GetAnimFrame(), other_player_model_to_draw.playerNameAndView, player_who_we_are_playing, other_player_model_to_draw);
        }

        /// <summary>
        /// Builds one grey light level from four terms: ambient, the viewer's muzzle flash, the
        /// viewer's torch, and the drawn player's own flash. It then draws with the viewer's
        /// projection and the shared arms view matrix.
        /// </summary>
        private void DrawModel(Model model, Matrix world, float light_amount, DudeAnimName anim_name, int i_anim_frame, SplitscreenPlayer other_player_name_tex, Dela player_who_we_are_playing, Dela other_player_model_to_draw)
        {
            Model meshtodraw = model;

            BasicEffect model_effect = meshtodraw.Meshes[0].Effects[0] as BasicEffect;

            // The drawn player's own torch raises ambient by 0.5, capped at 1: 0.3 becomes 0.8 and
            // 0.7 becomes 1.
            if (other_player_model_to_draw.IsLightOn())
            {
                light_amount = Math.Min(light_amount + 0.5f, 1.0f);
            }

            Vector3 muzzle_flash_colour = new Vector3(0, 0, 0);
            // The drawn player's own flash counts only above 0.01, and then at 0.6 times its
            // intensity.
            if (other_player_model_to_draw.GetCurrentWeapon_IsMuzzleFlashOn() > 0.01f)
            {
                muzzle_flash_colour = other_player_model_to_draw.GetCurrentWeapon_MuzzleFlashColour() * (0.6f * other_player_model_to_draw.GetCurrentWeapon_MuzzleFlashIntensity());
            }


            // The terms add with no cap, so light can go above 1. Ambient 1 plus a full torch hit
            // of 1 gives 2, which makes diffuse 0.6 and emissive 0.8 below.
            Vector3 combined_light = new Vector3(light_amount);
            combined_light += SetPointLightSettings(world.Translation, player_who_we_are_playing);
            combined_light += SetSpotlightSettings(world.Translation, player_who_we_are_playing);
            combined_light += muzzle_flash_colour;


            model_effect.DiffuseColor = combined_light * 0.3f;
            model_effect.EmissiveColor = combined_light * 0.4f;

            model_effect.FogColor = Renderer.GetGlobalGraphicSettings_FogColour_Helicopter();
            model_effect.FogEnabled = true;
            model_effect.FogStart = Renderer.GetGlobalGraphicSettings_FogStart_Arm();
            model_effect.FogEnd = Renderer.GetGlobalGraphicSettings_FogEnd_Arm();

            CharacterSelectorNames model_to_draw_name = other_player_model_to_draw.GetPlayerSkin();
            if (model_to_draw_name == CharacterSelectorNames.C1_Bryce)
                model_effect.Texture = player1Tex;
            else if (model_to_draw_name == CharacterSelectorNames.C2_Knox)
                model_effect.Texture = player2Tex;
            else if (model_to_draw_name == CharacterSelectorNames.C3_Calder)
                model_effect.Texture = playerTex3;
            else // if eric
                model_effect.Texture = playerTex4;


            Matrix view_matrix = World.Hack_ViewMatrix_ForArms;
            Matrix projection_matrix = player_who_we_are_playing.ProjectionMatrix;

            model_effect.World = world;
            model_effect.View = view_matrix;
            model_effect.Projection = projection_matrix;
            // Alpha is reset because the character-select draw shares this effect and may leave
            // its alpha below 1.
            model_effect.Alpha = 1f;
            model_effect.CurrentTechnique = model_effect.Techniques[0];
            model_effect.CurrentTechnique.Passes[0].Apply();


            // Point sampling leaves the clothing texels unfiltered, and it is set after Apply so
            // this is the state the draw uses.
            graphicsDevice.SamplerStates[0] = SamplerState.PointWrap;

            int anim_frame = GeneralMathsHelpers.Range(i_anim_frame, 0, meshtodraw.Meshes.Count - 1);
            meshtodraw.Meshes[anim_frame].Draw();
        }

        /// <summary>
        /// Adds 0.13 per call and wraps at 2: after 15 calls the phase is 1.95, and the 16th call
        /// gives 2.08 - 2 = 0.08.
        /// </summary>
        public void UpdateShieldColourCycle()
        {
            shieldCycle += 0.13F;
            if (shieldCycle >= 2)
            {
                shieldCycle -= 2;
            }
        }

        /// <summary>
        /// Brightness at or below 0.01 gives no tint. Otherwise |phase - 1| runs 1 to 0 to 1, so
        /// the factor 1 - 0.7 times that swings between 0.3 and 1. At phase 1 and brightness 1 the
        /// tint is (0, 0.188, 0.67); at phase 0 it is (0, 0.0564, 0.201). Red is always 0.
        /// </summary>
        private Vector3 GetShieldColour(float shield_brightness)
        {
            if (shield_brightness <= 0.01f)
            {
                return new Vector3(0f, 0f, 0f);
            }

            float gCycle = Math.Abs(shieldCycle - 1);

            float gBrightness = (1f - gCycle * 0.7f) * shield_brightness;
            return new Vector3(0, 0.188f * gBrightness, 0.67f * gBrightness);
        }

        /// <summary>
        /// Uses the same pulse with brightness fixed at 0.4, giving 0.12 to 0.4, which is added to
        /// every channel of half the shield UI colour.
        /// </summary>
        public Color GetShieldColourHUD()
        {
            float shield_brightness = 0.4f;

            float gCycle = Math.Abs(shieldCycle - 1);

            float gBrightness = (1f - gCycle * 0.7f) * shield_brightness;

            Vector3 v = ColourScheme.UIColour_Shield.ToVector3() * 0.5f + new Vector3(gBrightness);
            return new Color(v);
        }

        /// <summary>
        /// True only for a local player on this viewport's side. The viewer never draws their own
        /// figure, while the other local player and remote players are still drawn.
        /// </summary>
        private bool IsViewersModelShouldSkip(SplitscreenPlayer player_view_who_we_are_playing, OnlineWorldPlayerDummy oPlayer)
        {
            bool should_skip = (oPlayer.isLocalPlayer &&
                                 (oPlayer.playerSide == player_view_who_we_are_playing));

            return should_skip;
        }

        /// <summary>
        /// Visits the first six entries of PlayersInOnlineWorld twice. The first loop uses additive
        /// blend with no depth read or write, and draws an outline for each in-use player only
        /// while the viewer's X-ray vision is active, so outlines show through walls; those players
        /// need not be on the map. Device state is then restored, so the second loop's normal
        /// figures are depth-tested and drawn over the outlines.
        /// </summary>
        public void DrawDudeModel_OnlineVersion( SplitscreenPlayer player_view_who_we_are_playing, Dela player_who_we_are_playing)
        {
            Renderer.SetDeviceState_AdditiveBlend_NoZWriteOrRead();

            for (int i=0; i<6; ++i)
            {
                OnlineWorldPlayerDummy oPlayer = World.onlineWorld.PlayersInOnlineWorld[i];
                if (oPlayer.isInUseByPlayer)
                {
                    if (IsViewersModelShouldSkip(player_view_who_we_are_playing, oPlayer) == false)
                    {
                        if (player_who_we_are_playing.onlineExtraInfo.IsXRayVisionActive())
                        {
                            DrawDudeModel_OnlineVersion(oPlayer.GetWorldPositionMatrixScaledForOutline(player_who_we_are_playing.GetPosition()), 0f, oPlayer.GetCurrentAnimName(), oPlayer.GetCurrentAnimFrame(), 0, player_who_we_are_playing, true, 0f, 0f);
                        }
                    }
                }
            }

            Renderer.SetDeviceState_BacktoDefault();

            for (int i=0; i<6; ++i)
            {
                OnlineWorldPlayerDummy oPlayer = World.onlineWorld.PlayersInOnlineWorld[i];
                if ((oPlayer.isInUseByPlayer) && (oPlayer.isOnMap))
                {
                    if (IsViewersModelShouldSkip(player_view_who_we_are_playing, oPlayer) == false)
                    {
                        float light_amount = oPlayer.GetEnvironmentLightAmount();
                        // Light is floored at 0.28 so figures in dark areas stay visible: 0.1
                        // becomes 0.28, while 0.5 is unchanged.
                        light_amount = Math.Max(light_amount, 0.28f);

                        float hit_flash_amount = oPlayer.GetHitFlashAmount();

                        float shield_amount = oPlayer.GetShieldEffectAmount();


                        DrawDudeModel_OnlineVersion(oPlayer.GetWorldPositionMatrix(), light_amount, oPlayer.GetCurrentAnimName(), oPlayer.GetCurrentAnimFrame(), oPlayer.GetSkinInt(), player_who_we_are_playing, false, hit_flash_amount, shield_amount);
                    }
                }
            }
        }


        /// <summary>
        /// The outline pass draws untextured, with black diffuse and a fixed emissive colour, and
        /// ignores light, hit flash and shield.
        /// </summary>
        private void DrawDudeModel_OnlineVersion(Matrix world, float light_amount, DudeAnimName anim_name, int i_anim_frame, int tex_name_index, Dela player_who_we_are_playing, bool is_outline_pass, float hit_flash_amount, float shield_amount)
        {
            Model modelToDraw = dude_Walk;
            BasicEffect model_effect = modelToDraw.Meshes[0].Effects[0] as BasicEffect;


            if (is_outline_pass)
            {
                model_effect.TextureEnabled = false;
                model_effect.DiffuseColor = new Vector3(0, 0, 0);

                model_effect.EmissiveColor = new Vector3(255f / 255f, 105f / 255f, 41f / 255f);
            }
            else
            {
                model_effect.TextureEnabled = true;

                Vector3 combined_light_amount = new Vector3(light_amount);
                Vector3 hit_flash_colour = new Vector3(hit_flash_amount, hit_flash_amount, hit_flash_amount);

                model_effect.DiffuseColor = combined_light_amount * 0.3f;
                // Emissive is 0.4 times light plus a grey hit flash plus the shield tint. With
                // light 0.5, hit 0.2 and no shield, emissive is 0.4 grey and diffuse is 0.15.
                model_effect.EmissiveColor = Vector3.One * combined_light_amount * 0.4f + hit_flash_colour + GetShieldColour(shield_amount);

                model_effect.FogColor = Renderer.GetGlobalGraphicSettings_FogColour_Helicopter();
                model_effect.FogEnabled = true;
                model_effect.FogStart = Renderer.GetGlobalGraphicSettings_FogStart_Arm();
                model_effect.FogEnd = Renderer.GetGlobalGraphicSettings_FogEnd_Arm();


                // An index outside 0 to 3 leaves whatever texture the shared effect held last.
                if (tex_name_index == 0)
                    model_effect.Texture = player1Tex;
                else if (tex_name_index == 1)
                    model_effect.Texture = player2Tex;
                else if (tex_name_index == 2)
                    model_effect.Texture = playerTex3;
                else if (tex_name_index == 3)
                    model_effect.Texture = playerTex4;
            }


            model_effect.Alpha = 1;
            model_effect.World = world;
            model_effect.View = World.Hack_ViewMatrix_ForArms;
            model_effect.Projection = player_who_we_are_playing.ProjectionMatrix;


            model_effect.CurrentTechnique = model_effect.Techniques[0];
            model_effect.CurrentTechnique.Passes[0].Apply();


            graphicsDevice.SamplerStates[0] = SamplerState.PointWrap;


            int anim_frame = GeneralMathsHelpers.Range(i_anim_frame, 0, modelToDraw.Meshes.Count-1);
            modelToDraw.Meshes[anim_frame].Draw();
        }

        /// <summary>
        /// Returns a colour rather than setting anything. It takes the viewer's current weapon
        /// flash colour, times its on amount and intensity, after World.OverridePointLightSettings
        /// may replace amount, position and colour through its ref arguments. That is then
        /// multiplied by a distance term of 1 minus SmoothInAndOut between range and range + 0.5.
        /// </summary>
        private Vector3 SetPointLightSettings(Vector3 model_to_draw_position, Dela viewer_player)
        {
            Vector3 point_light_colour = new Vector3();

                float muzzle_flash_amount = 0;
                float muzzle_flash_range = viewer_player.GetCurrentWeapon_MuzzleFlashRange();
                Vector3 muzzle_flash_position = viewer_player.GetGunMuzzleFlashPosition_ForCorridorsAmdEnemies();

                muzzle_flash_amount = viewer_player.GetCurrentWeapon_IsMuzzleFlashOn();
                muzzle_flash_amount *= viewer_player.GetCurrentWeapon_MuzzleFlashIntensity();

                Vector3 gun_related_muzzle_flash_colour = viewer_player.GetCurrentWeapon_MuzzleFlashColour();


                World.OverridePointLightSettings(ref muzzle_flash_amount, ref muzzle_flash_position, ref gun_related_muzzle_flash_colour);
                //the only point light object = could imagine this being a list in the future

                Vector3 to_model_vec = model_to_draw_position - muzzle_flash_position;
                float dist_between = to_model_vec.Length();
                float lightcalc = 1f - CurveHelpers.SmoothInAndOut(muzzle_flash_range, muzzle_flash_range + 0.5F, dist_between);

                point_light_colour = gun_related_muzzle_flash_colour * (lightcalc * muzzle_flash_amount);


            return point_light_colour;
        }

        /// <summary>
        /// Returns white light from the viewer's torch: zero while the torch is off, otherwise a
        /// distance term built like the point light's, times a cone term.
        /// </summary>
        private Vector3 SetSpotlightSettings(Vector3 model_to_draw_position, Dela viewer_player)
        {
            Vector3 light_colour = new Vector3();

                Vector3 spotlight_pos = viewer_player.EyePosition;
                Vector3 spotlight_dir = viewer_player.EyeDirection;
                // Raises the target point by one unit; only the local copy of the position
                // changes.
                model_to_draw_position.Y += 1F;


                Vector3 global_spotlight_cone = Renderer.GetGlobalGraphicsSettings_TorchSpotlightCone();
                float spotlight_range = Renderer.GetGlobalGraphicsSettings_TorchSpotlight_Range();

                float spotlight_on = 0;
                if (viewer_player.IsLightOn())
                    spotlight_on = 1;



                Vector3 to_model_vec = model_to_draw_position - spotlight_pos;
                float dist_between = to_model_vec.Length();

                float lightcalc = 1f - CurveHelpers.SmoothInAndOut(spotlight_range, spotlight_range + 0.5F, dist_between);

                // this gives us a solid spotlight:
                if (dist_between > 0.01f)
                {
                    // Runs only when the model is more than 0.01 from the eye, because the
                    // direction is normalised by dividing by that distance; any closer, only the
                    // distance term applies.
                    float ds = Vector3.Dot( to_model_vec/dist_between, spotlight_dir);

                    // A negative dot means the model is behind the torch direction, so it is
                    // clamped to 0 and adds no light.
                    if (ds < 0)
                        ds = 0;

                    // Maps the cone alignment through SmoothInAndOut between 0.6 and 0.9, and the
                    // result scales the distance term.
                    ds = CurveHelpers.SmoothInAndOut(0.6F, 0.9F, ds);
                    lightcalc *= ds;
                }                

                light_colour = Vector3.One * (lightcalc * spotlight_on);


            return light_colour;
        }
    }
}

/*
 * Draws a weapon model with the WeaponShader effect in place of its built-in one. The caller
 * assigns weaponModel; LoadAndInitialiseEffects then loads the shader and puts it on the first
 * part of the first mesh. Each Draw fills the shader's matrices, ambient and direct light, fog and
 * eye position, plus torch and muzzle-flash light taken from player one, and then draws the first
 * mesh. The shader must define every parameter name used, or the lookup returns null and SetValue
 * throws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using LanmeLin;

namespace ZombieDeathQuota
{
    public class WeaponModel
    {
        /// <summary>
        /// Must be assigned before LoadAndInitialiseEffects, which replaces the effect on its first
        /// mesh part.
        /// </summary>
        public Model weaponModel;
        
        /// <summary>
        /// Null until LoadAndInitialiseEffects runs, and Draw uses it without checking.
        /// </summary>
        private Effect weaponEffect;

        public WeaponModel()
        {
            weaponEffect = null;
        }


        public void LoadAndInitialiseEffects()
        {
            // Loaded through the Renderer's shared content manager, which hands back the same
            // cached asset on repeat loads.
            weaponEffect = Renderer.contentManager.Load<Effect>("WeaponShader");

            // stuff the model with the shader:
            weaponModel.Meshes[0].MeshParts[0].Effect = weaponEffect;
        }


        /// <summary>
        /// Only Meshes[0] is drawn, and the lighting always comes from player one, whichever view
        /// is being rendered.
        /// </summary>
        public void Draw(GraphicsDevice device, Matrix world, Matrix viewProjection, Vector3 ambientLight, Vector3 directLight)
        {
            // Set shader parameters:
            weaponEffect.Parameters["AmbientLight"].SetValue(ambientLight);
            weaponEffect.Parameters["DirectLight"].SetValue(directLight);
            weaponEffect.Parameters["World"].SetValue(world);
            weaponEffect.Parameters["ViewProj"].SetValue(viewProjection);

            float fog_start = Renderer.GetGlobalGraphicSettings_FogStart();
            float fog_end = Renderer.GetGlobalGraphicSettings_FogEnd();
            Vector3 fog_colour = Renderer.GetGlobalGraphicSettings_FogColour();

            weaponEffect.Parameters["FogStart"].SetValue(fog_start);
            weaponEffect.Parameters["FogEnd"].SetValue(fog_end);
            weaponEffect.Parameters["FogColor"].SetValue(fog_colour);

            weaponEffect.Parameters["EyePosition"].SetValue(World.EyePosition);

            SetSpotlightSettings();
            SetPointLightSettings();


            // Draw the model
            weaponModel.Meshes[0].Draw();
        }

        /// <summary>
        /// Gives the shader player one's position and facing as the torch origin and direction.
        /// Spotlight_On is 1 only while that torch is on, and the colour is fixed white.
        /// </summary>
        private void SetSpotlightSettings()
        {
            Vector3 spotlight_pos = World.delaPlayer1.GetPosition();
            Vector3 spotlight_dir = World.delaPlayer1.GetDirection();

            Vector3 global_spotlight_cone = Renderer.GetGlobalGraphicsSettings_TorchSpotlightCone();
            float spotlight_range = Renderer.GetGlobalGraphicsSettings_TorchSpotlight_Range();
            float spotlight_linear_falloff = Renderer.GetGlobalGraphicsSettings_TorchSpotlight_LinearFalloff();

            float spotlight_on = 0;
               if (World.delaPlayer1.IsLightOn())
                   spotlight_on = 1;
       
            weaponEffect.Parameters["Spotlight_On"].SetValue(spotlight_on);
            weaponEffect.Parameters["Spotlight_Range"].SetValue(spotlight_range);
            weaponEffect.Parameters["Spotlight_LinearFalloff"].SetValue(spotlight_linear_falloff);
            weaponEffect.Parameters["Spotlight_Pos"].SetValue(spotlight_pos);
            weaponEffect.Parameters["Spotlight_Dir"].SetValue(spotlight_dir);
            weaponEffect.Parameters["Spotlight_Colour"].SetValue(new Vector3(1,1,1));
            weaponEffect.Parameters["Spotlight_Cone"].SetValue(global_spotlight_cone);
        }


        /// <summary>
        /// The flash's on amount is the weapon's on value times its intensity. It goes, with
        /// position and colour, to World.activeAmmo.SetOverridePointLightSettings, which can
        /// replace all three through ref before they reach the shader.
        /// </summary>
        private void SetPointLightSettings()
        {
            float muzzle_flash_amount = 0;
            float global_point_light_linear_falloff = Renderer.GetGlobalGraphicsSettings_PointLight_LinearFalloff();
            float muzzle_flash_range = World.delaPlayer1.GetCurrentWeapon_MuzzleFlashRange(); 

            Vector3 muzzle_flash_position = World.delaPlayer1.GetGunMuzzleFlashPosition();

            muzzle_flash_amount = World.delaPlayer1.GetCurrentWeapon_IsMuzzleFlashOn();
            muzzle_flash_amount *= World.delaPlayer1.GetCurrentWeapon_MuzzleFlashIntensity();

            Vector3 gun_related_muzzle_flash_colour = World.delaPlayer1.GetCurrentWeapon_MuzzleFlashColour();
            World.activeAmmo.SetOverridePointLightSettings(ref muzzle_flash_amount, ref muzzle_flash_position, ref gun_related_muzzle_flash_colour);
            //the only point light object = could imagine this being a list in the future


            weaponEffect.Parameters["PointLight_On"].SetValue(muzzle_flash_amount);
            weaponEffect.Parameters["PointLight_Range"].SetValue(muzzle_flash_range);
            weaponEffect.Parameters["PointLight_LinearFalloff"].SetValue(global_point_light_linear_falloff);
            weaponEffect.Parameters["PointLight_Pos"].SetValue(muzzle_flash_position);
            weaponEffect.Parameters["PointLight_Colour"].SetValue(gun_related_muzzle_flash_colour);                
        }
    }
}

/*
 * Draws other session members' gamertags as text floating over their dummy models, but only for a
 * screen side whose player has X-ray vision active. DrawBillboards first transforms each candidate
 * into view space and fills parallel slot arrays, up to six entries. It then draws each entry
 * through SpriteBatch with a BasicEffect that supplies the projection. LoadAndInitialiseContent
 * must run before DrawBillboards, since the effect and the font start out null.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanmeLin;

namespace ZombieDeathQuota
{
    public class UIOverTheHeadBoard
    {
        private const int MAX_NUM_BILLBOARDS = 6;
        private SpriteFont spriteFont;
        private BasicEffect basicEffect;
        /// <summary>
        /// A Y flip is used both as the effect's World and on each anchor point. The two flips
        /// cancel for the anchor, while the glyph quads, which SpriteBatch builds with Y growing
        /// downward, come out upright in view space.
        /// </summary>
        private Matrix invertY;



        // these is a mini-class in their own right, but since they're only used here i've just hard-coded them.
        private Vector3[] billboardsViewSpaceTextPosition;
        private float[] billboardsScale;
        private string[] billboardsGamertag;



        public UIOverTheHeadBoard()
        {
            spriteFont = null;
            basicEffect = null;
            invertY = Matrix.CreateScale(1, -1, 1);

            billboardsViewSpaceTextPosition = new Vector3[MAX_NUM_BILLBOARDS];
            billboardsGamertag = new string[MAX_NUM_BILLBOARDS];
            billboardsScale = new float[MAX_NUM_BILLBOARDS];

            for (int i = 0; i < MAX_NUM_BILLBOARDS; ++i)
            {
                // free-up the billboards
                billboardsViewSpaceTextPosition[i] = new Vector3();
                billboardsGamertag[i] = " ";
                billboardsScale[i] = 0f;

            }
        }





        public void LoadAndInitialiseContent(
            GraphicsDevice graphicsDev,
            SpriteFont sprite_font)
        {

            basicEffect = new BasicEffect(graphicsDev);
            spriteFont = sprite_font;

            basicEffect.TextureEnabled = true;
            basicEffect.VertexColorEnabled = true;
            basicEffect.World = invertY;
            // The view is identity because anchor points are already in view space before drawing.
            basicEffect.View = Matrix.Identity;
        }

        /// <summary>
        /// Only the two named sides are checked; any other value yields false.
        /// </summary>
        private bool ShouldWeDrawGamertags(SplitscreenPlayer player_side)
        {
            if (player_side == SplitscreenPlayer.One_LHS_Della) {
                if (World.delaPlayer1.onlineExtraInfo.IsXRayVisionActive())
                    return true;

            }
            else if (player_side == SplitscreenPlayer.Two_RHS_Eric) {
                if (World.ericPlayer2.onlineExtraInfo.IsXRayVisionActive())
                    return true;
            }

            return false;
        }




        public void DrawBillboards(SplitscreenPlayer player_side) {
            if (ShouldWeDrawGamertags(player_side) == false)
                return;
            
            Vector3 viewspace_position = new Vector3();
            
            Color textColour = new Color(1.0f, 0.412f, 0.16f);

            int currently_found = 0;

            Matrix world_view_matrix = World.Hack_ViewMatrix;
            Vector3 billboard_pos;
            billboard_pos = new Vector3();

            // insert each viewspace result into the array, so that they can print from the collecetd array quickly at the end.
            OnlineWorldPlayerDummy player_dumm = null;
            
            basicEffect.Projection = World.delaPlayer1.ProjectionMatrix;

            for(int i=0; i < OnlineMultiplayerManager.sessionMembersList.Count; ++i) {
                
                if ( currently_found >= MAX_NUM_BILLBOARDS)
                    break;

                SessionMember session_member = OnlineMultiplayerManager.sessionMembersList[i];
                if (session_member == null)
                    continue;
                // Skips only the local player who owns this side, so a split-screen partner on the
                // other side still gets a tag.
                if (session_member.isLocalPlayer == true && session_member.playerSide == player_side)
                    continue;

                player_dumm = World.onlineWorld.GetWorldPlayerDummyModel(session_member.dummyModelIndex);
                if (player_dumm == null)
                    continue;

                viewspace_position = player_dumm.GetPosition() + new Vector3(0f, 0.4f, 0f);

                // The flip leaves Z unchanged, so the behind-camera test still holds: in this
                // right-handed view space, points in front of the camera have negative Z.
                billboard_pos = Vector3.Transform(viewspace_position, world_view_matrix * invertY);
                if (billboard_pos.Z >= 0)
                    continue;

                float min_bill_size = 0.006f;
                float max_bill_size = 0.6f;
                // The depth goes through Range with the bounds 1 and 300. It is then mapped from
                // 1..300 onto scales from 0.006 to 0.6, so the scale grows with distance.
                float wind_dist_from_player = LanmeLin.GeneralMathsHelpers.Range(-billboard_pos.Z, 1, 300);
                
                float drawn_bill_size = LanmeLin.GeneralMathsHelpers.MapTo(1, 300, min_bill_size, max_bill_size, wind_dist_from_player);

                billboardsViewSpaceTextPosition[currently_found] = billboard_pos;
                billboardsGamertag[currently_found] = session_member.gamertagName;
                billboardsScale[currently_found] = drawn_bill_size;

                currently_found += 1;

            }




            // Nothing was visible, so the method returns before any batch is begun.
            if ( currently_found <= 0 ) {

                // draw nothing
                return;
            }

            for (int i = 0; i < currently_found; ++i) 
            {

                // now dump all the results to the screen:s
                UIRenderer.spriteBatch.Begin(SpriteSortMode.Deferred, null, null, DepthStencilState.None, RasterizerState.CullNone, basicEffect);

                string stri = billboardsGamertag[i];
                // An origin at half the width and 90% of the height puts the anchor near the
                // bottom middle of the text. After the flip, the name is centred over the head
                // point and sits above it.
                Vector2 textOrigin = spriteFont.MeasureString(stri);
                textOrigin.X *= 0.5f;
                textOrigin.Y *= 0.9f;

                UIRenderer.spriteBatch.DrawString(spriteFont, stri,
                        new Vector2(billboardsViewSpaceTextPosition[i].X, billboardsViewSpaceTextPosition[i].Y),
                        textColour, 0, textOrigin,
                        billboardsScale[i], SpriteEffects.None, billboardsViewSpaceTextPosition[i].Z);

                UIRenderer.spriteBatch.End();
            }

        }
    }
}

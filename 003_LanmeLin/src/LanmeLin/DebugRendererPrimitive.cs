/*
 * Holds one debug shape request: a transform, a second point, a colour, a shape type and a frame
 * countdown that decides when the request expires. InitialiseLine turns two points into a
 * transform for a unit line along +Z. UpdateDeletionStatus moves the countdown, and
 * ShouldBeDeleted then reads it.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LanmeLin
{
    public class DebugRendererPrimitive
    {
        /// <summary>
        /// UpdateDeletionStatus leaves this timer value untouched and ShouldBeDeleted never reports
        /// it as expired, so passing -99 to DrawForThisNumberOfFrames also means forever.
        /// </summary>
        public const int PermanentDummyValue = -99;

        public bool permanent;
        public Matrix positionAndRotation;
        public Vector3 scale;
        public Vector3 position2;

        public Vector4 colour;
        public DebugRendererPrimitiveType type;

        int timerToDeletion;

        public DebugRendererPrimitive()
        {
            this.Clear();
        }

        public DebugRendererPrimitive(int numberOfFramesToDrawFor)
        {
            this.Clear();
            this.DrawForThisNumberOfFrames(numberOfFramesToDrawFor);
        }

        private void Clear()
        {
            this.permanent = false;
            this.positionAndRotation = Matrix.Identity;
            this.scale = Vector3.One;
            this.position2 = new Vector3();

            this.colour = new Vector4(1, .2f, .2f,0);
            this.type = DebugRendererPrimitiveType.Line;

            // Default lifetime: the first update leaves 0, so the request is kept, and the next
            // leaves -1, so it is deleted.
            timerToDeletion = 1;
        }

        public void InitialiseLine( Vector3 startPos, Vector3 endPos, Vector4 col )
        {
            this.Clear();

            Vector3 direction = endPos - startPos;
            float length = direction.Length();
            direction.Normalize();

            // CreateWorld maps its forward argument to -Z, so passing -direction makes local +Z
            // point from startPos towards endPos. Scaling Z by length first stretches a 0..1 unit
            // line to reach endPos: start (0,0,0) and end (0,0,3) give length 3.
            Matrix rot = Matrix.CreateWorld( startPos, -direction, new Vector3( 0, 1, 0 ) );
            Matrix scl = Matrix.CreateScale( 1, 1, length );
            this.positionAndRotation = scl * rot;

            this.position2 = endPos;
            this.colour = col;
            this.type = DebugRendererPrimitiveType.Line;    
        }

        public void DrawInfinitely()
        {
            this.timerToDeletion = PermanentDummyValue;
        }

        public void DrawForThisNumberOfFrames( int frames ) 
        {
            this.timerToDeletion = frames;
        }

        internal void UpdateDeletionStatus()
        {
            if (timerToDeletion == PermanentDummyValue)
                return;

            if ( timerToDeletion >= 0 ) 
            {
                timerToDeletion--;
            }
        }

        //is called after update deletion status to see if we have deleted
        internal bool ShouldBeDeleted()
        {
            return timerToDeletion < 0 && timerToDeletion != PermanentDummyValue;
        }

    }

}

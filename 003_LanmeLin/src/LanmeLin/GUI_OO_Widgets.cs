using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LanmeLin
{
    /// <summary>
    /// Container for GUI widget properties (data needed to draw them).
    /// All it does is hold a source (on the whole asset that contains all the widget pictures) and origin, nothing more.
    /// 
    /// > If I was to take this further, I'd write a more complex class that has a rectangle built to fit around the object, having the end result be showing
    ///   all of the bounds where any pixels exist. That way you don't need to to manually select as tight as possible a rectangle, if there is any "wasted space" in the source image.
    ///   However this only allows for one alignment - top-left, and also requires me making a load of extra judgements as to how I treat the origin value (as in, how to
    ///   treat it given the fact that the new source area may be relative to this or not).
    /// </summary>
    public class GUIWidgetProperties
    {
        public Rectangle sourceArea;
        public Vector2 originRelativeToSource;

        public GUIWidgetProperties()
        {
            sourceArea = new Rectangle();
            originRelativeToSource = new Vector2();
        }
        public GUIWidgetProperties(Rectangle rect)
        {
            sourceArea = rect;
            originRelativeToSource = new Vector2();
        }
        public GUIWidgetProperties(Rectangle rect, Vector2 origin)
        {
            sourceArea = rect;
            originRelativeToSource = origin;
        }
    }

    /// <summary>
    /// Container for a list of "GUIWidgetProperties", that specify where to look for different widgets on a given image, and a container for drawing widgets
    /// using said properties.
    /// 
    /// </summary>
    public class GUIWidgets
    {
        private List<GUIWidgetProperties> widgets;    // Contains individual widgets.
        private Texture2D pictureStrip;               // The picture strip. You can provide the source for each widget, relative to this whole picture, in the constructor.

        public GUIWidgets()
        {
            widgets = new List<GUIWidgetProperties>();
            pictureStrip = null;
        }

        public void LoadTexture(ContentManager content, string name)
        {
            pictureStrip = content.Load<Texture2D>(name);
        }

        // Creation overloads.

        private void AddWidgetListItem(GUIWidgetProperties item)
        {
            widgets.Add(item);
        }

        public void AddWidgetProperties(Rectangle sourceRect)
        {
            AddWidgetListItem(new GUIWidgetProperties(sourceRect));
        }
        public void AddWidgetProperties(Rectangle sourceRect, Vector2 origin)
        {
            AddWidgetListItem(new GUIWidgetProperties(sourceRect, origin));
        }

        // Draw overloads.

        public void DrawWidget(SpriteBatch spriteBatch, int i, Vector2 pos, Color colour)
        {
            // Safety check - no pos value, just bounds check on the index itself.
            // Just ignore this call if the index is out of bounds for the number of widgets being held.
            if (i < 0 || i >= widgets.Count) { return; }

            // The parameters of the function call, required to display the correct widget.
            GUIWidgetProperties curWidget = widgets[i];
            spriteBatch.Draw(pictureStrip, 
                pos, 
                curWidget.sourceArea,
                colour,
                0f,
                curWidget.originRelativeToSource,
                1f,
                SpriteEffects.None,
                0f);
        }

        /// <summary>
        /// Draw a widget with a fixed defined dest rectangle, making this more like running a stretch call on it.
        /// </summary>
        public void DrawWidget(SpriteBatch spriteBatch, int i, Rectangle destRect, Color colour)
        {
            // Safety check - no pos value, just bounds check on the index itself.
            // Just ignore this call if the index is out of bounds for the number of widgets being held.
            if (i < 0 || i >= widgets.Count) { return; }

            // The parameters of the function call, required to display the correct widget.
            GUIWidgetProperties curWidget = widgets[i];
            spriteBatch.Draw(pictureStrip,
                destRect,
                curWidget.sourceArea,
                colour,
                0f,
                curWidget.originRelativeToSource,
                SpriteEffects.None,
                0f);
        }

        public void DrawWidget(SpriteBatch spriteBatch, int i, Vector2 pos, float scale, SpriteEffects flip, Color colour)
        {
            // Safety check - no pos value, just bounds check on the index itself.
            // Just ignore this call if the index is out of bounds for the number of widgets being held.
            if (i < 0 || i >= widgets.Count) { return; }

            // The parameters of the function call, required to display the correct widget.
            GUIWidgetProperties curWidget = widgets[i];
            spriteBatch.Draw(pictureStrip,
                pos,
                curWidget.sourceArea,
                colour,
                0f,
                curWidget.originRelativeToSource,
                scale,
                flip,
                0f);
        }
        /// <summary>
        /// Draw a widget with a fixed defined dest rectangle, making this more like running a stretch call on it.
        /// </summary>
        public void DrawWidget(SpriteBatch spriteBatch, int i, Rectangle destRect, SpriteEffects flip, Color colour)
        {
            // Safety check - no pos value, just bounds check on the index itself.
            // Just ignore this call if the index is out of bounds for the number of widgets being held.
            if (i < 0 || i >= widgets.Count) { return; }

            // The parameters of the function call, required to display the correct widget.
            GUIWidgetProperties curWidget = widgets[i];
            spriteBatch.Draw(pictureStrip,
                destRect,
                curWidget.sourceArea,
                colour,
                0f,
                curWidget.originRelativeToSource,
                flip,
                0f);
        }
    }

}

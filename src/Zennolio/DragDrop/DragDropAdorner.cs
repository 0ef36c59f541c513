/*
 * Draws, on each render pass, a copy of the dragged element at 60% opacity, centred on the current
 * screen cursor position converted into the adorner's own coordinates.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DragDrop
{
    /// <summary>
    /// Draws a faded copy of the dragged tile under the cursor while it is dragged.
    /// </summary>
    public class DragDropAdorner : Adorner
    {
        private readonly FrameworkElement mDraggedElement;

        public DragDropAdorner(UIElement parent)
            : base(parent)
        {
            // Left out of hit testing, so drag and drop events reach the elements under the cursor
            // and not this copy.
            IsHitTestVisible = false;
            mDraggedElement = parent as FrameworkElement;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Win32.POINT screenPos = new Win32.POINT();
            // Draws nothing when the adorned element is not a FrameworkElement or when the cursor
            // position cannot be read.
            if (mDraggedElement == null || !Win32.GetCursorPos(ref screenPos))
                return;
            Point pos = PointFromScreen(new Point(screenPos.X, screenPos.Y));
            // Centres the copy on the cursor. For example, a 100 by 40 tile with the cursor at
            // (300, 200) gets a rectangle starting at (250, 180).
            Rect rect = new Rect(pos.X - mDraggedElement.ActualWidth / 2, pos.Y - mDraggedElement.ActualHeight / 2,
                mDraggedElement.ActualWidth, mDraggedElement.ActualHeight);
            // The opacity applies only until Pop, so it fades this rectangle alone.
            drawingContext.PushOpacity(0.6);
            drawingContext.DrawRectangle(new VisualBrush(mDraggedElement), null, rect);
            drawingContext.Pop();
        }
    }
}

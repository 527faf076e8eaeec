/*
 * Carries one pointer input, from touch or mouse, in a shared form. Both Parse overloads copy the
 * raw position into Location and fill NativeLocation through the engine's conversion methods. They
 * also map the input state and pressure. GameTime is left null, and TextCheckbox.Click reads it,
 * so callers must set it before passing the event on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

namespace AbyssMatchFever.Engine
{
    public class TouchEvent
    {
        public Vector2 Location { get; set; }
        public Vector2 NativeLocation { get; set; }
        public GameTime GameTime { get; set; }

        
        public TouchLocationState TouchState { get; set; }
        public float Presure { get; set; }
        public TouchEvent Previous { get; set; }

        
        public static TouchEvent Parse(TouchLocation touch, IMatchFeverEngine engine)
        {
            return new TouchEvent
            {
                Location = touch.Position,
                NativeLocation = new Vector2(
                    engine.ConvertHorizontalNativePixelToScreen((int)touch.Position.X),
                    engine.ConvertVerticalNativePixelToScreen((int)touch.Position.Y)),
                TouchState = touch.State,
                Presure = touch.Pressure,
                Previous = null
            };
        }


        public static TouchEvent Parse(MouseState state, IMatchFeverEngine engine)
        {
            return new TouchEvent
            {
                Location = state.Position.ToVector2(),
                //convert back to View Port Space
                NativeLocation = new Vector2(
                    engine.ConvertHorizontalNativePixelToScreen(state.Position.X),
                    engine.ConvertVerticalNativePixelToScreen(state.Position.Y)),
                TouchState = state.LeftButton == ButtonState.Pressed ? TouchLocationState.Pressed : TouchLocationState.Released,
                Presure = state.LeftButton == ButtonState.Pressed ? 1 : 0,
                Previous = null
            };
        }

    }
}

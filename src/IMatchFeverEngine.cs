/*
 * Engine contract shared by game objects: broadcast events, board and viewport metrics in screen
 * and native pixels, texture lookup, a tile factory, and message dispatch by sender, recipient and
 * title. The four delegates match the Draw, Update, Click and Message overrides of the game
 * objects in this document.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using AbyssMatchFever.Engine.EventArgs;

namespace AbyssMatchFever.Engine
{
    public delegate void DrawEvent(DrawArgs drawArgs);
    public delegate void UpdateEvent(GameTime gameTime);
    public delegate void ClickEvent(TouchEvent eventArgs);
    public delegate void MessageEvent(MessagesArgs msgArgs);

    public interface IMatchFeverEngine
    {
        event DrawEvent OnDraw;
        event UpdateEvent OnUpdate;
        event ClickEvent OnClick;
        event MessageEvent OnMessage;

        int Columns { get; }
        int Rows { get; }
        int TileSize { get; }
        int HorizontalOffset { get; }
        int VerticalOffset { get; }
        int ViewPortWidth { get; }
        int ViewPortHeight { get; }
        int NativeViewPortWidth { get; }
        int NativeViewPortHeight { get; }
        int NativeTileWidth { get; }
        int NativeOffset { get; }

        int ConvertVerticalNativePixelToScreen(int nativePixel);
        int ConvertHorizontalNativePixelToScreen(int nativePixel);

        int ScreenCols { get; }
        int ScreenRows { get; }

        ITileFactory TileFactory { get; }

        Texture2D GetTexture(string name);
        void Update(GameTime gameTime);
        void Draw(GameTime gameTime, SpriteBatch spriteBatch);
        /// <summary>
        /// Callers in this document pass their own name as from, all as to, and either null or an
        /// object array as args.
        /// </summary>
        void DispatchEvent(string from, string to, string title, object[] args);
    }
}

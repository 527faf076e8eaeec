/*
 * Base for every object the engine drives. SystemSetup subscribes the four System handlers to the
 * engine's draw, click, update and message events and turns the object on, and Destroy removes
 * them; the handlers forward to the virtual hooks only when Enabled, and drawing also needs
 * Visible. In the engine, SystemSetup is called before Initialize.
 */
using AbyssMatchFever.Engine.EventArgs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AbyssMatchFever.Engine
{
    /// <summary>
    /// Bundle handed to every OnDraw subscriber for one frame.
    /// </summary>
    public class DrawArgs
    {
        public GameTime GameTime { get; set; }
        public SpriteBatch SpriteBatch { get; set; }
        public GraphicsDevice GraphicsDevice { get; set; }
    }

    public class GameObject
    {
        protected IMatchFeverEngine _engine;
        public bool Running { get; protected set; }
        public virtual bool Enabled { get; set; }
        public virtual bool Visible { get; set; }

        public GameObject(IMatchFeverEngine engine)
        {
            _engine = engine;
        }

        public virtual void Initialize(params object[] args)
        {
        }

        /// <summary>
        /// Call once per object; a second call adds the handlers again, so each would run twice per
        /// event until Destroy is called as many times.
        /// </summary>
        public virtual void SystemSetup()
        {
            _engine.OnDraw += SystemDraw;
            _engine.OnClick += SystemClick;
            _engine.OnUpdate += SystemUpdate;
            _engine.OnMessage += SystemMessage;
            Running = true;
            Enabled = true;
            Visible = true;
        }

        public void SystemDraw(DrawArgs drawArgs)
        {
            if (Enabled && Visible)
                Draw(drawArgs);
        }

        public void SystemUpdate(GameTime gameTime)
        {
            if (Enabled)
                Update(gameTime);
        }

        public void SystemClick(TouchEvent eventArgs)
        {
            if (Enabled)
                Click(eventArgs);
        }

        public void SystemMessage(MessagesArgs msgArgs)
        {
            if (Enabled)
                Message(msgArgs);
        }

        public virtual void Draw(DrawArgs drawArgs)
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Click(TouchEvent eventArgs)
        {
        }

        public virtual void Message(MessagesArgs msgArgs)
        {
        }

        public virtual void Destroy()
        {
            _engine.OnDraw -= SystemDraw;
            _engine.OnClick -= SystemClick;
            _engine.OnUpdate -= SystemUpdate;
            _engine.OnMessage -= SystemMessage;
            Running = false;
        }
    }
}

/*
 * Runs the game: it scales the 800×480 native layout to the real viewport, builds the background,
 * board, status bar, action bar and two hidden score menus, and then acts as the hub every part
 * talks through. Each frame, Update turns mouse and touch input into OnClick events before raising
 * OnUpdate, and Draw raises OnDraw; the subscribers are the GameObjects whose SystemSetup hooked
 * them to this engine. Parts talk by broadcast through DispatchEvent and OnMessage, and the engine
 * listens on the same channel in MessageReceived to play sounds, start games and levels, and react
 * to 'gameover'. _gameStarted, _gameRunning and _game together decide what the play button does
 * next.
 */
using AbyssMatchFever.Engine.ActionBar;
using AbyssMatchFever.Engine.EventArgs;
using AbyssMatchFever.Engine.GameBoard;
using AbyssMatchFever.Engine.Menus;
using AbyssMatchFever.Engine.StatusBar;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AbyssMatchFever.Engine
{
    public class AbyssMatchFeverEngine : IMatchFeverEngine
    {
		/// <summary>
		/// Guarded by the constructor, which refuses to run while this is non-null. Nothing assigns
		/// it, so that guard never trips.
		/// </summary>
		public static AbyssMatchFeverEngine Engine { get; protected set; } = null;

        /// <summary>
        /// Raised once per Draw call; a multicast event invokes handlers in subscription order, so
        /// objects set up earlier in the constructor are drawn first and end up beneath later ones.
        /// </summary>
        public event DrawEvent OnDraw;
        public event UpdateEvent OnUpdate;
        /// <summary>
        /// Raised from Update for each frame the left mouse button is down and for each active
        /// touch location, always before OnUpdate of the same frame.
        /// </summary>
        public event ClickEvent OnClick;
        /// <summary>
        /// Broadcast channel for every message; the engine subscribes itself first, in the
        /// constructor, so MessageReceived handles each message before any GameObject does.
        /// </summary>
        public event MessageEvent OnMessage;
        /// <summary>
        /// Board size in tiles, fixed at 11 by 6 in the constructor; ScreenCols and ScreenRows (12
        /// by 7) are each one larger.
        /// </summary>
        public int Columns { get; protected set; }
        public int Rows { get; protected set; }
        /// <summary>
        /// Set only by CalculateViewPort: the tile edge in screen pixels and the margins, which
        /// include any letterbox bar when the aspect ratio differs from native.
        /// </summary>
        public int TileSize { get; protected set; }
        public int HorizontalOffset { get; protected set; }
        public int VerticalOffset { get; protected set; }
        public int ViewPortWidth { get; protected set; }
        public int ViewPortHeight { get; protected set; }
        /// <summary>
        /// Native design size; every ratio and offset is computed against 800×480 with 64-pixel
        /// tiles and a 16-pixel margin.
        /// </summary>
        public int NativeViewPortWidth { get { return 800; } }
        public int NativeViewPortHeight { get { return 480; } }
        public int NativeTileWidth { get { return 64; } }
        public int NativeOffset { get { return 16; } }
        /// <summary>
        /// Real size divided by native size per axis; the two differ whenever the screen is not
        /// 5:3, and each Convert method uses only its own axis ratio.
        /// </summary>
        public float HeightRatio { get; set; }
        public float WidthRatio { get; set; }
        public int ScreenCols { get { return 12; } }
        public int ScreenRows { get { return 7; } }
        public ITileFactory TileFactory { get; protected set; }
        private IGameBoard _gameBoard;
        private IActionBar _actionBar;
        private IStatusBar _statusBar;
        private GameObject _background;
        private GameObject _endLevelMenu;
        private GameObject _endGameMenu;
        private GameObject _fullscreenToggle;
        private GameObject _timerToggle;
        /// <summary>
        /// The caller's list itself; CreateTextures appends to it, so the list passed in grows by
        /// three entries.
        /// </summary>
        private List<Texture2D> _textures;
        private List<SoundEffect> _sounds;
        private SpriteFont _font;
        private LevelOptions[] _levels;
        /// <summary>
        /// Current level number, 1-based into _levels; set to 0 when a new game starts so the first
        /// StartNextLevel lands on 1.
        /// </summary>
        private int _game = 1;
        /// <summary>
        /// _gameStarted is true from the first play until a LOSE; _gameRunning is false while an
        /// end-level or end-game menu waits for the next play.
        /// </summary>
        private bool _gameRunning = false;
        private bool _gameStarted = false;
        private bool _fullscreen = true;
        private bool _timer = true;
        /// <summary>
        /// Last mouse event raised during the current press; null while the button is up.
        /// </summary>
        private TouchEvent _previousMouse;
        private GraphicsDevice _graphicsDevice;

        public AbyssMatchFeverEngine(List<Texture2D> gameTextures, List<SoundEffect> sounds, GraphicsDevice graphicsDevice, SpriteFont font, LevelOptions[] levels)
        {
            if (Engine != null)
                throw new NotSupportedException("Engine has already been created. Only on csn exist at a time.");

            Columns = 11;
            Rows = 6;
            // Subscribing here, before any GameObject is set up, puts MessageReceived first in the
            // OnMessage invocation list.
            OnMessage += MessageReceived;
            _graphicsDevice = graphicsDevice;
            // Must run before Background is constructed, since its constructor reads ViewPortWidth
            // and ViewPortHeight to size its draw area.
            CalculateViewPort(graphicsDevice.Viewport.Width, graphicsDevice.Viewport.Height);
            _textures = gameTextures;
            // Tile textures are picked by the 'Tiles' name prefix; this runs before CreateTextures
            // adds the generated ones, which do not carry that prefix.
            var columnTextures = gameTextures.Where(x => x.Name.StartsWith("Tiles")).ToList();
            // Must precede CreateEndLevelMenu and CreateEndGameMenu, which look up the generated
            // 'Menu' texture; without it GetTexture would return null there.
            CreateTextures();
            _sounds = sounds;
            _font = font;
            _levels = levels;
            TileFactory = new TileFactory(this);
            // Background is set up before the bars and menus, so its draw handler is subscribed
            // earlier and it paints first, under them.
            _background = new Background(this);
            _background.SystemSetup();
            // Initialize takes the texture name as a string argument and throws if it is missing
            // or unknown.
            _background.Initialize(new object[] { "background" });
            _gameBoard = new GameBoard.GameBoard(this, Columns, Rows, columnTextures);
            _statusBar = new StatusBar.StatusBar(this);
            ((GameObject)_statusBar).SystemSetup();
            ((GameObject)_statusBar).Initialize(new object[] { font });
            _actionBar = new ActionBar.ActionBar(this);
            ((GameObject)_actionBar).SystemSetup();
            ((GameObject)_actionBar).Initialize(null);
            // Both menus are built hidden; GameOverAction shows one, StartNextLevel hides the
            // end-level menu and a new game hides the end-game menu.
            CreateEndLevelMenu();
            CreateEndGameMenu();
            CreatFullscreenToggle();
        }

        /// <summary>
        /// Builds the popup shown after a won level: a centred level line, then tile points, time
        /// bonus, a blank spacer, level total and running total. Each watcher item gets a format
        /// string and the message it follows; the four score lines all follow the scoremanager
        /// 'scoresummary' message and differ only by Ordinal 0 to 3, while the level line follows
        /// the engine's own 'levelchanged'.
        /// </summary>
        protected void CreateEndLevelMenu()
        {
            _endLevelMenu = new VerticalInGameMenu(this);
            var options = new Dictionary<string, object>();
            // These keys are read by the menu's Initialize; the items list is added now and filled
            // below, and the dictionary holds that same list instance.
            options.Add("tileWidth", 4);
            options.Add("backgroundTexture", GetTexture("Menu"));
            // As for every GameObject in this engine, SystemSetup runs before Initialize, and it
            // sets Visible to true.
            _endLevelMenu.SystemSetup();
            var items = new List<IMenuItem>();
            options.Add("items", items);
            // Follows Ordinal 0 of 'levelchanged', whose only argument the engine sends as the
            // level number.
            var levelItem = new TextWatcherMenuItem<int>(this);
            levelItem.SystemSetup();
            levelItem.Initialize(new object[] {
                _font,
                "Level {0}",
                new EventArgs.MessageDescription() { From = "engine", Title = "levelchanged", Ordinal = 0 },
                MenuHorAlignment.Center });
            items.Add(levelItem);
            var tilePointsItem = new TextWatcherMenuItem<int>(this);
            tilePointsItem.SystemSetup();
            tilePointsItem.Initialize(new object[] {
                _font,
                "Tile Points: {0}",
                new EventArgs.MessageDescription() { From = "scoremanager", Title = "scoresummary", Ordinal = 0 },
                MenuHorAlignment.Left });
            items.Add(tilePointsItem);
            var timeBonusItem = new TextWatcherMenuItem<int>(this);
            timeBonusItem.SystemSetup();
            timeBonusItem.Initialize(new object[] {
                _font,
                "Time Bonus: {0}",
                new EventArgs.MessageDescription() { From = "scoremanager", Title = "scoresummary", Ordinal = 1 },
                MenuHorAlignment.Left });
            items.Add(timeBonusItem);
            // An empty text line that spaces the per-level lines from the totals.
            var blankLine = new TextMenuItem(this);
            blankLine.SystemSetup();
            blankLine.Initialize(new object[] { _font, "" });
            items.Add(blankLine);
            var levelTotalItem = new TextWatcherMenuItem<int>(this);
            levelTotalItem.SystemSetup();
            levelTotalItem.Initialize(new object[] {
                _font,
                "Level Total: {0}",
                new EventArgs.MessageDescription() { From = "scoremanager", Title = "scoresummary", Ordinal = 2 },
                MenuHorAlignment.Left });
            items.Add(levelTotalItem);
            var totalItem = new TextWatcherMenuItem<int>(this);
            totalItem.SystemSetup();
            totalItem.Initialize(new object[] {
                _font,
                "Total: {0}",
                new EventArgs.MessageDescription() { From = "scoremanager", Title = "scoresummary", Ordinal = 3 },
                MenuHorAlignment.Left });
            items.Add(totalItem);
            _endLevelMenu.Initialize(new object[] { options });
            // Hiding must come after SystemSetup, which sets Visible to true; otherwise the menu
            // would show from the first frame.
            _endLevelMenu.Visible = false;

        }

        /// <summary>
        /// Builds the popup shown after a LOSE: the same score lines as the end-level menu, with a
        /// fixed 'Game Over' title in place of the level line.
        /// </summary>
        protected void CreateEndGameMenu()
        {
            _endGameMenu = new VerticalInGameMenu(this);
            var options = new Dictionary<string, object>();
            options.Add("tileWidth", 4);
            options.Add("backgroundTexture", GetTexture("Menu"));
            _endGameMenu.SystemSetup();
            var items = new List<IMenuItem>();
            options.Add("items", items);
            var gameOver = new TextMenuItem(this);
            gameOver.SystemSetup();
            gameOver.Initialize(new object[] { _font, "Game Over", MenuHorAlignment.Center });
            items.Add(gameOver);
            var tilePointsItem = new TextWatcherMenuItem<int>(this);
            tilePointsItem.SystemSetup();
            tilePointsItem.Initialize(new object[] {
                _font,
                "Tile Points: {0}",
                new EventArgs.MessageDescription() { From = "scoremanager", Title = "scoresummary", Ordinal = 0 },
                MenuHorAlignment.Left });
            items.Add(tilePointsItem);
            var timeBonusItem = new TextWatcherMenuItem<int>(this);
            timeBonusItem.SystemSetup();
            timeBonusItem.Initialize(new object[] {
                _font,
                "Time Bonus: {0}",
                new EventArgs.MessageDescription() { From = "scoremanager", Title = "scoresummary", Ordinal = 1 },
                MenuHorAlignment.Left });
            items.Add(timeBonusItem);
            var blankLine = new TextMenuItem(this);
            blankLine.SystemSetup();
            blankLine.Initialize(new object[] { _font, "" });
            items.Add(blankLine);
            var levelTotalItem = new TextWatcherMenuItem<int>(this);
            levelTotalItem.SystemSetup();
            levelTotalItem.Initialize(new object[] {
                _font,
                "Level Total: {0}",
                new EventArgs.MessageDescription() { From = "scoremanager", Title = "scoresummary", Ordinal = 2 },
                MenuHorAlignment.Left });
            items.Add(levelTotalItem);
            var totalItem = new TextWatcherMenuItem<int>(this);
            totalItem.SystemSetup();
            totalItem.Initialize(new object[] {
                _font,
                "Total: {0}",
                new EventArgs.MessageDescription() { From = "scoremanager", Title = "scoresummary", Ordinal = 3 },
                MenuHorAlignment.Left });
            items.Add(totalItem);
            _endGameMenu.Initialize(new object[] { options });
            // Stays hidden until GameOverAction receives a LOSE.
            _endGameMenu.Visible = false;
        }

        /// <summary>
        /// Creates a checkbox labelled 'Full Screen' that starts in the _fullscreen state and is
        /// given one message description for turning on and one for turning off, both addressed to
        /// 'all'.
        /// </summary>
        protected void CreatFullscreenToggle()
        {
            _fullscreenToggle = new TextCheckbox(this);
            _fullscreenToggle.SystemSetup();
            _fullscreenToggle.Initialize(new object[] {
                "Full Screen",
                _font,
                _fullscreen,
                new EventArgs.MessageDescription() { From = "fullscreenToggle", To = "all", Title = "fullscreenon" },
                new EventArgs.MessageDescription() { From = "fullscreenToggle", To = "all", Title = "fullscreenoff" } });
            ((IMenuItem)_fullscreenToggle).SetPosition(15,128, 128);
        }

        /// <summary>
        /// Derives tile size and margins from the real viewport. The smaller ratio sets the tile
        /// size so the native layout fits, and spare space on the longer axis is split evenly as a
        /// letterbox. At 1920×1080 the ratios are 2.4 and 2.25, so TileSize = (int)(2.25 × 64) =
        /// 144, VerticalOffset = 36, the scaled board is 1800 wide, the 120 spare pixels give 60
        /// per side and HorizontalOffset = 36 + 60 = 96.
        /// </summary>
        protected void CalculateViewPort(int actualWidth, int actualHeight) 
        {
            var widthRatio = (float)actualWidth / NativeViewPortWidth;
            var heightRatio = (float)actualHeight / NativeViewPortHeight;
            ViewPortWidth = actualWidth;
            ViewPortHeight = actualHeight;
            HeightRatio = heightRatio;
            WidthRatio = widthRatio;
            // At exactly native size this gives 64 and 16, the same values the equal-ratio branch
            // would compute.
            if (widthRatio == 1.0f && heightRatio == 1.0f)
            {
                TileSize = NativeTileWidth;
                VerticalOffset = NativeOffset;
                HorizontalOffset = NativeOffset;
            }
            else if (widthRatio == heightRatio)
            {
                TileSize = (int)(heightRatio * NativeTileWidth);
                VerticalOffset = HorizontalOffset = (int)(0.25 * TileSize);
            }
            else if (widthRatio > heightRatio)
            {
                TileSize = (int)(heightRatio * NativeTileWidth);
                VerticalOffset = (int)(0.25 * TileSize);
                var gameBoardWidth = NativeViewPortWidth * heightRatio;
                var blankWidth = (int)(actualWidth - gameBoardWidth);
                var sideOffset = (int)(blankWidth / 2.0);
                HorizontalOffset = VerticalOffset + sideOffset;
            }
            else
            {
                TileSize = (int)(widthRatio * NativeTileWidth);
                HorizontalOffset = (int)(0.25 * TileSize);
                var gameBoardHeight = NativeViewPortHeight * widthRatio;
                var blankHeight = (int)(actualHeight - gameBoardHeight);
                var topOffset = (int)(blankHeight / 2.0);
                VerticalOffset = HorizontalOffset + topOffset;
            }
        }

        /// <summary>
        /// Scales by HeightRatio alone and truncates, unlike TileSize, which uses the smaller
        /// ratio; at 1920×1080 a native 100 becomes 225 vertically but 240 horizontally.
        /// </summary>
        public int ConvertVerticalNativePixelToScreen(int nativePixel)
        {
            return (int)(HeightRatio * nativePixel);
        }

        public int ConvertHorizontalNativePixelToScreen(int nativePixel)
        {
            return (int)(WidthRatio * nativePixel);
        }

        /// <summary>
        /// Adds three 1×1 solid-colour textures under names GetTexture can find; drawing one into a
        /// larger rectangle stretches it into a flat bar, connector or panel.
        /// </summary>
        protected void CreateTextures()
        {
            var connectorTexture = new Texture2D(_graphicsDevice, 1, 1);
            connectorTexture.SetData(new[] { Color.White });
            connectorTexture.Name = "Connector";
            _textures.Add(connectorTexture);
            var menuBarTexture = new Texture2D(_graphicsDevice, 1, 1);
            menuBarTexture.SetData(new[] { Color.DarkGray });
            menuBarTexture.Name = "MenuBar";
            _textures.Add(menuBarTexture);
            var menuTexture = new Texture2D(_graphicsDevice, 1, 1);
            menuTexture.SetData(new[] { Color.BlanchedAlmond });
            menuTexture.Name = "Menu";
            _textures.Add(menuTexture);
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; returns the first match, or null when no
        /// texture has that name.
        /// </summary>
        public Texture2D GetTexture(string name)
        {
            return _textures
                .Where(x => x.Name == name)
                .FirstOrDefault();
        }

        public void Update(GameTime gameTime)
        {
            // Mouse input only raises an event while the left button is held, so _previousMouse
            // holds the earlier frame of the same press, and a release clears it.
            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
            {
                var mousePress = TouchEvent.Parse(Mouse.GetState(), this);
                mousePress.GameTime = gameTime;
                mousePress.Previous = _previousMouse;
                OnClick?.Invoke(mousePress);
                _previousMouse = mousePress;
            }
            else
                _previousMouse = null;
            // Every active touch location is raised as its own click each frame, so multi-touch
            // gives several OnClick calls per Update.
            var touchState = TouchPanel.GetState();
            foreach (var touch in touchState)
            {
                var ev = TouchEvent.Parse(touch, this);
                ev.GameTime = gameTime;
                TouchLocation prevLoc;
                // The return value is ignored, so Previous is parsed from whatever location this
                // call leaves in prevLoc, even when there was no earlier position.
                touch.TryGetPreviousLocation(out prevLoc);
                ev.Previous = TouchEvent.Parse(prevLoc, this);
                OnClick?.Invoke(ev);
            }
            // Raised after all of the frame's input, so objects update with that frame's clicks
            // already handled.
            OnUpdate?.Invoke(gameTime);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            OnDraw?.Invoke(new DrawArgs() { GameTime = gameTime, SpriteBatch = spriteBatch, GraphicsDevice = _graphicsDevice });
        }

        /// <summary>
        /// Handles the messages the engine cares about from the shared OnMessage broadcast,
        /// including ones it dispatches itself. Sound cues are checked before the argument test, so
        /// they fire for messages without arguments; only 'gameover' needs an argument, a
        /// GameOverArgs at index 0.
        /// </summary>
        public void MessageReceived(MessagesArgs msgArgs)
        {
			if (msgArgs == null)
				return;

            if (msgArgs.From == "playpause" && msgArgs.Title == "playclicked")
            {
                _sounds.Where(x => x.Name == @"Sounds\Btn01").FirstOrDefault().Play();
                // Play starts a new game when nothing is started or after a LOSE, goes on to the
                // next level when started but stopped at the end-level menu, and while a level
                // runs only plays the click sound.
                if (!_gameStarted)
                {
                    _gameStarted = true;
                    _gameRunning = true;
                    _endGameMenu.Visible = false;
                    // Reset to 0 so subscribers first see level 0 with 'startnewgame';
                    // StartNextLevel then raises it to 1 and sends 'levelchanged' again.
                    // DispatchEvent runs subscribers synchronously, so this order is the order
                    // they observe.
                    _game = 0;
                    DispatchEvent("engine", "all", "startnewgame",null);
                    DispatchEvent("engine", "all", "levelchanged", new object[] { _game });

                    StartNextLevel();
                }
                else if (!_gameRunning)
                {
                    _gameRunning = true;
                    StartNextLevel();
                }
            }

            if (msgArgs.From == "playpause" && msgArgs.Title == "pauseclicked")
            {
                _sounds.Where(x => x.Name == @"Sounds\Btn01").FirstOrDefault().Play();
            }

            if (msgArgs.From == "gameboard" && msgArgs.Title == "tilesmatched")
            {
                _sounds.Where(x => x.Name == @"Sounds\Match01").FirstOrDefault().Play();
            }

            // Matched on title only, whatever the sender.
            if (msgArgs.Title == "reshuffleclicked")
            {
                _sounds.Where(x => x.Name == @"Sounds\Btn01").FirstOrDefault().Play();
            }

            if (msgArgs.Args == null || msgArgs.Args.Length < 1)
                return;

            if (msgArgs.Title == "gameover" && msgArgs.Args[0] is GameOverArgs)
            {
                GameOverAction(msgArgs.Args[0] as GameOverArgs);
            }
        }

        public void DispatchEvent(string from, string to, string title, object[] args)
        {
            OnMessage?.Invoke(new MessagesArgs(){ From = from, To = to, Title = title, Args = args });
        }

        /// <summary>
        /// A LOSE clears both flags, so the next play starts a fresh game, and shows the end-game
        /// menu. Any other state keeps _gameStarted true and only stops the level, so the next play
        /// calls StartNextLevel.
        /// </summary>
        protected void GameOverAction(GameOverArgs gameOverArgs)
        {
            if (gameOverArgs.GameOverState == GameOverState.LOSE)
            {
                _gameStarted = false;
                _gameRunning = false;
                _endGameMenu.Visible = true;
                _sounds.Where(x => x.Name == @"Sounds\Lose01").FirstOrDefault().Play();
            }
            else
            {
                _endLevelMenu.Visible = true;
                _gameRunning = false;
                _sounds.Where(x => x.Name == @"Sounds\Win01").FirstOrDefault().Play();
            }
        }

        /// <summary>
        /// Advances to the next level, wrapping past the last one to level 1, broadcasts its
        /// number, tile points and time bonus, then resets the board with its gravity map, face
        /// tiles and time limit. With three levels, _game goes 1, 2, 3, 1. _levels needs at least
        /// one entry, as _levels[_game - 1] is read after the wrap.
        /// </summary>
        public void StartNextLevel()
        {
            _game++;
            _endLevelMenu.Visible = false;
            if (_game > _levels.Length)
                _game = 1;

            DispatchEvent("engine", "all", "levelchanged", new object[] { _game });
            var level = _levels[_game - 1];
            // The scoring messages go out before the board reset, so listeners already hold this
            // level's values when the board restarts.
            DispatchEvent("engine", "all", "tilepointschanged", new object[] { level.TilePoints });
            DispatchEvent("engine", "all", "timebonuschanged", new object[] { level.TimeBonus });
            // GetGravityMap builds a new map from the stored description on each call and throws
            // for an unknown map type.
            _gameBoard.ResetGameBoard(level.GetGravityMap(), level.FaceTiles, level.TimeLimit);
        }
    }
}

/*
 * Runs one board of a pair-matching tile game on top of an engine that calls Update each frame and
 * Message for UI requests. ResetGameBoard deals tiles in same-type pairs into a grid of slots
 * keyed by (column, row), gives each slot a gravity direction, and reshuffles until at least one
 * pair is connectable. Each active frame, Update matches the two selected tiles if FindPath links
 * them with at most two turns and turns them into poofs. It then removes finished poofs, lets
 * tiles fall, reshuffles when stuck, advances the clock and checks for a win or a timeout. State
 * changes and results leave the board only as engine events sent as "gameboard".
 */
using AbyssMatchFever.Engine.EventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AbyssMatchFever.Engine.GameBoard
{
    public class GameBoard : IGameBoard
    {
        /// <summary>
        /// Supplies the tile factory and event dispatch; the constructor subscribes Update and
        /// Message to it.
        /// </summary>
        protected IMatchFeverEngine _engine;
        /// <summary>
        /// Every assignment, even one to the same value, saves the old state and dispatches
        /// gamestatechanged, so listeners see one event per assignment, repeats included.
        /// </summary>
        protected GameState GameState
        {
            get { return _curGameState; }
            set
            {
                _prevGameState = _curGameState;
                _curGameState = value;

                _engine.DispatchEvent("gameboard", "all", "gamestatechanged", new object[] { _curGameState });
            }
        }
        protected GameState _curGameState = GameState.OVER;
        protected GameState _prevGameState = GameState.OVER;

        /// <summary>
        /// Keyed by Vector2(col, row) and filled once in the constructor, so every position from
        /// (0,0) to (cols-1, rows-1) has a slot, empty or not.
        /// </summary>
        protected Dictionary<Vector2, ITileSlot> _tileSlots;
        protected List<Texture2D> _tileTextures;
        protected int _cols;
        protected int _rows;

        /// <summary>
        /// Seconds allowed for the level; 0 turns off the clock, the timechanged broadcasts and the
        /// timeout loss.
        /// </summary>
        protected int _timeLimit = 0;
        /// <summary>
        /// Whole seconds elapsed at the last timechanged broadcast, so that event fires at most
        /// once per second.
        /// </summary>
        protected int _lastBroadcastTime = 0;

        /// <summary>
        /// Null until the first active Update after a reset starts the clock at zero.
        /// </summary>
        protected TimeSpan? _timeElapsed = null;

        protected GameObject _scoreManager;

        /// <summary>
        /// Rejects a grid where both sides are odd, because cols*rows would then be odd and
        /// ResetGameBoard deals tiles in pairs; e.g. 3x5 throws while 3x4 is allowed. A null or
        /// empty texture list also throws. The board starts in OVER with every slot empty, so
        /// ResetGameBoard must run before play.
        /// </summary>
        public GameBoard(IMatchFeverEngine engine, int cols, int rows, List<Texture2D> tileTextures)
        {
            if (cols % 2 != 0 && rows % 2 != 0)
                throw new ArgumentException("Rows or Columns must be even so there are an even number of tile");

            if ((tileTextures?.Count ?? 0) < 1)
                throw new ArgumentException("At least on tile texture must be provided to create a game board.");

            _engine = engine;
            _tileTextures = tileTextures;
            _rows = rows;
            _cols = cols;

            // Dispatches gamestatechanged before Update and Message are subscribed.
            GameState = GameState.OVER;

            _scoreManager = new ScoreManager(_engine);
            _scoreManager.SystemSetup();
            _scoreManager.Initialize(null);

            _tileSlots = new Dictionary<Vector2, ITileSlot>();

            // From here the engine drives the board, but Update does nothing until a reset makes
            // the state ACTIVE.
            _engine.OnUpdate += Update;
            _engine.OnMessage += Message;

            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < cols; col++)
                {
                    // X is the column and Y the row, matching FindPath and GetFallPosition, where
                    // Y-1 is up.
                    Vector2 position = new Vector2(col, row);

                    _tileSlots.Add(position, new TileSlot(_engine, position));
                }
            }
        }

        /// <summary>
        /// Rebuilds the level in a fixed order: clear, reset the clock, deal pairs, set gravity,
        /// reshuffle until a move exists, then go ACTIVE and announce levelstarted. A timeLimit of
        /// 0 gives an untimed level; tileNames, when given, limits which textures are dealt.
        /// </summary>
        public void ResetGameBoard(IGravityMap gravityMap, string[] tileNames, int timeLimit = 0)
        {
            ClearBoard();

            _timeLimit = timeLimit;
            _timeElapsed = null;
            _lastBroadcastTime = 0;

            // Announces the full limit, e.g. 60, before any time passes.
            _engine.DispatchEvent("gameboard", "all", "timechanged", new object[] { _timeLimit });

            Random r = new Random();

            int firstIndex;
            int secondIndex;

            // Slots leave this working list as they are filled, so its count drops by two per
            // pass.
            var emptyTileSlots = _tileSlots.Select(kp => kp.Value).ToList();

            string[] tileTexts = null;
            // An entry matches when it appears inside the lowercased texture name, so an entry
            // with uppercase letters never matches.
            if (tileNames != null)
                tileTexts = _tileTextures.Where(x => TextureIsInGroup(x, tileNames)).Select(t => t.Name).ToArray();
            else
                tileTexts = _tileTextures.Select(t => t.Name).ToArray();

            // Each pass fills two different slots with the same texture, so every tile type on the
            // board comes in pairs. The loop relies on an even slot count. With one slot left,
            // firstIndex and secondIndex would both be 0, and the second RemoveAt would fail.
            while (emptyTileSlots.Count > 0)
            {
                firstIndex = r.Next(0, emptyTileSlots.Count);
                secondIndex = r.Next(0, emptyTileSlots.Count);

                // Keeps the two picks apart. If both hit the last index, secondIndex wraps to 0.
                if (firstIndex == secondIndex)
                {
                    secondIndex++;
                    if (secondIndex >= emptyTileSlots.Count) secondIndex = 0;
                }

                // A texture is drawn per pair, so one type can fill several pairs and another may
                // not appear at all.
                int tileTexNum = r.Next(0, tileTexts.Length);
                string tileText = tileTexts[tileTexNum];

                emptyTileSlots[firstIndex].SetTile((ITile)_engine.TileFactory.CreateTile(tileText));
                emptyTileSlots[secondIndex].SetTile((ITile)_engine.TileFactory.CreateTile(tileText));

                // The higher index is removed first so the lower one still points at the same
                // slot; e.g. picks 2 and 4 remove 4, then 2.
                if (secondIndex > firstIndex)
                {
                    emptyTileSlots.RemoveAt(secondIndex);
                    emptyTileSlots.RemoveAt(firstIndex);
                }
                else
                {
                    emptyTileSlots.RemoveAt(firstIndex);
                    emptyTileSlots.RemoveAt(secondIndex);
                }
            }

            foreach (ITileSlot tileSlot in _tileSlots.Values)
            {
                // Gravity is only assigned here; tiles fall later, after poofs are destroyed in
                // Update.
                tileSlot.Gravity = gravityMap.GetDirection(tileSlot.Position);
            }

            // Shuffling moves tiles only among filled slots, repeating until CheckForValidMoves
            // finds a connectable pair.
            while (!CheckForValidMoves())
            {
                ReShuffle();
            }

            GameState = GameState.ACTIVE;

            _engine.DispatchEvent("gameboard", "all", "levelstarted", null);
        }

        /// <summary>
        /// Case-insensitive only on the texture side: the name is lowercased, group entries are
        /// used as given, and any substring hit counts.
        /// </summary>
        protected bool TextureIsInGroup(Texture2D texture, string[] group)
        {
            string textureName = texture.Name.ToLower();

            foreach (var item in group)
            {
                if (textureName.Contains(item))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Destroys each placed tile and empties its slot; the filled slots are taken as a list
        /// before any slot is cleared.
        /// </summary>
        public void ClearBoard()
        {
            var nonEmptyTileSlots = _tileSlots.Where(p => p.Value.HasTile).Select(x => x.Value).ToList();

            foreach (ITileSlot tileSlot in nonEmptyTileSlots)
            {
                tileSlot.Tile.Destroy();
                tileSlot.Clear();
            }
        }

        /// <summary>
        /// Moves tiles without checking for a valid move, so callers repeat it until
        /// CheckForValidMoves is true.
        /// </summary>
        public void ReShuffle()
        {
            // The same tiles are dealt back into the slots that hold them, so empty slots and the
            // tile count do not change.
            List<ITileSlot> filledTileSlots = _tileSlots.Select(x => x.Value).Where(x => x.HasTile).ToList();
            List<ITile> tilesToReplace = filledTileSlots.Select(t => t.Tile).ToList();

            var r = new Random();

            foreach (ITileSlot t in filledTileSlots) t.Clear();

            foreach (ITile tile in tilesToReplace)
            {
                // Each slot receives exactly one tile, because a filled slot leaves the list and
                // both lists start with the same count.
                int rnd = r.Next(0, filledTileSlots.Count);
                filledTileSlots[rnd].SetTile(tile);
                filledTileSlots.RemoveAt(rnd);
            }

            _engine.DispatchEvent("gameboard", "all", "reshuffle", null);
        }

        /// <summary>
        /// Does nothing unless ACTIVE, so a paused or finished board freezes its clock, matches and
        /// poofs. Steps run in order: match, deselect, clear finished poofs, drop tiles, reshuffle
        /// if stuck, then count time and check for the end.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (GameState == GameState.ACTIVE)
            {
                bool tilesMatched = false;
                bool poofsDestroyed = false;

                // Newest selection first, so index 0 is the tile clicked last.
                var orderedTiles = _tileSlots.Select(p => p.Value.Tile).Where(x => x?.Selected == true).OrderByDescending(t => t.WhenSelected).ToList();

                tilesMatched = MatchTiles(orderedTiles, gameTime);
                // When two selected tiles do not match, the one clicked last stays selected and
                // starts the next pair.
                DeSelectOldTiles(orderedTiles);

                // After a match, every tile on the board, new poofs included, is deselected.
                if (tilesMatched)
                    DeSelectAllTiles(_tileSlots.Where(x => x.Value.HasTile).Select(p => p.Value.Tile));

                var allPoofTiles = _tileSlots.Where(x => x.Value.HasTile && x.Value.Tile is IPoof).Select(p => p.Value).ToList();

                var poofTilesComplete = allPoofTiles.Where(x => (x.Tile as IPoof).IsPoofComplete).ToList();

                // Only poofs whose IsPoofComplete is true are removed, and only their emptied
                // slots let gravity move tiles.
                poofsDestroyed = DestroyPoofs(poofTilesComplete);

                if (poofsDestroyed)
                {
                    PreformGravity();
                    // The loop ends on an empty board, because CheckForValidMoves returns true
                    // when no tile is left.
                    while (!CheckForValidMoves())
                    {
                        ReShuffle();
                    }
                }
                UpdateTime(gameTime);
                CheckForGameOver();
            }
        }

        /// <summary>
        /// Acts only when exactly two tiles are selected. On a valid match both tiles are destroyed
        /// and replaced in place by poofs stamped with the current game time, and a connector is
        /// built along a path FindPath computes again; returning true lets Update deselect the
        /// rest.
        /// </summary>
        protected bool MatchTiles(List<ITile> selectedTiles, GameTime gameTime)
        {
            bool tilesMatched = false;

            // check for 2 tiles

            if (selectedTiles.Count == 2)
            {
                // These slots come in dictionary order, not selection order, so slot 0 is not
                // necessarily the tile clicked first.
                var selectedTileSlots = _tileSlots.Select(p => p.Value).Where(x => x?.Tile?.Selected == true).ToList();

                if (IsValidMatch(selectedTileSlots[0], selectedTileSlots[0].Tile, selectedTileSlots[1], selectedTileSlots[1].Tile))
                {
                    selectedTileSlots[0].Tile.Destroy();
                    selectedTileSlots[1].Tile.Destroy();
                    selectedTileSlots[0].Clear();
                    selectedTileSlots[1].Clear();

                    selectedTileSlots[0].SetTile((ITile)_engine.TileFactory.CreatePoof(gameTime.TotalGameTime));
                    selectedTileSlots[1].SetTile((ITile)_engine.TileFactory.CreatePoof(gameTime.TotalGameTime));

                    // The path runs from the second slot back to the first, because FindPath
                    // appends each cell after its recursive call returns.
                    _engine.TileFactory.CreateConnector(FindPath(selectedTileSlots[0].Position, selectedTileSlots[1].Position, new Stack<Vector2>(), 2));

                    tilesMatched = true;

                    _engine.DispatchEvent("gameboard", "all", "tilesmatched", null);
                }
            }

            return tilesMatched;
        }

        /// <summary>
        /// Deselects every selected tile except index 0, the newest.
        /// </summary>
        protected void DeSelectOldTiles(List<ITile> selectedTiles)
        {
            if (selectedTiles.Count > 1)
            {
                for (int i = 1; i < selectedTiles.Count; i++)
                    selectedTiles[i].DeSelect();
            }
        }

        /// <summary>
        /// Returns true if at least one poof was removed, which is Update's cue to apply gravity
        /// and recheck moves.
        /// </summary>
        protected bool DestroyPoofs(List<ITileSlot> poofSlots)
        {
            bool poofsDestroyed = false;

            if (poofSlots.Count > 0)
            {
                poofsDestroyed = true;

                foreach (ITileSlot ts in poofSlots)
                {
                    ts.Tile.Destroy();
                    ts.Clear();
                }
            }

            return poofsDestroyed;
        }

        /// <summary>
        /// Repeats whole passes until one moves nothing. In a pass each filled slot with a
        /// direction moves its tile one cell into an existing empty neighbour, so tiles on an edge
        /// facing off the grid stay put. A tile may move again in the same pass if it lands in a
        /// slot visited later.
        /// </summary>
        protected void PreformGravity()
        {
            bool executeGravity = true;

            while (executeGravity)
            {
                executeGravity = false;

                foreach (ITileSlot ts in _tileSlots.Values)
                {
                    if (ts.Gravity != GravityDirection.NONE && ts.HasTile)
                    {
                        Vector2 position = GetFallPosition(ts);

                        if (_tileSlots.ContainsKey(position) && !_tileSlots[position].HasTile)
                        {
                            _tileSlots[position].SetTile(ts.Tile);
                            ts.Clear();

                            executeGravity = true;
                        }
                    }
                }
            }
        }

        protected void DeSelectAllTiles(IEnumerable<ITile> tiles)
        {
            foreach (ITile tile in tiles)
            {
                tile.DeSelect();
            }
        }

        /// <summary>
        /// Runs only for timed levels. The first call just starts the clock at zero, so that frame
        /// is not counted. Later calls add ElapsedGameTime and broadcast the time left when the
        /// whole-second count changes; e.g. limit 60 and 12.4 s elapsed gives 12, announcing 48.
        /// </summary>
        protected void UpdateTime(GameTime gameTime)
        {
            if (_timeLimit != 0)
            {
                if (_timeElapsed == null)
                {
                    _timeElapsed = new TimeSpan();
                }
                else
                {
                    _timeElapsed = _timeElapsed + gameTime.ElapsedGameTime;

                    int newTime = (int)_timeElapsed.Value.TotalSeconds;

                    if (newTime != _lastBroadcastTime)
                    {
                        _lastBroadcastTime = newTime;

                        _engine.DispatchEvent("gameboard", "all", "timechanged", new object[] { _timeLimit - newTime });
                    }
                }
            }
        }

        /// <summary>
        /// Wins when no slot holds a tile, poofs included, so the win comes once the last poofs are
        /// destroyed. Loses when a timed level's elapsed seconds exceed the limit, e.g. 60.01
        /// against 60. The two checks are independent, so one call can dispatch both.
        /// </summary>
        protected void CheckForGameOver()
        {
            var hasTileSlotCount = _tileSlots.Where(p => p.Value.HasTile).Select(x => x.Value.Tile).Count();

            if (hasTileSlotCount <= 0)
            {
                GameState = GameState.OVER;

                int tr = 0;

                if (_timeLimit != 0 && _timeElapsed != null)
                    tr = (int)(_timeLimit - _timeElapsed.Value.TotalSeconds);

                GameOverArgs gameOverArgs = new GameOverArgs {  GameOverState = GameOverState.WIN, TimeRemaining = tr };

                _engine.DispatchEvent("gameboard", "all", "gameover", new object[] { gameOverArgs });
            }

            if (_timeLimit != 0 && _timeElapsed != null && _timeElapsed.Value.TotalSeconds > _timeLimit)
            {
                GameState = GameState.OVER;

                GameOverArgs gameOverArgs = new GameOverArgs { GameOverState = GameOverState.LOSE, TimeRemaining = 0 };

                _engine.DispatchEvent("gameboard", "all", "gameover", new object[] { gameOverArgs });
            }
        }

        /// <summary>
        /// True when some two tiles of one type are linked by FindPath, or when the board is empty.
        /// Tests every ordered pair of positions per type, so each pair is tried in both directions
        /// before giving up.
        /// </summary>
        protected bool CheckForValidMoves()
        {
            if (_tileSlots.Where(p => p.Value.HasTile).Count() <= 0)
                return true;

            string[] tileTypes = _tileSlots.Where(p => p.Value.HasTile).Select(x => x.Value.Tile.TileType).Distinct().ToArray();

            foreach (string type in tileTypes)
            {
                var tilePositions = _tileSlots.Where(p => p.Value.Tile?.TileType == type).Select(x => x.Key).ToList();

                foreach (Vector2 t1 in tilePositions)
                    foreach (Vector2 t2 in tilePositions)
                    {
                        if (t1 != t2)
                        {
                            if (IsValidMatch(_tileSlots[t1], _tileSlots[t1].Tile, _tileSlots[t2], _tileSlots[t2].Tile))
                            {
                                return true;
                            }
                        }
                    }
            }

            return false;
        }

        /// <summary>
        /// Tile types must be equal and FindPath must link the two slots with at most two turns.
        /// </summary>
        protected bool IsValidMatch(ITileSlot s1, ITile t1, ITileSlot s2, ITile t2)
        {
            if (t1.TileType == t2.TileType)
            {
                var path = FindPath(s1.Position, s2.Position, new Stack<Vector2>(), 2);

                if (path != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Depth-first search returning the shortest route from start to end, listed from end back
        /// to start, or null. The route may leave the grid by one cell on any side, passes only
        /// through empty or off-grid cells, never reverses, and spends turnsLeft on each change of
        /// direction. The first step is free, so 2 allows three straight segments. visited holds
        /// the current route for direction checks and is restored before returning.
        /// </summary>
        protected List<Vector2> FindPath(Vector2 start, Vector2 end, Stack<Vector2> visited, int turnsLeft)
        {
            // Check for border crossing
            if (start.X < -1 || start.Y < -1 || start.X > _cols || start.Y > _rows)
                return null;

            // Reaching end stops the search even though end holds a tile.
            if (start == end)
                return new List<Vector2> { start };

            // If the column / row exists and is not empty, and the start position was not selected
            if (_tileSlots.ContainsKey(start) && _tileSlots[start]?.HasTile == true && visited.Count != 0)
                return null;

            Vector2 up = new Vector2(start.X, start.Y - 1);
            Vector2 left = new Vector2(start.X - 1, start.Y);
            Vector2 down = new Vector2(start.X, start.Y + 1);
            Vector2 right = new Vector2(start.X + 1, start.Y);

            bool upIsValid = canMoveTo(visited, start, up, turnsLeft);
            bool leftIsValid = canMoveTo(visited, start, left, turnsLeft);
            bool downIsValid = canMoveTo(visited, start, down, turnsLeft);
            bool rightIsValid = canMoveTo(visited, start, right, turnsLeft);

            int turnsLeftUp = calcTurnsLeft(visited, start, up, turnsLeft);
            int turnsLeftLeft = calcTurnsLeft(visited, start, left, turnsLeft);
            int turnsLeftDown = calcTurnsLeft(visited, start, down, turnsLeft);
            int turnsLeftRight = calcTurnsLeft(visited, start, right, turnsLeft);

            // Pushed only after the moves are judged, since canMoveTo and calcTurnsLeft read the
            // previous cell from the top of the stack.
            visited.Push(start);
            List<Vector2> shortestPath = null;

            if (upIsValid) shortestPath = Shorter(shortestPath, FindPath(up, end, visited, turnsLeftUp));
            if (leftIsValid) shortestPath = Shorter(shortestPath, FindPath(left, end, visited, turnsLeftLeft));
            if (downIsValid) shortestPath = Shorter(shortestPath, FindPath(down, end, visited, turnsLeftDown));
            // Shorter keeps the earlier path on a tie, so the order up, left, down, right decides
            // between routes of equal length.
            if (rightIsValid) shortestPath = Shorter(shortestPath, FindPath(right, end, visited, turnsLeftRight));

            visited.Pop();

            if (shortestPath != null) shortestPath.Add(start);

            return shortestPath;

        }

        /// <summary>
        /// Returns the turns left after stepping from cur to next: unchanged for the first step or
        /// a straight step, one less for a change of direction, and 0 once none remain. E.g.
        /// arriving at cur from the left and stepping down turns 2 into 1.
        /// </summary>
        protected int calcTurnsLeft(Stack<Vector2> visited, Vector2 cur, Vector2 next, int turnsLeft)
        {
            if (turnsLeft <= 0)
                return 0;

            // if it's the first move, don't take a turn.

            if (visited.Count <= 0)
                return turnsLeft;

            // otherwise if the direction is different, take a turn.

            char curDir = GetDirection(visited.Peek(), cur);
            char nextDir = GetDirection(cur, next);

            if (curDir == nextDir)
                return turnsLeft;

            return turnsLeft - 1;
        }

        /// <summary>
        /// Allows any first step; otherwise blocks reversing and allows a turn only while turnsLeft
        /// is above 0. Straight steps are always allowed.
        /// </summary>
        protected bool canMoveTo(Stack<Vector2> visited, Vector2 cur, Vector2 next, int turnsLeft)
        {
            if (visited.Count == 0)
                return true;

            char curDir = GetDirection(visited.Peek(), cur);
            char nextDir = GetDirection(cur, next);

            if ((curDir == 'l' && nextDir == 'r') || (curDir == 'r' && nextDir == 'l'))
                return false;

            if ((curDir == 'u' && nextDir == 'd') || (curDir == 'd' && nextDir == 'u'))
                return false;

            if (curDir == nextDir || turnsLeft > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Compares X before Y, so for points that differ on both axes the horizontal direction
        /// wins; 'o' means the points are equal.
        /// </summary>
        protected char GetDirection(Vector2 p1, Vector2 p2)
        {
            if (p2.X < p1.X) return 'l';

            if (p2.X > p1.X) return 'r';

            if (p2.Y > p1.Y) return 'd';

            if (p2.Y < p1.Y) return 'u';

            return 'o';
        }

        /// <summary>
        /// Keeps the shorter of two paths, treating null as no path; on equal length the current
        /// path is kept.
        /// </summary>
        protected List<Vector2> Shorter(List<Vector2> curPath, List<Vector2> newPath)
        {
            if (newPath == null)
                return curPath;

            if (curPath == null)
                return newPath;

            if (newPath.Count < curPath.Count)
                return newPath;

            return curPath;
        }

        /// <summary>
        /// Returns the neighbour one cell toward the slot's gravity, or the slot's own position for
        /// NONE, which PreformGravity skips beforehand. The result may lie off the grid, so callers
        /// check it with ContainsKey.
        /// </summary>
        protected Vector2 GetFallPosition(ITileSlot slot)
        {
            Vector2 pos = slot.Position;

            switch (slot.Gravity)
            {
                case GravityDirection.UP:
                    return new Vector2(pos.X, pos.Y - 1);

                case GravityDirection.RIGHT:
                    return new Vector2(pos.X + 1, pos.Y);

                case GravityDirection.DOWN:
                    return new Vector2(pos.X, pos.Y + 1);

                case GravityDirection.LEFT:
                    return new Vector2(pos.X - 1, pos.Y);

                default:
                    return new Vector2(pos.X, pos.Y);
            }
        }

        /// <summary>
        /// Play only resumes from PAUSED, and pause only applies while ACTIVE. A reshuffle request
        /// is obeyed in any state, and its sender is not checked; like every reshuffle, it repeats
        /// until a move exists.
        /// </summary>
        public void Message(MessagesArgs msgArgs)
        {
            if (msgArgs == null) return;

            if (msgArgs.From == "playpause" && msgArgs.Title == "playclicked")
            {
                if (GameState == GameState.PAUSED)
                {
                    GameState = GameState.ACTIVE;
                }
            }

            if (msgArgs.From == "playpause" && msgArgs.Title == "pauseclicked")
            {
                if (GameState == GameState.ACTIVE)
                {
                    GameState = GameState.PAUSED;
                }
            }

            if (msgArgs.Title == "reshuffleclicked")
            {
                ReShuffle();
                while (!CheckForValidMoves())
                {
                    ReShuffle();
                }
            }
        }
    }
}

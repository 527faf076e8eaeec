/*
 * Turns a list of grid nodes into thin screen rectangles that draw a line through the centres of
 * the tiles, then removes itself shortly after it first updates. The constructor copies board
 * geometry from the engine. Initialize converts the path once into rectangles that Draw paints
 * every frame. Update starts a timer on its first call and calls Destroy once that timer has run
 * out. Nodes that lie off the board are pulled to just outside its edge so the line stops near the
 * border.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace AbyssMatchFever.Engine.GameBoard
{
	public class Connector : GameObject
	{
		#region Properties

		Texture2D _texture;

		/// <summary>
		/// Grid nodes in column/row units; _drawablePath holds the pixel rectangles built from them
		/// and is only filled by Initialize, so Initialize must run before Draw.
		/// </summary>
		List<Vector2> _path;
		List<Rectangle> _drawablePath;

		protected TimeSpan? _timeCreated;
		protected TimeSpan? _timeComplete;
		/// <summary>
		/// How long the connector stays alive after its first Update, in milliseconds.
		/// </summary>
		protected int _duration = 150;

		public bool IsConnectionComplete { get; protected set; }
		private int _tileSize;
		private int _horOffset;
		private int _vertOffset;
		/// <summary>
		/// Half the line thickness: each rectangle is twice this wide and is shifted back by it, so
		/// the line is centred on the tile centre.
		/// </summary>
		public const int _connectorWidth = 2;
		private float _MaxColumns;
		private float _MaxRows;

		#endregion

		#region Constructors

		public Connector(IMatchFeverEngine engine, List<Vector2> path)
			: base(engine)
		{
			_texture = _engine.GetTexture("Connector");
			_path = path;
			_MaxColumns = engine.Columns;
			_MaxRows = engine.Rows;
			_tileSize = engine.TileSize;
			_vertOffset = engine.VerticalOffset;
			_horOffset = engine.HorizontalOffset;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Re-initializing resets both timestamps, so the next Update starts a fresh countdown.
		/// </summary>
		public override void Initialize(Object[] args)
		{
			if (args.Length != 0 && args[0] is List<Vector2>)
			{
				_path = args[0] as List<Vector2>;
				_drawablePath = ConvertPath(_path);

				IsConnectionComplete = false;
				_timeCreated = null;
				_timeComplete = null;
			}
			else
			{
				throw new ArgumentException("Vector2 path not sent.");
			}
		}

		#region Protected Methods
		/// <summary>
		/// Each pair of neighbouring nodes gives one axis-aligned rectangle. Example with tile 40,
		/// offsets 10/20 and 8 columns, going right from (1,2) to (3,2): x = 40+10+20 = 70, width =
		/// 80, y = 80+20-2+20 = 118, height = 4, which spans from the centre of column 1 to the
		/// centre of column 3.
		/// </summary>
		protected List<Rectangle> ConvertPath(List<Vector2> path)
		{
			if (path == null || path.Count < 2)
				throw new ArgumentException("Path must have at least two nodes");

			List<Rectangle> pathList = new List<Rectangle>();

			for (int i = 1; i < path.Count; i++)
			{
				var p1 = path[i - 1];
				var p2 = path[i];

				var dir = GetDirection(p1, p2);

				float x, y, w, h = 0;

				Rectangle? r = null;

				switch (dir)
				{
					// For up and left the rectangle starts at p2, the node with the smaller
					// coordinate, so width and height stay positive.
					case 'u':
						x = CapXPos(p2.X) * _tileSize + _horOffset -
						(_connectorWidth) + (_tileSize / 2);
						w = _connectorWidth * 2;
						y = CapYPos(p2.Y) * _tileSize + _vertOffset + (_tileSize / 2);
						h = CapHeight(((p1.Y - p2.Y) * _tileSize), y);
						r = new Rectangle((int)x, (int)y, (int)w, (int)h);
						break;
					case 'r':
						x = CapXPos(p1.X) * _tileSize + _horOffset + (_tileSize / 2);
						w = CapWidth(((p2.X - p1.X) * _tileSize), x);
						y = CapYPos(p1.Y) * _tileSize + _vertOffset - (_connectorWidth) + (_tileSize / 2);
						h = _connectorWidth * 2;
						r = new Rectangle((int)x, (int)y, (int)w, (int)h);
						break;
					case 'd':
						x = CapXPos(p1.X) * _tileSize + _horOffset - (_connectorWidth) + (_tileSize / 2);
						w = _connectorWidth * 2;
						y = CapYPos(p1.Y) * _tileSize + _vertOffset + (_tileSize / 2);
						h = CapHeight(((p2.Y - p1.Y) * _tileSize), y);
						r = new Rectangle((int)x, (int)y, (int)w, (int)h);
						break;
					case 'l':
						x = CapXPos(p2.X) * _tileSize + _horOffset + (_tileSize / 2);
						w = CapWidth(((p1.X - p2.X) * _tileSize), x);
						y = CapYPos(p2.Y) * _tileSize + _vertOffset - (_connectorWidth) + (_tileSize / 2);
						h = _connectorWidth * 2;
						r = new Rectangle((int)x, (int)y, (int)w, (int)h);
						break;
				}

				// A pair of identical nodes gives 'o', which matches no case, so no rectangle is
				// added for it.
				if (r != null)
					pathList.Add(r.Value);
			}
			return pathList;
		}

		/// <summary>
		/// X is tested first, so a step that changes both X and Y counts as horizontal.
		/// </summary>
		protected char GetDirection(Vector2 p1, Vector2 p2)
		{
			if (p2.X < p1.X)
			{
				return 'l';//left
			}
			else if (p2.X > p1.X)
			{
				return 'r';//Right
			}
			else if (p2.Y > p1.Y)
			{
				return 'd';//Down
			}
			else if (p2.Y < p1.Y)
			{
				return 'u';//Up
			}

			return 'o';//End of path, error
		}

		/// <summary>
		/// Off-board columns become -0.6 or _MaxColumns - 0.375 tiles, placing the end just outside
		/// the board. CapYPos does the same for rows.
		/// </summary>
		protected float CapXPos(float value)
		{
			if (value < 0)
			{
				return -0.6f;
			}
			else if (value >= _MaxColumns)
			{
				return (_MaxColumns - 6f / 16f);
			}

			return value;
		}

		protected float CapYPos(float value)
		{
			if (value < 0)
			{
				return -0.6f;
			}
			else if (value >= _MaxRows)
			{
				return (_MaxRows - 6f / 16f);
			}

			return value;
		}

		/// <summary>
		/// A segment that starts left of the board and spans at least one tile is cut to 0.7 tile.
		/// Example: tile 40, offset 10, from column -1: x = -24+10+20 = 6, so width 40 becomes 28.
		/// A segment that runs past the right edge becomes 0.65 tile. CapHeight applies the same
		/// rules vertically.
		/// </summary>
		protected float CapWidth(float value, float x)
		{
			if (x < _horOffset && value >= _tileSize)
			{
				return (int)(_tileSize * 0.7);
			}
			else if (x + value > _horOffset + (_MaxColumns * _tileSize))
			{
				return (int)(_tileSize * 0.65);
			}
			else
			{
				return value;
			}
		}

		protected float CapHeight(float value, float y)
		{
			if (y < _vertOffset && value >= _tileSize)
			{
				return (int)(_tileSize * 0.7);
			}
			else if (y + value > _vertOffset + _MaxRows * _tileSize)
			{
				return (int)(_tileSize * 0.65);
			}
			else
			{
				return value;
			}
		}
		#endregion

		public override void Draw(DrawArgs drawArgs)
		{
			foreach (var path in _drawablePath)
			{
				drawArgs.SpriteBatch.Draw(_texture, path, Color.White);
			}
		}

		/// <summary>
		/// The first call records the creation time. Each later call compares the total game time
		/// against the end time.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			if (_timeCreated == null)
			{
				_timeCreated = gameTime.TotalGameTime;

				// The TimeSpan constructor takes milliseconds above 999, so adding _duration here
				// simply moves the end time 150 ms later.
				_timeComplete = new TimeSpan(_timeCreated.Value.Days, _timeCreated.Value.Hours, _timeCreated.Value.Minutes,
						_timeCreated.Value.Seconds, _timeCreated.Value.Milliseconds + _duration);
			}
			else if (gameTime.TotalGameTime > _timeComplete)
			{
				Destroy();
			}
		}

		#endregion

	}
}

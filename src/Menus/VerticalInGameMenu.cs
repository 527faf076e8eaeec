/*
 * Lays out a vertical list of menu items as a centred panel and draws its background. Initialize
 * reads options from a string-keyed dictionary and requires a tile width. It then computes the
 * panel's native-pixel origin and its screen-space rectangle, and stacks the items top-down inside
 * it. Margins, borders and paddings each have a shared value that per-side nullable fields
 * override when they are set. Only the Center alignments compute anything; the other alignments
 * leave positions at zero. Adding an item reruns the whole layout, because the content height
 * depends on the items.
 */
using AbyssMatchFever.Engine.GameBoard;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace AbyssMatchFever.Engine.Menus
{
	public class VerticalInGameMenu : GameObject, IInGameMenu
	{
		#region Private Properties

		private int _drawX = 0;
		private int _drawY = 0;
		private int _drawHeight = 0;
		private int _drawWidth = 0;
		private Rectangle _drawRec;

		private int _x = 0;
		private int _y = 0;

		private int _screenCols = 0;
		private int _screenRows = 0;

		List<IMenuItem> _menuItems;

		#endregion

		#region Public Properties

		/// <summary>
		/// Setting this cascades to every item, cast to GameObject. Visible below works the same
		/// way.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;

				foreach (var item in _menuItems)
					(item as GameObject).Enabled = value;
			}
		}

		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;

				foreach (var item in _menuItems)
					(item as GameObject).Visible = value;
			}
		}

		#endregion

		#region Demensions

		//Horizontal Tiles/Pixels
		private int _tileWidth = 0;

		// Vertical Tiles/Pixels
		private int? _tileHeight = null;

		//Margin
		private int _pixelMargin = 0;

		/// <summary>
		/// Per-side overrides. While null, the shared _pixelMargin is used, and the padding and
		/// border fields below follow the same rule.
		/// </summary>
		private int? _pixelMarginTop = null;
		private int? _pixelMarginRight = null;
		private int? _pixelMarginBottom = null;
		private int? _pixelMarginLeft = null;

		//Padding
		private int _pixelPadding = 5;

		private int? _pixelPaddingTop = null;
		private int? _pixelPaddingRight = null;
		private int? _pixelPaddingBottom = null;
		private int? _pixelPaddingLeft = null;

		//Boarder width
		private int _boarderWidth = 0;

		private int? _boarderWidthTop = null;
		private int? _boarderWidthRight = null;
		private int? _boarderWidthBottom = null;
		private int? _boarderWidthLeft = null;

		//Space Between Items
		private int _itemSpacing = 5;

		#endregion

		//Background Texture
		private Texture2D _backgroundText = null;

		//Boarder texture
		private Texture2D _boarderTexture = null;

		//Alignment
		private MenuHorAlignment _horizontalAlign = MenuHorAlignment.Center;

		private MenuVertAlignment _verticalAlign = MenuVertAlignment.Center;

		#region Constructors

		public VerticalInGameMenu(IMatchFeverEngine engine)
			: base(engine)
		{
			_menuItems = new List<IMenuItem>();

			_screenCols = _engine.ScreenCols;
			_screenRows = _engine.ScreenRows;
		}

		#endregion

		/// <summary>
		/// args[0] must be a Dictionary&lt;string, object&gt;. Number entries are unboxed through
		/// int?, so they must be boxed ints. A value of another type makes .Value throw.
		/// </summary>
		public override void Initialize(Object[] args)
		{
			if(args == null || args.Length < 1)
				throw new ArgumentException("Menu received no initialization arguments");

			Dictionary<string, object> initArgs = args[0] as Dictionary<string, object>;

			if (initArgs.ContainsKey("margin"))
				_pixelMargin = (initArgs["margin"] as int?).Value;

			if (initArgs.ContainsKey("boarderWidth"))
				_boarderWidth = (initArgs["boarderWidth"] as int?).Value;

			if (initArgs.ContainsKey("padding"))
				_pixelPadding = (initArgs["padding"] as int?).Value;

			if (initArgs.ContainsKey("backgroundTexture"))
				_backgroundText = initArgs["backgroundTexture"] as Texture2D;

			if (initArgs.ContainsKey("boarderTexture"))
				_boarderTexture = initArgs["boarderTexture"] as Texture2D;

			if (initArgs.ContainsKey("tileWidth"))
				_tileWidth = (initArgs["tileWidth"] as int?).Value;

			if (initArgs.ContainsKey("items"))
				_menuItems = initArgs["items"] as List<IMenuItem>;

			// Width is measured in screen columns, and a zero width would give a panel with
			// nothing in it.
			if (_tileWidth == 0)
				throw new ArgumentException("A tileWidth must be supplied to an in game menu.");

			// This order matters: positions and sizes come first, and items are placed from the _x
			// and _y they produce.
			CalculatePositions();
			CalculateHeightWidth();
			SetMenuPositions();
		}

		/// <summary>
		/// _x and _y stay in native pixels for placing items. The _draw fields are converted to
		/// screen pixels for the background rectangle.
		/// </summary>
		protected void CalculatePositions()
		{
			switch (_horizontalAlign)
			{
				case MenuHorAlignment.Center:
					// Centres the panel's columns. Example: viewport 480 and 12 columns give 40 px
					// per column; with tileWidth 8, startX = 40*4/2 = 80. The panel's width is
					// then 320 less the left and right margins and borders.
					int startX = ((_engine.NativeViewPortWidth / _screenCols) * (_screenCols - (_tileWidth)) / 2);

					_x = startX + (_pixelMarginLeft == null ? _pixelMargin : _pixelMarginLeft.Value) + (_boarderWidthLeft == null ? _boarderWidth : _boarderWidthLeft.Value);
					_drawX = _engine.ConvertHorizontalNativePixelToScreen(startX + (_pixelMarginLeft == null ? _pixelMargin : _pixelMarginLeft.Value) + (_boarderWidthLeft == null ? _boarderWidth : _boarderWidthLeft.Value));

					_drawWidth = _engine.ConvertHorizontalNativePixelToScreen(((_engine.NativeViewPortWidth / _screenCols) * (_tileWidth))
						 - (_pixelMarginLeft == null ? _pixelMargin : _pixelMarginLeft.Value)
						 - (_pixelMarginRight == null ? _pixelMargin : _pixelMarginRight.Value)
						 - (_boarderWidthLeft == null ? _boarderWidth : _boarderWidthLeft.Value)
						 - (_boarderWidthRight == null ? _boarderWidth : _boarderWidthRight.Value));

					break;
				case MenuHorAlignment.Left:
					break;
				case MenuHorAlignment.Right:
					break;
				default:
					break;
			}

			switch (_verticalAlign)
			{
				case MenuVertAlignment.Bottom:
					break;
				case MenuVertAlignment.Center:
					// Centres the content vertically. Example: padding 5, spacing 5 and two 30 px
					// items give height 75, so on an 800 px viewport startY = 362. The drawn
					// height covers the content only, not the margins.
					var startY = (_engine.NativeViewPortHeight - GetContentHeight()) / 2;
					_y = startY + (_pixelMarginTop == null ? _pixelMargin : _pixelMarginTop.Value) + (_boarderWidthTop == null ? _boarderWidth : _boarderWidthTop.Value);
					_drawY = _engine.ConvertVerticalNativePixelToScreen(startY + (_pixelMarginTop == null ? _pixelMargin : _pixelMarginTop.Value) + (_boarderWidthTop == null ? _boarderWidth : _boarderWidthTop.Value));
					_drawHeight = _engine.ConvertVerticalNativePixelToScreen(GetContentHeight());

					break;
				case MenuVertAlignment.Top:
					break;
				default:
					break;
			}
			_drawRec = new Rectangle(_drawX, _drawY, _drawWidth, _drawHeight);
		}

		/// <summary>
		/// Recomputes the same values as CalculatePositions except _drawX and _drawY. It rebuilds
		/// _drawRec from those fields, so it relies on CalculatePositions having run first.
		/// </summary>
		protected void CalculateHeightWidth()
		{
			switch (_horizontalAlign)
			{
				case MenuHorAlignment.Center:
					int startX = ((_engine.NativeViewPortWidth / _screenCols) * (_screenCols - (_tileWidth)) / 2);

					_x = startX + (_pixelMarginLeft == null ? _pixelMargin : _pixelMarginLeft.Value) + (_boarderWidthLeft == null ? _boarderWidth : _boarderWidthLeft.Value);
					_drawWidth = _engine.ConvertHorizontalNativePixelToScreen(((_engine.NativeViewPortWidth / _screenCols) * (_tileWidth))
						 - (_pixelMarginLeft == null ? _pixelMargin : _pixelMarginLeft.Value)
						 - (_pixelMarginRight == null ? _pixelMargin : _pixelMarginRight.Value)
						 - (_boarderWidthLeft == null ? _boarderWidth : _boarderWidthLeft.Value)
						 - (_boarderWidthRight == null ? _boarderWidth : _boarderWidthRight.Value));
					break;
				case MenuHorAlignment.Left:
					break;
				case MenuHorAlignment.Right:
					break;
				default:
					break;
			}

			switch (_verticalAlign)
			{
				case MenuVertAlignment.Bottom:
					break;
				case MenuVertAlignment.Center:
					var startY = (_engine.NativeViewPortHeight - GetContentHeight()) / 2;
					_y = startY + (_pixelMarginTop == null ? _pixelMargin : _pixelMarginTop.Value) + (_boarderWidthTop == null ? _boarderWidth : _boarderWidthTop.Value);
					_drawHeight = _engine.ConvertVerticalNativePixelToScreen(GetContentHeight());

					break;
				case MenuVertAlignment.Top:
					break;
				default:
					break;
			}
			_drawRec = new Rectangle(_drawX, _drawY, _drawWidth, _drawHeight);
		}

		/// <summary>
		/// Without a fixed tile height, the height is the top padding plus each item's height, plus
		/// _itemSpacing between items (not after the last), plus the bottom padding. With no items
		/// it is just the two paddings.
		/// </summary>
		protected int GetContentHeight()
		{
			if (_tileHeight.HasValue)
			{
				// A fixed height is given in tiles, where tile size is the viewport width divided
				// by the screen rows.
				int tileSize = _engine.NativeViewPortWidth / _screenRows;
				return (tileSize * _tileHeight ?? 0);
			}
			else
			{
				int height = _pixelPaddingTop == null ?  _pixelPadding : _pixelPaddingTop.Value;
				bool isFirst = true;

				foreach (var item in _menuItems)
				{
					if (isFirst)
						isFirst = false;
					else
						height += _itemSpacing;

					height += item.GetHeight();
				}

				height += _pixelPaddingBottom == null ? _pixelPadding : _pixelPaddingBottom.Value;

				return height;
			}
		}

		/// <summary>
		/// Adds the item and then recomputes the whole layout, because the centred Y position
		/// depends on the new content height.
		/// </summary>
		public void AddMenuItem(IMenuItem menuItem)
		{
			_menuItems.Add(menuItem);

			CalculatePositions();
			CalculateHeightWidth();
			SetMenuPositions();
		}

		/// <summary>
		/// Items start inside the top and left padding. Each one gets the inner width: with the 320
		/// px example and padding 5 that is 310, at x = 85. Each item is moved down by its own
		/// height plus the spacing.
		/// </summary>
		public void SetMenuPositions()
		{
			int itemY = _y + (_pixelPaddingTop == null ? _pixelPadding : _pixelPaddingTop.Value);
			int itemX = _x + (_pixelPaddingLeft == null ? _pixelPadding : _pixelPaddingLeft.Value);
			// Item width is the full tile span less the margins, borders and paddings on both sides.
			int width = _engine.NativeViewPortWidth / _screenCols * _tileWidth
				- (_pixelMarginLeft == null ? _pixelMargin : _pixelMarginLeft.Value)
				- (_pixelMarginRight == null ? _pixelMargin : _pixelMarginRight.Value)
				- (_boarderWidthLeft == null ? _boarderWidth : _boarderWidthLeft.Value)
				- (_boarderWidthRight == null ? _boarderWidth : _boarderWidthRight.Value)
				- (_pixelPaddingLeft == null ? _pixelPadding : _pixelPaddingLeft.Value)
				- (_pixelPaddingRight == null ? _pixelPadding : _pixelPaddingRight.Value);

			foreach (var item in _menuItems)
			{
				item.SetPosition(itemX, itemY, width);
				itemY += item.GetHeight() + _itemSpacing;
			}
		}

		/// <summary>
		/// Only the background is drawn here, stretched over _drawRec, and only if a background
		/// texture was supplied.
		/// </summary>
		public override void Draw(DrawArgs drawArgs)
		{
			if (_backgroundText != null)
				drawArgs.SpriteBatch.Draw(_backgroundText, _drawRec, Color.White);
		}
	}
}

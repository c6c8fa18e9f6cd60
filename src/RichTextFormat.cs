/*
 * Turns BBCode-style markup into a tree of layout boxes for an NGUI label, then gives every box a
 * position. Format stores the root and reads the font size from the static labelTemp, so labelTemp
 * must be set first. FormatBBCode parses the string with bbsharp, and ParseBBCodeNode hands each
 * tag to a helper. That helper measures a text run, sprite, texture, custom or extern symbol, or
 * nested box, and appends it to the current line; when it does not fit the remaining width, the
 * helper recurses with newLine set. Lines (TextLineInfo) sit in content boxes (TextContentInfo),
 * which recompute their sizes and real line counts lazily after their line list changes; a
 * TextRootInfo is the top box and is its own root. Layout then trims to maxLine, applies the pivot
 * and calls RepositionVariablePostion, which walks the tree assigning positions; atlas,
 * customData, alignments and scales are static state that each call reads as it finds it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class RichTextFormat
{
	/// <summary>
	/// One group of a tag attribute: for "size:20*30", key is "size", value "20*30" and values
	/// {"20","30"}. Without a colon, value repeats the key and values stays null.
	/// </summary>
	public class NodeAttribute
	{
		public string key;
		public string value;
		public string[] values;
	}
	/// <summary>
	/// Chosen by CutType; CheckMaxLine uses it to pick which lines go once the real line count
	/// passes maxLine.
	/// </summary>
	public enum MaxLineCutType
	{
		NotAllow,
		CutTop,
		CutBottom
	}
	public enum FormatType
	{
		None,
		BBCode,
		XML
	}

	public enum FloatType
	{
		Right,
		Left
	}
	/// <summary>
	/// Only ResizeHeight changes behaviour in TextRootInfo.CalculateLineInfo, where it pins the
	/// root width to MaxWidth.
	/// </summary>
	public enum Overflow
	{
		ResizeHeight,
		ResizeWidth,
		ResizeFreely
	}

	/// <summary>
	/// Each subclass constructor sets its own value; LabelSymbolInfo sets none, so it keeps the
	/// default, Label.
	/// </summary>
	public enum SymbolType
	{
		Label,
		Sprite,
		Texture,
		Custom,
		Content,
		Extern
	}

	/// <summary>
	/// Auto is resolved to the static vAlign when GetTextOffset turns the value into a lerp factor.
	/// </summary>
	public enum VerticalAlignment
	{
		Auto,
		Top,
		Mid,
		Bottom
	}

	/// <summary>
	/// Auto is resolved to the static hAlign in GetTextOffset.
	/// </summary>
	public enum HorizontalAlignment
	{
		Auto,
		Left,
		Center,
		Right
	}

	/// <summary>
	/// FormatSpriteLine creates this instead of a SpriteSymbolInfo when no atlas is set or the
	/// atlas has no sprite by that name.
	/// </summary>
	public class TextureSymbolInfo : SpriteSymbolInfo
	{
		public TextureSymbolInfo()
			: base()
		{
			symbolType = SymbolType.Texture;
		}
	}

	/// <summary>
	/// Created by FormatCustomLine; info holds the custom key, and its size comes from customData
	/// and the size attribute.
	/// </summary>
	public class CustomSymbolInfo : TextSymbolInfo
	{
		public CustomSymbolInfo()
			: base()
		{
			symbolType = SymbolType.Custom;
		}
	}
	public class SpriteSymbolInfo : TextSymbolInfo
	{
		/// <summary>
		/// Set from the "type" attribute by ParseSpriteAttribute.
		/// </summary>
		public UIBasicSprite.Type spriteType;
		public SpriteSymbolInfo()
			: base()
		{
			symbolType = SymbolType.Sprite;

		}
	}
	/// <summary>
	/// One run of text that fits on a single line; the style flags are copied in from ancestor "t"
	/// tags and become NGUI BBCode tags around the text.
	/// </summary>
	public class LabelSymbolInfo : TextSymbolInfo
	{
		public int spaceX;
		public int spaceY;
		public string color;
		public bool b;
		public bool i;
		public bool u;
		public bool s;
		public bool sup;
		public bool sub;
		public int fontSize;
		/// <summary>
		/// Opening and closing tag strings, rebuilt by ParseInfo from the flags.
		/// </summary>
		private string startNgui;
		private string endNgui;
		public LabelSymbolInfo() : base()
		{

		}

		/// <summary>
		/// The getter does not go through the base getter, so the lazy ParseInfo never runs here:
		/// the tags are the ones from the last UpdateLabel call. RecoveryMiddleBracket turns
		/// escaped brackets in the text back into literal ones, while the wrapping tags stay real
		/// tags.
		/// </summary>
		public override string info
		{
			get
			{
				return startNgui + RecoveryMiddleBracket(mInfo) + endNgui;
			}

			set
			{
				base.info = value;

			}
		}

		public override int showHeight
		{
			get
			{
				return base.showHeight + spaceY;
			}
		}

		public override int showWidth
		{
			get
			{
				return base.showWidth + spaceX + fontSize  ;
			}
		}

		/// <summary>
		/// Call after changing the style flags; FormatTextLine does so after copying them in.
		/// </summary>
		public void UpdateLabel()
		{
			ParseInfo();
		}

		/// <summary>
		/// Opening tags are prepended and closing tags appended, so they nest properly: with b and
		/// i set, the result is "[i][b]" before the text and "[/b][/i]" after it.
		/// </summary>
		protected override void ParseInfo()
		{
			startNgui     = string.Empty;
			endNgui       = string.Empty;
			if(b)
			{
				startNgui = "[b]" + startNgui;
				endNgui += "[/b]";
			}
			if(i)
			{
				startNgui = "[i]" + startNgui;
				endNgui += "[/i]";
			}
			if(u)
			{
				startNgui = "[u]" + startNgui;
				endNgui += "[/u]";
			}
			if(s)
			{
				startNgui = "[s]" + startNgui;
				endNgui += "[/s]";
			}
			if(sup)
			{
				startNgui = "[sup]" + startNgui;
				endNgui += "[/sup]";
			}
			if(sub)
			{
				startNgui = "[sub]" + startNgui;
				endNgui += "[/sub]";
			}
		}
	}

	public class ExternSymbolInfo : TextSymbolInfo
	{
		public BaseTextRichSymbolData symbolData;
		public ExternSymbolInfo() : base()
		{
			symbolType = SymbolType.Extern;
		}
	}

	/// <summary>
	/// Base of every node in the tree. The width and height setters call CalculateSize, which
	/// derives the inner size (minus padding) and the outer size (plus margins). For example, width
	/// 100 with 5 padding on each side and margins 2 and 3 gives content width 90 and border width
	/// 105.
	/// </summary>
	public class TextSymbolInfo
	{
		private TextRootInfo mRoot;
		protected SymbolType symbolType;
		public int MaxHeight;
		public int MaxWidth;
		public int marginLeft;
		public int marginRight;
		public int marginTop;
		public int marginBottom;
		public int paddingLeft;
		public int paddingRight;
		public int paddingTop;
		public int paddingBottom;
		public string url;
		/// <summary>
		/// Filled in by Layout and RepositionVariablePostion; the y axis points up.
		/// </summary>
		public Vector3 position = Vector3.zero;
		protected int mWidth;
		protected int mHeight;
		protected int mContentWidth;
		protected int mContentHeight;
		protected int mBorderWidth;
		protected int mBorderHeight;
		/// <summary>
		/// Starts true, so the first read of info runs ParseInfo once.
		/// </summary>
		private bool infoChanged = true;
		protected string mInfo;		
		/// <summary>
		/// Offset of this run's text inside the string handed to the FormatTextLine call that
		/// produced it, not inside the whole input.
		/// </summary>
		public int startIndex;
		/// <summary>
		/// True once Clear, or a parent's Clear or RemoveLine, has set root to null; a TextRootInfo
		/// points at itself until cleared.
		/// </summary>
		public bool BeRemoved
		{
			get
			{
				return mRoot == null;
			}
		}

		public virtual TextRootInfo root
		{
			get 
			{
				return mRoot; 
			}
			set
			{
				mRoot = value;
			}
		}
		public SymbolType type
		{
			get 
			{ 
				return symbolType; 
			}
		}

		/// <summary>
		/// Draw order: 2 for ordinary symbols, while TextBackgroundInfo returns 1 (behind) or 3
		/// (foreground).
		/// </summary>
		public virtual int showDepth
		{
			get
			{
				return 2;
			}
		}

		public virtual int borderWidth
		{
			get
			{
				return mBorderWidth;
			}
		}

		public virtual int borderHeight
		{
			get
			{
				return mBorderHeight;
			}
		}

		public virtual int contentWidth
		{
			get
			{
				return mContentWidth;
			}
		}

		public virtual int contentHeight
		{
			get
			{
				return mContentHeight;
			}
		}

		public virtual int showWidth
		{
			get
			{
				return mWidth;
			}
		}

		public virtual void Clear()
		{
			root = null;
		}

		public virtual int showHeight
		{
			get
			{
				return mHeight;
			}
		}
		public virtual int width
		{
			get
			{
				return mWidth;
			}
			set
			{
				mWidth =value;
				CalculateSize();
			}
		}
		public virtual int height
		{
			get
			{
				return mHeight;
			}
			set
			{
				mHeight = value;
				CalculateSize();
			}
		}

		/// <summary>
		/// The setter only marks the value dirty; ParseInfo runs on the next read of the getter.
		/// </summary>
		public virtual string info
		{
			get
			{
				if (infoChanged)
				{
					infoChanged = false;
					ParseInfo();
				}

				return mInfo;
			}
			set
			{
				mInfo = value;
				infoChanged = true;
			}
		}

		/// <summary>
		/// Size flows from the outer width and height inward here; TextContentInfo overrides this
		/// to flow from content outward instead.
		/// </summary>
		protected virtual void CalculateSize()
		{
			mContentWidth =mWidth - paddingLeft - paddingRight;
			mContentHeight = mHeight - paddingTop - paddingBottom;
			mBorderWidth = mWidth + marginLeft + marginRight;
			mBorderHeight = mHeight + marginTop + marginBottom;
		}

		protected virtual void ParseInfo()
		{

		}
	}

	/// <summary>
	/// Top of the tree; it is its own root, so every line and symbol added below it receives this
	/// object as root.
	/// </summary>
	public class TextRootInfo : TextContentInfo
	{
		public Overflow overFlow = Overflow.ResizeFreely;
		public TextRootInfo()
		{
			symbolType = SymbolType.Content;
			root = this;
		}

		/// <summary>
		/// For ResizeHeight the width is forced to MaxWidth after the base has measured the lines,
		/// so the text grows only downward.
		/// </summary>
		protected override void CalculateLineInfo()
		{
			base.CalculateLineInfo();
			if(overFlow == Overflow.ResizeHeight)
			{
				mWidth = MaxWidth;
			}
		}
		/// <summary>
		/// Clears every line (which drops their roots) and empties the list, then re-measures,
		/// leaving only padding or the fixed size. The root keeps itself as root, so BeRemoved
		/// stays false.
		/// </summary>
		public override void Clear()
		{

			foreach (TextLineInfo i in mLines)
			{
				i.Clear();
			}
			mLines.Clear();
			cached = false;
			CalculateLineInfo();
		}

	}
	/// <summary>
	/// A sprite drawn behind or over the content box that follows it on the same line. Its width,
	/// height and border sizes read as 0, so TextLineInfo.AddSymbol adds nothing for it, and
	/// RepositionVariablePostion does not advance x past it; the real size is exposed through
	/// showWidth and showHeight.
	/// </summary>
	public class TextBackgroundInfo : SpriteSymbolInfo
	{
		public bool foreground = false;
		public TextBackgroundInfo()
			: base()
		{
			symbolType = SymbolType.Sprite;
		}

		/// <summary>
		/// 3 draws above ordinary symbols (depth 2), 1 below.
		/// </summary>
		public override int showDepth
		{
			get
			{
				if (foreground)
				{
					return 3;
				}
				return 1;
			}
		}

		public override int showWidth
		{
			get
			{
				return mWidth;
			}
		}

		public override int showHeight
		{
			get
			{
				return mHeight;
			}
		}

		public override int width
		{
			get
			{
				return 0;
			}
			set
			{
				base.width = value;
			}
		}
		public override int height
		{
			get
			{
				return 0;
			}
			set
			{
				base.height = value;
			}
		}		
		public override int borderHeight
		{
			get
			{
				return 0;
			}
		}
		public override int borderWidth
		{
			get
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// A box of lines, used both for the root and for nested "p"/"c" boxes. Size getters are lazy:
	/// after any change to the line list they run CalculateLineInfo once before answering.
	/// </summary>
	public class TextContentInfo : TextSymbolInfo
	{
		public int fixedWidth;
		public int fixedHeight;
		public HorizontalAlignment hAlign;
		public VerticalAlignment vAlign;
		public FloatType floatType;
		/// <summary>
		/// Insert order is display order, top to bottom.
		/// </summary>
		protected List<TextLineInfo> mLines = new List<TextLineInfo>();
		/// <summary>
		/// Counts lines including those inside nested boxes; CheckMaxLine compares it with maxLine.
		/// </summary>
		private int mRealLineCount;
		/// <summary>
		/// Array snapshot returned by lines; it is rebuilt only after cached is reset.
		/// </summary>
		private TextLineInfo[] caches;
		protected bool cached = false;
		private bool LineCountChanged = true;

		public TextContentInfo()
			: base()
		{
		}
		/// <summary>
		/// Shared scratch list so RemoveSymbol can walk a copy while RemoveLine changes mLines.
		/// </summary>
		private static List<TextLineInfo> tempList = new List<TextLineInfo>();
		/// <summary>
		/// Setting root here cascades through every line to every symbol, and through nested boxes
		/// to their own lines, so a whole subtree is attached or detached at once.
		/// </summary>
		public override TextRootInfo root
		{
			get
			{
				return base.root;
			}
			set
			{
				base.root = value;
				foreach (TextLineInfo i in mLines)
				{
					i.root = root;
				}
			}
		}
		/// <summary>
		/// A nonzero fixedWidth overrides MaxWidth. With fixedWidth 0, MaxWidth 200 and padding 10
		/// on each side, the result is 180.
		/// </summary>
		public int MaxContentWidth
		{
			get
			{
				if (fixedWidth != 0)
				{
					return fixedWidth - paddingRight - paddingLeft;
				}
				return MaxWidth - paddingRight - paddingLeft;
			}
		}
		/// <summary>
		/// Same rule as MaxContentWidth, using fixedHeight and MaxHeight with top and bottom
		/// padding.
		/// </summary>
		public int MaxContentHeight
		{
			get
			{
				if (fixedHeight != 0)
				{
					return fixedHeight - paddingTop - paddingBottom;
				}
				return MaxHeight - paddingTop - paddingBottom;
			}
		}

		/// <summary>
		/// This and the following size getters share one dirty flag, so whichever is read first
		/// after a change does the re-measure for all of them.
		/// </summary>
		public override int contentWidth
		{
			get
			{
				if (LineCountChanged)
				{
					CalculateLineInfo();
					LineCountChanged = false;
				}
				return base.contentWidth;
			}
		}

		public override int borderHeight
		{
			get
			{

				if (LineCountChanged)
				{
					CalculateLineInfo();
					LineCountChanged = false;
				}
				return base.borderHeight;
			}
		}

		public override int contentHeight
		{
			get
			{
				if (LineCountChanged)
				{
					CalculateLineInfo();
					LineCountChanged = false;
				}
				return base.contentHeight;
			}
		}

		public override int borderWidth
		{
			get
			{
				if (LineCountChanged)
				{
					CalculateLineInfo();
					LineCountChanged = false;
				}
				return base.borderWidth;
			}
		}

		public override int width
		{
			get
			{
				if (LineCountChanged)
				{
					CalculateLineInfo();
					LineCountChanged = false;
				}
				return base.width;
			}
			set { base.width = value; }
		}

		public override int height
		{
			get
			{


				if (LineCountChanged)
				{
					CalculateLineInfo();
					LineCountChanged = false;
				}
				return base.height;
			}
			set { base.height = value; }
		}

		public int RealLineCount
		{
			get
			{
				if (LineCountChanged)
				{
					CalculateLineInfo();
					LineCountChanged = false;
				}

				return mRealLineCount;
			}
		}

		protected override void ParseInfo()
		{
			
		}
		#region 修改


		/// <summary>
		/// Only lines held directly by this box are searched; a line left with no symbols is
		/// removed and cleared.
		/// </summary>
		public void RemoveSymbol(TextSymbolInfo sym)
		{
			tempList.Clear();
			tempList.AddRange(mLines);
			foreach (TextLineInfo line in tempList)
			{
				line.RemoveSymbol(sym);
				if (line.symbols.Length <= 0)
				{
					RemoveLine(line);
				}
			}
		}

		/// <summary>
		/// New lines take their limits from this box's content area. A line already in the list is
		/// not inserted again, but the dirty flag is still set; the format helpers rely on this by
		/// calling AddLine after every AddSymbol, even on an existing line, to force a re-measure.
		/// </summary>
		private void AddLine(TextLineInfo line,int index)
		{
			if (!mLines.Contains(line))
			{
				line.MaxWidth = MaxContentWidth;
				line.MaxHeight = MaxContentHeight;
				mLines.Insert(index ,line);
				cached = false;
				line.root = root;
			}
			LineCountChanged = true;
		}

		/// <summary>
		/// back appends at the bottom; otherwise the line goes in at the top.
		/// </summary>
		public void AddLine(TextLineInfo line,bool back)
		{
			line.root = root;
			int index = back ? mLines.Count : 0;
			AddLine(line, index);
		}


		/// <summary>
		/// Width is the widest line and height is the sum of line heights. A line holding a nested
		/// box with 3 real lines counts as 3, so two such lines plus one plain line give a real
		/// line count of 7.
		/// </summary>
		protected virtual void CalculateLineInfo()
		{
			mContentWidth = 0;
			mContentHeight = 0;
			mRealLineCount = 0;
			foreach (TextLineInfo line in lines)
			{
				mContentWidth = Math.Max(mContentWidth,line.borderWidth);
				mContentHeight += line.borderHeight;
				int n = 1;
				foreach (TextSymbolInfo c in line.symbols)
				{
					if(c is TextContentInfo)
					{
						TextContentInfo con = (TextContentInfo)c;
						n = Math.Max(n, con.RealLineCount);
					}
				}
				mRealLineCount += n;				
			}
			CalculateSize();
		}

		/// <summary>
		/// Fixed sizes win outright; otherwise the size is the measured content plus padding, and
		/// margins are added on top for the border size.
		/// </summary>
		protected override void CalculateSize()
		{
			if (fixedWidth != 0)
			{
				mWidth = fixedWidth;
			}
			else
			{
				mWidth = mContentWidth + paddingLeft + paddingRight;
			}

			if (fixedHeight != 0)
			{
				mHeight = fixedHeight;
			}
			else
			{
				mHeight = mContentHeight + paddingTop + paddingBottom;
			}

			mBorderWidth = mWidth + marginLeft + marginRight;
			mBorderHeight = mHeight + marginBottom + marginTop;
		}

		/// <summary>
		/// Out-of-range indexes give null; on an empty box GetLine(-1) comes back null, which the
		/// format helpers treat as "start a new line".
		/// </summary>
		public TextLineInfo GetLine(int index)
		{
			if (index < 0 || index >= mLines.Count)
			{
				return null;
			}
			return mLines[index];
		}
		/// <summary>
		/// With clear set, the removed line's Clear nulls its root, and the root setter carries
		/// that down, so its symbols and nested boxes also report BeRemoved.
		/// </summary>
		public void RemoveLine(TextLineInfo line,bool clear = true)
		{
			
			if (mLines.Contains(line))
			{
				mLines.Remove(line);
				cached = false;
				LineCountChanged = true;
				if(clear)
				{
					line.Clear();
				}
			}			
		}

		/// <summary>
		/// The same array object is returned until the line list changes, so a caller holding it
		/// across an AddLine or RemoveLine keeps seeing the old snapshot.
		/// </summary>
		public TextLineInfo[] lines
		{
			get
			{
				if (!cached)
				{
					caches = mLines.ToArray();
					cached = true;
				}
				return caches;
			}
		}

		public int LineCount
		{
			get
			{
				return lines.Length;
			}
		}
		#endregion
	}

	/// <summary>
	/// A row of symbols. Its width grows by each symbol's border width plus spaceX, and its height
	/// is the tallest symbol's border height plus spaceY. With spaceX 2, adding symbols 30 and 40
	/// wide gives 32, then 74.
	/// </summary>
	public class TextLineInfo : TextSymbolInfo
	{
		private List<TextSymbolInfo> mSymbols = new List<TextSymbolInfo>();
		public int spaceX;
		public int spaceY;
		private TextSymbolInfo[] caches;
		private bool cached = false;
		public TextLineInfo()
			: base()
		{
		}
		public override TextRootInfo root
		{
			get
			{
				return base.root;
			}
			set
			{
				// Passes the new root to every symbol, so a null from Clear detaches them as well.
				base.root = value;
				foreach (TextSymbolInfo i in mSymbols)
				{
					i.root = root;
				}

			}
		}

		/// <summary>
		/// TextSymbolInfo.Clear sets root to null through this class's root setter, which also
		/// clears every symbol's root.
		/// </summary>
		public override void Clear()
		{
			
			base.Clear();
		}

		public TextSymbolInfo[] symbols
		{
			get
			{
				if (!cached)
				{
					caches = mSymbols.ToArray();
					cached = true;
				}
				return caches;
			}
		}

		public void AddSymbol(TextSymbolInfo sym)
		{
			sym.root = root;
			mSymbols.Add(sym);
			// The width setter runs CalculateSize, so borderWidth is already updated when the next
			// symbol is added; lines get no margins in this code, so borderWidth equals width.
			width = sym.borderWidth + borderWidth + spaceX;
			height = Math.Max(borderHeight, sym.borderHeight + spaceY);
			cached = false;
		}
		public void RemoveSymbol(TextSymbolInfo sym)
		{
			if (mSymbols.IndexOf(sym) != -1)
			{
				mSymbols.Remove(sym);
				// Width shrinks by the same amount that AddSymbol added. Height keeps the larger
				// of its current value and the removed symbol's, so a removal does not lower it.
				width = borderWidth - sym.borderWidth - spaceX;
				height = Math.Max(borderHeight, sym.borderHeight + spaceY);
				cached = false;
			}
		}
	}
	/// <summary>
	/// Tag names matched in ParseBBCodeNode: "span" is a text run, "t" carries text styles for
	/// descendant spans, "p" and "c" open nested boxes, "ex" is an extern symbol.
	/// </summary>
	private const string Text_TagName = "span";
	private const string Text_Attribute_TagName = "t";
	private const string Image_TagName = "img";
	private const string Custom_TagName = "custom";
	private const string Paragraph_TagName = "p";
	private const string Span_TagName = "c";
	private const string Extern_TagName = "ex";

	private const string Bg_Attribute = "bg";
	private const string Bg_Foreground_Value = "f";
	private const string Size_Attribute = "size";
	private const string CSize_Attribute = "csize";
	private const string Url_Attribute = "url";
	private const string Color_Attribute = "color";
	private const string B_Attribute = "b";
	private const string U_Attribute = "u";
	private const string S_Attribute = "s";
	private const string Sub_Attribute = "sub";
	private const string Sup_Attribute = "sup";
	private const string I_Attribute = "i";
	private const string FontSize_Attribute = "fsize";

	private const string SpriteType_Attribute = "type";
	private const string SpriteType_Simple_Value = "simple";
	private const string SpriteType_Sliced_Value = "sliced";
	private const string SpriteType_Tiled_Value = "tiled";
	private const string SpriteType_Filled_Value = "filled";
	private const string SpriteType_Advanced_Value = "advanced";

	private const string Valign_Attribute = "valign";
	private const string Valign_Top_Value = "top";
	private const string Valign_Mid_Value = "mid";
	private const string Valign_Bottom_Value = "bottom";

	private const string Halign_Attribute = "halign";
	private const string Halign_Left_Value = "left";
	private const string Halign_Center_Value = "center";
	private const string Halign_Right_Value = "right";

	private const string Margin_Attribute = "margin";
	private const string Padding_Attribute = "padding";
		
	private static Dictionary<string, int> paddingLeftDics;
	private static Dictionary<string, int> paddingRightDics;
	private static Dictionary<string, int> paddingTopDics;
	private static Dictionary<string, int> paddingBottomDics;


	/// <summary>
	/// FormatSpriteLine looks sprite names up here; without it every img becomes a
	/// TextureSymbolInfo.
	/// </summary>
	public static UIAtlas atlas;	
	/// <summary>
	/// When set, it rewrites the input before parsing and supplies sizes for custom tags; when
	/// null, custom tags add nothing.
	/// </summary>
	public static RichTextCustomData customData;
	/// <summary>
	/// Searched in array order by FindExternSymbol; null entries are skipped.
	/// </summary>
	public static BaseTextRichSymbolData[] externSymbolDatas;
	/// <summary>
	/// These defaults seed a nested box's margins and padding before its margin/padding attributes
	/// are applied.
	/// </summary>
	public static int defaultMarginTop = 0;
	public static int defaultMarginBottom = 0;
	public static int defaultMarginLeft = 0;
	public static int defaultMarginRight = 0;
	public static int defaultPaddingTop = 0;
	public static int defaultPaddingBottom = 0;
	public static int defaultPaddingLeft = 0;
	public static int defaultPaddingRight = 0;
	/// <summary>
	/// Attribute strings split by ',' into groups, then ':' into key and value, then '*' into
	/// values: "size:20*30,b" has two groups.
	/// </summary>
	private static char[] AttributeSplit = { ',' };
	private static char[] AttributeKeySplit = { ':' };
	public static char[] AttributeValueSplit = { '*' };
	/// <summary>
	/// The font size for the run being measured; Format resets it from labelTemp, and each text
	/// node sets it from its fsize or the label.
	/// </summary>
	public static int fontSize = 0;
	/// <summary>
	/// Must be set before any Format call: it supplies the font, size and spacing used to measure
	/// text and space lines.
	/// </summary>
	public static UILabel labelTemp;
	/// <summary>
	/// 0 turns scaling off; otherwise an atlas sprite with no size attribute is made fontSize *
	/// spriteSizeScale tall, keeping its aspect ratio.
	/// </summary>
	public static float spriteSizeScale = 0f;
	public static float customSizeScale = 1f;
	public static HorizontalAlignment hAlign = HorizontalAlignment.Left;
	public static VerticalAlignment vAlign = VerticalAlignment.Bottom;
	/// <summary>
	/// The root from the latest Format call; CreateLine hands it to each new line.
	/// </summary>
	private static TextRootInfo root;
	public static UIWidget.Pivot pivot;
	/// <summary>
	/// 0 or less means no limit.
	/// </summary>
	public static int maxLine = 0;
	public static MaxLineCutType CutType = MaxLineCutType.NotAllow;
	
	/// <summary>
	/// Removes each bracketed run, non-greedily, so "[b]hi[/b]" becomes "hi"; null gives an empty
	/// string.
	/// </summary>
	public static string ReplaceBBCode(string str,string replacement = "")
	{
		if(str == null)
		{
			return string.Empty;
		}
		//删除 []或者[/] 中间的字符
		return System.Text.RegularExpressions.Regex.Replace(str, @"\[.*?\]|\[/\.*?\]", replacement);
	}

	/// <summary>
	/// Strips "color:" and the word characters after it, so "color:red,b" becomes ",b".
	/// </summary>
	public static string IgnoreBBCodeColor(string str)
	{
		if (str == null)
		{
			return string.Empty;
		}
		return System.Text.RegularExpressions.Regex.Replace(str, @"color:\w*", string.Empty);
	}

	/// <summary>
	/// Drops or replaces both bracket characters; unlike ReplaceMiddleBracket this cannot be
	/// undone.
	/// </summary>
	public static string ReplaceBBCodeBracket(string str,string replacement = "")
	{
		string result = str.Replace("[", replacement);
		result = result.Replace("]", replacement);
		return result;
	}

	/// <summary>
	/// Returns true when there is no limit or the content fits. Because RealLineCount includes
	/// nested lines, removing one line can free several. NotAllow and CutTop both drop lines from
	/// the top, but NotAllow reports false; CutBottom drops from the bottom. Layout ignores the
	/// result.
	/// </summary>
	private static bool CheckMaxLine(TextContentInfo content)
	{
		if (maxLine <= 0)
		{
			return true;
		}
		if (content == null)
		{
			return false;
		}
		if (content.RealLineCount >= maxLine)
		{
			switch (CutType)
			{
				case MaxLineCutType.NotAllow:
					while (content.RealLineCount > maxLine)
					{
						TextLineInfo line = content.lines[0];
						content.RemoveLine(line);
					}
					return false;
				case MaxLineCutType.CutTop:
					while (content.RealLineCount > maxLine)
					{
						// CutTop removes the top line each pass, so the newest lines stay.
						TextLineInfo line = content.lines[0];
						content.RemoveLine(line);
					}
					return true;
				case MaxLineCutType.CutBottom:
					while (content.RealLineCount > maxLine)
					{
						TextLineInfo line = content.lines[content.lines.Length - 1];
						content.RemoveLine(line);
					}
					return true;
			}
		}
		return true;
	}

	/// <summary>
	/// Places an already-built box into the root: on the current bottom or top line, or on a new
	/// line when newLine is set or the root has no lines yet.
	/// </summary>
	public static void Format(TextContentInfo subContent,TextRootInfo rootContent,bool back,bool newLine=false)
	{
		
		root = rootContent;
		TextLineInfo line = GetLine(rootContent,back);
		if (line == null || newLine)
		{
			line = CreateLine();
			line.root = rootContent;
		}
		if(line != null)
		{
			line.AddSymbol(subContent);
		}
		rootContent.AddLine(line,back);
	}

	/// <summary>
	/// Only the BBCode path returns a box (whatever ParseBBCodeNode yields); None and XML return
	/// null. With None, each "\n" in the string starts a new line.
	/// </summary>
	public static TextContentInfo Format(string str,TextRootInfo content,FormatType type,bool back = true)
	{

		root = content;
		fontSize = labelTemp.fontSize;
		switch(type)
		{
			case FormatType.BBCode:
				return FormatBBCode(str, content,back);
			case FormatType.None:
				FormatTextLine(str,(TextContentInfo)content,back);
				break;
			case FormatType.XML:
				FormatXML(str,content);
				break;
		}
		return null;
	}

	/// <summary>
	/// Aligns the root using the static alignments, then offsets it by the pivot so its position is
	/// the top-left corner. A centre pivot (0.5, 0.5) on a 200x100 root gives (-100, 50); a
	/// bottom-left pivot (0, 0) gives (0, 100).
	/// </summary>
	public static void Layout(TextRootInfo content)
	{
		CheckMaxLine(content);
		content.hAlign = hAlign;
		content.vAlign = vAlign;
		var po = NGUIMath.GetPivotOffset(pivot);

		var vec = Vector3.zero;
		vec.x -= Mathf.Lerp(0, content.borderWidth, po.x);
		vec.y += Mathf.Lerp( content.borderHeight,  0,po.y);
		content.position = vec;
		RepositionVariablePostion(content);
	}
	
	public static void FormatXML(string str,TextContentInfo content)
	{
		FormatTextLine("xml format coming soon...",content);
	}

	/// <summary>
	/// customData gets to replace shorthand symbols before bbsharp parses the text.
	/// </summary>
	public static TextContentInfo FormatBBCode(string str,TextContentInfo content, bool back)
	{
		if (customData != null)
		{
			str = customData.ReplaceSimpleSymbol(str);
		}
		bbsharp.BBCodeDocument doc = bbsharp.BBCodeDocument.Load(str, false);
		return ParseBBCodeNode(doc, content,back);
	}

	/// <summary>
	/// Escapes brackets in user text so they are not read as tags: "[x]" becomes "*&amp;x&amp;*",
	/// and RecoveryMiddleBracket turns it back when a label's info is read.
	/// </summary>
	public static string ReplaceMiddleBracket(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return str;
		}
		string result = str.Replace("[", "*&");
		result = result.Replace("]", "&*");
		return result;
	}

	public static string RecoveryMiddleBracket(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return str;
		}
		string result = str.Replace("*&", "[");
		result = result.Replace("&*", "]");
		return result;
	}
	/// <summary>
	/// Gives the lerp factor for vertical placement: Top 1, Mid 0.5, Bottom 0; Auto first takes the
	/// static vAlign.
	/// </summary>
	private static float GetTextOffset(VerticalAlignment align)
	{
		if (align == VerticalAlignment.Auto)
		{
			align = vAlign;
		}
		if (align == VerticalAlignment.Top)
		{
			return 1f;
		}
		if (align == VerticalAlignment.Mid)
		{
			return 0.5f;
		}
		return 0f;
	}

	/// <summary>
	/// Gives the lerp factor for horizontal placement: Left 0, Center 0.5, Right 1; Auto first
	/// takes the static hAlign.
	/// </summary>
	private static float GetTextOffset(HorizontalAlignment align)
	{
		if (align == HorizontalAlignment.Auto)
		{
			align = hAlign;
		}
		if (align == HorizontalAlignment.Left)
		{
			return 0f;
		}
		if (align == HorizontalAlignment.Right)
		{
			return 1f;
		}
		if (align == HorizontalAlignment.Center)
		{
			return 0.5f;
		}
		return 0f;
	}
	private static void RepositionVariablePostion(TextContentInfo content)
	{
		float wTextOffset = GetTextOffset(content.hAlign);
		float hTextOffset = GetTextOffset(content.vAlign);
		int width = content.width;
		int height = 0;
		float nX = 0f;
		float nY = 0f;
		float y = content.position.y;
		y -= content.paddingTop;
		bool isOnce = true;
		foreach (TextLineInfo line in content.lines)
		{
			width = Math.Max(width, line.width);
			height += line.height;
			float x = content.position.x + Mathf.Lerp(0, content.width - line.width, wTextOffset);
			if(wTextOffset == 0)
			{
				x += content.paddingLeft;
			}
			else if(wTextOffset == 1)
			{
				x -= content.paddingRight;
			}
			y -= line.borderHeight;
			TextBackgroundInfo bgInfo = null;			
			line.position = new Vector3(x, y);
			// Each symbol is raised inside its line by the height difference times the vertical
			// factor: a 20-high symbol in a 30-high line moves up 5 when centred. x then advances
			// by the symbol's border width plus spaceX.
			foreach (TextSymbolInfo info in line.symbols)
			{
				info.position = new Vector3(x, y ,0f);
				info.position.y += (line.borderHeight - info.borderHeight) * hTextOffset;
				if(info is TextBackgroundInfo)
				{
					bgInfo = (TextBackgroundInfo)info;
				}
				

				// A nested box's position is raised to its top edge and moved in by its margins.
				// The background that FormatBBCodeContent added just before it takes the box's
				// bottom-left corner. The box is then laid out recursively from that position.
				if(info is TextContentInfo)
				{
					TextContentInfo sub = (TextContentInfo)info;		
					info.position.y += sub.borderHeight;
					float swTextOffset = GetTextOffset(sub.hAlign);
					float shTextOffset = GetTextOffset(sub.vAlign);
					sub.position.x += sub.marginLeft;
					sub.position.y -= sub.marginTop;
					if (bgInfo != null)
					{
						bgInfo.position = sub.position;
						bgInfo.position.y -= sub.height;
						bgInfo = null;
					}
					RepositionVariablePostion(sub);
				}
				x += info.borderWidth + line.spaceX;
			}
			if(isOnce)
			{
				isOnce = false;
				nX = x;
				nY = y;
			}
		}
	}

	/// <summary>
	/// Dispatches on the tag name. "t" only recurses, since its attributes are read later by the
	/// spans beneath it. "p" opens a box on a new line and "c" one inline. The document root and
	/// unknown tags recurse into their children and return the last child's result, so a non-null
	/// return needs a "p" or "c" somewhere.
	/// </summary>
	private static TextContentInfo ParseBBCodeNode(bbsharp.BBCodeNode node, TextContentInfo content, bool back = true)
	{
		TextContentInfo subContent = null;
		switch (node.TagName)
		{
			case Text_TagName:
				FormatTextLine(node, content, back);
				break;
			case Text_Attribute_TagName:
				foreach (bbsharp.BBCodeNode child in node.Children)
				{				
					ParseBBCodeNode(child, content,back);					
				}
				break;
			case Extern_TagName:
				FormatExternSymbol(node, content,back);
				break;
			case Paragraph_TagName:
				subContent = FormatBBCodeContent(node, content, back,true);
				break;
			case Span_TagName:
				subContent = FormatBBCodeContent(node, content, back);
				break;
			case Image_TagName:
				FormatSpriteLine(node, content,back);
				break;
			case Custom_TagName:
				FormatCustomLine(node, content,back);
				break;
			default:
				foreach (bbsharp.BBCodeNode child in node.Children)
				{
					subContent = ParseBBCodeNode(child, content,back);
					
				}
				break;
		}
		return subContent;
	}

	/// <summary>
	/// Shorthand with '*'-separated values: one value sets all four sides; two set left/right then
	/// top/bottom ("margin:4*2" gives 4 and 2); three set left, top/bottom, right; four or more set
	/// left, top, right, bottom. A value that fails to parse writes 0 through TryParse's out
	/// argument, replacing the default.
	/// </summary>
	private static void ParseBBCodeLayout(Dictionary<string, NodeAttribute> attrs, ref int marginLeft, ref int marginRight, ref int marginTop, ref int marginBottom, ref int paddingLeft, ref int paddingRight, ref int paddingTop, ref int paddingBottom)
	{
		string[] values;
		if (attrs.ContainsKey(Margin_Attribute))
		{
			values = attrs[Margin_Attribute].values;
			if (values.Length == 1)
			{
				if (int.TryParse(values[0], out marginLeft))
				{
					marginRight = marginLeft;
					marginBottom = marginLeft;
					marginTop = marginLeft;
				}
			}
			if (values.Length == 2)
			{
				if (int.TryParse(values[0], out marginLeft))
				{
					marginRight = marginLeft;
				}
				if(marginLeft == 0)
				{
					int.TryParse(values[0], out marginLeft);
				}
				if (int.TryParse(values[1], out marginTop))
				{
					marginBottom = marginTop;
				}
			}
			if (values.Length == 3)
			{
				int.TryParse(values[0], out marginLeft);
				if (int.TryParse(values[1], out marginTop))
				{
					marginBottom = marginTop;
				}
				int.TryParse(values[2], out marginRight);
			}
			if (values.Length > 3)
			{
				int.TryParse(values[0], out marginLeft);
				int.TryParse(values[1], out marginTop);
				int.TryParse(values[2], out marginRight);
				int.TryParse(values[3], out marginBottom);
			}
		}
		if (attrs.ContainsKey(Padding_Attribute))
		{
			values = attrs[Padding_Attribute].values;
			if (values.Length == 1)
			{
				if (int.TryParse(values[0], out paddingLeft))
				{
					paddingRight = paddingLeft;
					paddingBottom = paddingLeft;
					paddingTop = paddingLeft;
				}
			}
			if (values.Length == 2)
			{
				if (int.TryParse(values[0], out paddingLeft))
				{
					paddingRight = paddingLeft;
				}
				if (int.TryParse(values[1], out paddingTop))
				{
					paddingBottom = paddingTop;
				}
			}
			if (values.Length == 3)
			{
				int.TryParse(values[0], out paddingLeft);
				if (int.TryParse(values[1], out paddingTop))
				{
					paddingBottom = paddingTop;
				}
				int.TryParse(values[2], out paddingRight);
			}
			if (values.Length > 3)
			{
				int.TryParse(values[0], out paddingLeft);
				int.TryParse(values[1], out paddingTop);
				int.TryParse(values[2], out paddingRight);
				int.TryParse(values[3], out paddingBottom);
			}
		}
	}

	/// <summary>
	/// An unknown value falls back to Simple; with no "type" attribute the caller's default is kept
	/// (Sliced for backgrounds, Simple for img).
	/// </summary>
	private static void ParseSpriteAttribute(Dictionary<string, NodeAttribute> attrs, ref UIBasicSprite.Type type)
	{
		if (attrs.ContainsKey(SpriteType_Attribute))
		{
			string v = attrs[SpriteType_Attribute].value;
			switch (v)
			{
				case SpriteType_Simple_Value:
					type = UIBasicSprite.Type.Simple;
					break;
				case SpriteType_Sliced_Value:
					type = UIBasicSprite.Type.Sliced;
					break;
				case SpriteType_Tiled_Value:
					type = UIBasicSprite.Type.Tiled;
					break;
				case SpriteType_Filled_Value:
					type = UIBasicSprite.Type.Filled;
					break;
				case SpriteType_Advanced_Value:
					type = UIBasicSprite.Type.Advanced;
					break;
				default:
					type = UIBasicSprite.Type.Simple;
					break;
			}
		}
	}

	/// <summary>
	/// "size:32" gives 32x32 and "size:0.5*40" gives 0.5 by 40; negatives become 0. With two
	/// values, height comes from the second, and TryParse sets it to 0 if that value does not
	/// parse. Values up to 1 are treated as fractions only by FormatBBCodeContent.
	/// </summary>
	private static void ParseBBCodeSize(Dictionary<string, NodeAttribute> attrs, ref float width, ref float height)
	{

		if (attrs.ContainsKey(Size_Attribute))
		{
			string[] values = attrs[Size_Attribute].values;
			if (values.Length > 0)
			{
				if (values.Length >= 2)
				{
					if (float.TryParse(values[0], out width))
					{
						if (width <= 0)
						{
							width = 0;
						}
						if (height == 0)
						{
							height = width;
						}
					}
					if (float.TryParse(values[1], out height))
					{
						if (height <= 0)
						{
							height = 0;
						}
					}
					return;
				}

				if (float.TryParse(values[0], out width))
				{
					if (width <= 0)
					{
						width = 0;
					}
					height = width;
				}
			}
		}
	}

	private static Dictionary<string, NodeAttribute> ParseNodeAttribute(string attribute)
	{
		string firstKey = null;
		return ParseNodeAttribute(attribute, ref firstKey);
	}

	/// <summary>
	/// firstKey gets the first non-empty key, which the sprite, custom and extern helpers use as
	/// the symbol name: in "smile,size:20", firstKey is "smile".
	/// </summary>
	private static Dictionary<string, NodeAttribute> ParseNodeAttribute(string attribute, ref  string firstKey)
	{
		Dictionary<string, NodeAttribute> attr = new Dictionary<string, NodeAttribute>();
		if (!string.IsNullOrEmpty(attribute))
		{
			string[] groups = attribute.Split(AttributeSplit);
			foreach (string group in groups)
			{
				string[] eqs = group.Split(AttributeKeySplit);
				if (eqs.Length >= 1)
				{
					NodeAttribute nAttr = new NodeAttribute();
					nAttr.key = eqs[0];
					nAttr.value = nAttr.key;
					if (eqs.Length >= 2) 
					{ 
						nAttr.value = eqs[1];
						nAttr.values = nAttr.value.Split(AttributeValueSplit);
					}
					Util.TryAddValue<string, NodeAttribute>(attr, nAttr.key, nAttr);
					if(string.IsNullOrEmpty(firstKey))
					{
						firstKey = nAttr.key;
					}
				}
			}
		}
		return attr;
	}
	/// <summary>
	/// bg takes the attribute's value as the background sprite name; unrecognised alignment words
	/// become Auto.
	/// </summary>
	private static void TextBBCodeContentAttribute(Dictionary<string, NodeAttribute> attrs,ref string bg,ref HorizontalAlignment hAlign, ref VerticalAlignment vAlign)
	{
		if (attrs.ContainsKey(Bg_Attribute))
		{
			bg = attrs[Bg_Attribute].value;
		}
		if (attrs.ContainsKey(Valign_Attribute))
		{
			string v = attrs[Valign_Attribute].value;
			switch (v)
			{
				case Valign_Top_Value:
					vAlign = VerticalAlignment.Top;
					break;
				case Valign_Mid_Value:
					vAlign = VerticalAlignment.Mid;
					break;
				case Valign_Bottom_Value:
					vAlign = VerticalAlignment.Bottom;
					break;
				default:
					vAlign = VerticalAlignment.Auto;
					break;
			}
		}
		if (attrs.ContainsKey(Halign_Attribute))
		{
			string v = attrs[Halign_Attribute].value;
			switch (v)
			{
				case Halign_Left_Value:
					hAlign = HorizontalAlignment.Left;
					break;
				case Halign_Center_Value:
					hAlign = HorizontalAlignment.Center;
					break;
				case Halign_Right_Value:
					hAlign = HorizontalAlignment.Right;
					break;
				default:
					hAlign = HorizontalAlignment.Auto;
					break;
			}
		}
	}
	/// <summary>
	/// Sets url only while it is still empty, so when a text span walks its "t" ancestors nearest
	/// first, the nearest url wins.
	/// </summary>
	private static void ParseBBCodeURL(Dictionary<string, NodeAttribute> attrs, ref string url)
	{
		
		if (attrs.ContainsKey(Url_Attribute))
		{
			if (string.IsNullOrEmpty(url))
			{ 
				url = attrs[Url_Attribute].value;
			}			
		}
	}
	/// <summary>
	/// Each style is set only if no nearer ancestor has set it. The flags check only that the key
	/// is present, so "b" alone turns bold on. A failed fsize parse leaves 0, letting a farther
	/// ancestor still supply one.
	/// </summary>
	private static void ParseLabelBBCodeAttribute(Dictionary<string, NodeAttribute> attrs, ref string url, ref string color, ref bool b, ref bool u, ref bool s,ref bool sup,ref bool sub, ref bool i, ref int fontSize)
	{
		ParseBBCodeURL(attrs, ref url);
		if (attrs.ContainsKey(Color_Attribute) && color == null)
		{
			color = attrs[Color_Attribute].value;
		}
		if (attrs.ContainsKey(B_Attribute) && !b)
		{
			b = true;
		}
		if (attrs.ContainsKey(U_Attribute) && !u)
		{
			u = true;
		}
		if (attrs.ContainsKey(S_Attribute) && !s)
		{
			s = true;
		}
		if (attrs.ContainsKey(Sub_Attribute) && !sub)
		{
			sub = true;
		}
		if (attrs.ContainsKey(Sup_Attribute) && !sup)
		{
			sup = true;
		}
		if (attrs.ContainsKey(I_Attribute) && !i)
		{
			i = true;
		}
		if (attrs.ContainsKey(FontSize_Attribute) && fontSize == 0)
		{
			int.TryParse(attrs[FontSize_Attribute].value, out fontSize);
		}
	}
	/// <summary>
	/// back selects the last line, otherwise the first; an empty box gives null.
	/// </summary>
	private static TextLineInfo GetLine(TextContentInfo contentInfo, bool back)
	{
		TextLineInfo line = null;

		int lineIndex = back ? contentInfo.LineCount - 1 : 0;
		line = contentInfo.GetLine(lineIndex);
		return line;
	}
	/// <summary>
	/// The new line is not yet in any box; each caller adds it with AddLine after placing a symbol.
	/// </summary>
	private static TextLineInfo CreateLine()
	{
		 TextLineInfo line = new TextLineInfo();
		 line.spaceX = labelTemp.spacingX;
		 line.spaceY = labelTemp.spacingY;
		 line.root = root;
		return line;
	}

	/// <summary>
	/// Loads labelTemp's settings into NGUIText's shared state, which FormatTextLine then partly
	/// overrides before measuring.
	/// </summary>
	private static void UpdateNGUIText(bool all = true)
	{
		labelTemp.UpdateNGUIText();
		labelTemp.transform.localScale = Vector3.zero;
		if(all)
		{
		}

		if (Application.isPlaying)
		{
		}
	}

	/// <summary>
	/// The first attribute key names the symbol. Height comes from the size attribute or
	/// customData, is scaled by customSizeScale, and width follows customData's aspect ratio, so an
	/// explicit width is not kept. For a 40x20 entry with no size and a scale of 1.5, the result is
	/// 30 high and 60 wide.
	/// </summary>
	private static void FormatCustomLine(bbsharp.BBCodeNode node,TextContentInfo contentInfo,bool back = true, bool newLine = false)
	{
		if(customData != null)
		{
			
			string firstKey = null;
			Dictionary<string, NodeAttribute> attrs = ParseNodeAttribute(node.Attribute, ref firstKey);
			if (string.IsNullOrEmpty(firstKey)) 
			{
				return;
			}
			string info = firstKey;
			Vector2 vec = customData.GetSize(info);
			float width = 0f;
			float height = 0f;
			string url = null;
			ParseBBCodeSize(attrs, ref width, ref height);
			ParseBBCodeURL(attrs, ref url);
			TextLineInfo line = GetLine(contentInfo,back);
			if (line == null || newLine)
			{
				line = CreateLine();
			}
			if (line == null)
			{
				return;
			}
			int w = Mathf.RoundToInt(width);
			int h = Mathf.RoundToInt(height);
			int iw = Mathf.RoundToInt(vec.x);
			int ih = Mathf.RoundToInt(vec.y);
			if(w == 0)
			{
				w = iw;			
			}
			if(h == 0)
			{
				h = ih;			
			}
			float sRatio = (float)iw / (float)ih;
			h = Mathf.RoundToInt(h * customSizeScale);
			w = Mathf.RoundToInt(h* sRatio);
			if(w >= contentInfo.MaxContentWidth)
			{
				w = contentInfo.MaxContentWidth - labelTemp.spacingX;
			}
			// The height check adds h below all current lines even when the symbol would join the
			// current one; if that overflows, the symbol is dropped.
			if (contentInfo.MaxContentHeight < contentInfo.contentHeight + h + labelTemp.spacingY)
			{
				return;
			}
			// When a symbol does not fit the rest of the line, it recurses with newLine=true.
			if (line.width + w + labelTemp.spacingX > contentInfo.MaxContentWidth)
			{
				// On the fresh line the width is at most MaxContentWidth minus spacing, so this
				// second call does not wrap again.
				FormatCustomLine(node, contentInfo, back, true);
			}
			else
			{
				CustomSymbolInfo temp = new CustomSymbolInfo();
				temp.info = info;
				temp.width = w;
				temp.height = h;
				line.AddSymbol(temp);
				contentInfo.AddLine(line, back);
			}
		}
	}


	/// <summary>
	/// Returns the first data set in array order that reports having the key, or null.
	/// </summary>
	private static BaseTextRichSymbolData FindExternSymbol(string key)
	{
		if (externSymbolDatas == null)
			return null;

		foreach (BaseTextRichSymbolData data in externSymbolDatas)
		{
			if(data != null)
			{
				if (data.HasSymbol(key))
				{
					return data;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Like FormatCustomLine, but an explicit width and height are kept separately with no
	/// aspect-ratio step, and the url is stored on the symbol; the symbol is dropped when no data
	/// set knows the key.
	/// </summary>
	private static void FormatExternSymbol(bbsharp.BBCodeNode node, TextContentInfo contentInfo, bool back = true, bool newLine = false)
	{ 
		string firstKey = null;
		Dictionary<string, NodeAttribute> attrs = ParseNodeAttribute(node.Attribute, ref firstKey);
		if (string.IsNullOrEmpty(firstKey))
		{
			return;
		}
		if (externSymbolDatas == null)
			return;

		string info = firstKey;
		BaseTextRichSymbolData symData = FindExternSymbol(info);
		if (symData == null)
			return;

		Vector2 vec = symData.GetSize(info);

		float width = 0f;
		float height = 0f;
		string url = null;
		ParseBBCodeURL(attrs, ref url);
		ParseBBCodeSize(attrs, ref width, ref height);

		TextLineInfo line = GetLine(contentInfo, back);
		if (line == null || newLine)
		{
			line = CreateLine();
		}
		if (line == null)
		{
			return;
		}

		if(width == 0f)
		{
			width  = Mathf.RoundToInt(vec.x);
		}

		if(height == 0f)
		{
			height = Mathf.RoundToInt(vec.y);
		}

		if (width >= contentInfo.MaxContentWidth)
		{
			width = contentInfo.MaxContentWidth - labelTemp.spacingX;
		}
		if (contentInfo.MaxContentHeight < contentInfo.contentHeight + height + labelTemp.spacingY)
		{
			return;
		}
		if (line.width + width + labelTemp.spacingX > contentInfo.MaxContentWidth)
		{
			FormatExternSymbol(node, contentInfo, back, true);
		}
		else
		{
			ExternSymbolInfo temp = new ExternSymbolInfo();
			temp.symbolData = symData;
			temp.info = info;
			temp.width = Mathf.RoundToInt(width);
			temp.url = url;
			temp.height = Mathf.RoundToInt(height);
			line.AddSymbol(temp);
			contentInfo.AddLine(line, back);
		}
	}
	
	/// <summary>
	/// Needs at least one attribute, whose key is the sprite name. With an atlas hit, missing sides
	/// take the sprite's size, and spriteSizeScale can resize a sprite that has no size attribute:
	/// font 20, scale 1.2 and a 30x15 sprite give 24 high and 48 wide. Without a hit, only the size
	/// attribute gives its size.
	/// </summary>
	private static void FormatSpriteLine(bbsharp.BBCodeNode node, TextContentInfo contentInfo, bool back = true, bool newLine = false)
	{

		float width = 0f;
		float height = 0f;
		string url = null;
		UIBasicSprite.Type type = UIBasicSprite.Type.Simple;

		string firstKey = null;
		Dictionary<string, NodeAttribute> attrs = ParseNodeAttribute(node.Attribute, ref firstKey);
		if (attrs.Count <= 0)
		{
			return;
		}
		TextLineInfo line = GetLine(contentInfo, back);
		if (line == null || newLine)
		{
			line = CreateLine();
		}
		if(line == null)
		{
			return;
		}
		ParseBBCodeSize(attrs, ref width, ref height);
		ParseBBCodeURL(attrs, ref url);
		ParseSpriteAttribute(attrs, ref type);
		string info = firstKey;
		bool isUISprite = false;
		int w = Mathf.RoundToInt(width);
		int h = Mathf.RoundToInt(height);
		if (atlas != null)
		{
			UISpriteData s = atlas.GetSprite(info);
			if (s != null)
			{
				isUISprite = true;
				float ratio = (float)s.width / (float)s.height;
				if (w == 0)
				{
					w = s.width;
				}
				if (h == 0)
				{
					h = s.height;
				}
				if (spriteSizeScale != 0f)
				{
					if (width == 0f && height == 0f)
					{
						h = Mathf.RoundToInt(labelTemp.fontSize * spriteSizeScale);
						w = Mathf.RoundToInt(h * ratio);
					}
				}
			}
		}
		
		if (w >= contentInfo.MaxContentWidth)
		{
			w = contentInfo.MaxContentWidth - labelTemp.spacingX;
		}
		if (contentInfo.MaxContentHeight < contentInfo.contentHeight + h + labelTemp.spacingY)
		{
			return;
		}
		if (line.width + w + labelTemp.spacingX > contentInfo.MaxContentWidth)
		{
			FormatSpriteLine(node, contentInfo, back, true);
		}
		else
		{
			SpriteSymbolInfo temp = isUISprite ? new SpriteSymbolInfo() : new TextureSymbolInfo();
			temp.info = info;
			temp.spriteType = type;
			temp.width = w;
			temp.height = h;
			line.AddSymbol(temp);
			contentInfo.AddLine(line, back);			
		}
	}

	
	/// <summary>
	/// Builds a nested box from a "p" or "c" tag. Size values in (0, 1] are fractions: width of
	/// MaxContentWidth, height of MaxHeight, so "size:0.5" with a content width of 300 gives 150. A
	/// missing width fills what is left of the current line, and a missing height fills what is
	/// left of the content height.
	/// </summary>
	private static TextContentInfo FormatBBCodeContent(bbsharp.BBCodeNode node, TextContentInfo contentInfo, bool back = true,bool newLine = false)
	{
		
		TextLineInfo line = GetLine(contentInfo,back);
		if(line == null || newLine)
		{
			line = CreateLine();
		}
		if(line == null)
		{
			return null;
		}
		float width = 0f;
		float height = 0f;
		Dictionary<string, NodeAttribute> attrs = ParseNodeAttribute(node.Attribute);
		ParseBBCodeSize(attrs, ref width, ref height);
		if (width <= 1f && width > 0f)
		{
			width = contentInfo.MaxContentWidth * width;
		}
		if (height <= 1f && height > 0f)
		{
			height = contentInfo.MaxHeight * height;
		}
		int w = Mathf.RoundToInt(width);
		int h = Mathf.RoundToInt(height);
		if (w == 0)
		{
			w = contentInfo.MaxContentWidth - line.borderWidth;
		}
		else if(w > contentInfo.MaxContentWidth)
		{
			w = contentInfo.MaxContentWidth;
		}
		if (h == 0)
		{
			h = contentInfo.MaxContentHeight - line.borderHeight;
		}
		else if(h > contentInfo.MaxContentHeight)
		{
			 h= contentInfo.MaxContentHeight;
		}

		int mLeft = defaultMarginLeft;
		int mRight = defaultMarginRight;
		int mTop = defaultMarginTop;
		int mBottom = defaultMarginBottom;
		int pLeft = defaultPaddingLeft;
		int pRight = defaultPaddingRight;
		int pTop = defaultPaddingTop;
		int pBottom = defaultPaddingBottom;
		
		ParseBBCodeLayout(attrs, ref mLeft, ref mRight, ref mTop, ref mBottom, ref pLeft, ref pRight, ref pTop, ref pBottom);
		
		int contentWidth = w - mLeft - mRight;
		int contentHeight = h - mTop - mBottom;
		// If the box leaves no more than one font size of room after its margins, it retries on a
		// fresh line; on a line that is still empty it goes in as it is.
		if (contentWidth <= labelTemp.fontSize && line.symbols.Length != 0)
		{
			return FormatBBCodeContent(node, contentInfo, back,true);
		}
		// A box taller than the parent's content area is dropped and null returned.
		if(contentInfo.MaxContentHeight < h)
		{
			return null;
		}
		TextContentInfo content = new TextContentInfo();
		content.marginLeft = mLeft;
		content.marginRight = mRight;
		content.marginTop = mTop;
		content.marginBottom = mBottom;
		content.paddingLeft = pLeft;
		content.paddingRight = pRight;
		content.paddingTop = pTop;
		content.paddingBottom = pBottom;
		// The inner limits are the box size minus margins; a fixed size of 0 (no size attribute)
		// lets the box shrink to fit its children.
		content.MaxWidth = contentWidth;
		content.MaxHeight = contentHeight; 
		content.fixedWidth = Mathf.RoundToInt(width);
		content.fixedHeight = Mathf.RoundToInt(height);

		// Children are always appended at the bottom of the new box, whatever back is for the
		// outer call.
		foreach (bbsharp.BBCodeNode child in node.Children)
		{
			ParseBBCodeNode(child, content,true);
		}
		string bg = null;
		HorizontalAlignment hAlign = HorizontalAlignment.Auto;
		VerticalAlignment vAlign = VerticalAlignment.Auto;
		TextBBCodeContentAttribute(attrs, ref bg, ref hAlign,ref vAlign);
		content.hAlign = hAlign;
		content.vAlign = vAlign;
		// The background goes on the same line just before the box and is sized from the box after
		// its children are parsed. The "f" key in the attributes makes it draw in front.
		if (bg != null)
		{
			UIBasicSprite.Type type = UIBasicSprite.Type.Sliced;
			ParseSpriteAttribute(attrs, ref type);
			string url = null;
			ParseBBCodeURL(attrs, ref url);
			TextBackgroundInfo temp = new TextBackgroundInfo();
			temp.info = bg;
			line.AddSymbol(temp);
			temp.spriteType = type;
			temp.width = content.width;
			temp.height = content.height;
			temp.position = content.position;
			temp.url = url;
			if (attrs.ContainsKey(Bg_Foreground_Value))
			{
				temp.foreground = true;
			}
		}
		line.AddSymbol(content);
		contentInfo.AddLine(line, back);
		return content;
		
	}

	/// <summary>
	/// Collects every ancestor with the tag, nearest first: a span in t(a) inside t(b) gives [a,
	/// b].
	/// </summary>
	private static List<bbsharp.BBCodeNode> GetParentNode(bbsharp.BBCodeNode node, string tagName)
	{
		List<bbsharp.BBCodeNode> lst = new List<bbsharp.BBCodeNode>();
		if (node.Parent == null)
		{
			return lst;
		}
		if (node.Parent.TagName == tagName)
		{
			lst.Add(node.Parent);
		}
		lst.AddRange(GetParentNode(node.Parent, tagName));
		return lst;
	}

	/// <summary>
	/// Text is the first child's text, or the node itself. Styles come from every "t" ancestor,
	/// nearest first. The static fontSize is set before measuring, because the string overload
	/// reads it; the styles are copied onto each resulting run afterwards, and UpdateLabel builds
	/// its tags.
	/// </summary>
	private static void FormatTextLine(bbsharp.BBCodeNode node, TextContentInfo contentInfo,bool back = true, bool newLine = false, int index = 0)
	{
		string info =string.Empty;
		if (node.Children.Length > 0)
		{
			info = node.Children[0].ToString();
		}
		else
		{
			info = node.ToString();
		}

		string url = null;
		string color = null;
		bool b = false;
		bool u = false;
		bool s = false;
		bool sup = false;
		bool sub = false;
		bool i = false;
		int fontSize = 0;
		List<bbsharp.BBCodeNode> lst = GetParentNode(node, Text_Attribute_TagName);
		foreach (bbsharp.BBCodeNode c in lst)
		{
			Dictionary<string, NodeAttribute> attrs = ParseNodeAttribute(c.Attribute);
			ParseLabelBBCodeAttribute(attrs, ref url, ref color, ref b, ref u, ref s, ref sup, ref sub, ref i, ref fontSize);
		}
		if (fontSize == 0)
		{
			fontSize = labelTemp.fontSize;
		}
		RichTextFormat.fontSize = fontSize;
		List<LabelSymbolInfo> lst2= FormatTextLine(info, contentInfo,back,newLine, index);
		foreach(LabelSymbolInfo sym in lst2)
		{
			sym.url = url;
			sym.color = color;

			sym.b = b;

			sym.u = u;

			sym.s = s;

			sym.sup = sup;

			sym.sub = sub;

			sym.i = i;

			sym.fontSize = fontSize;
			sym.UpdateLabel();
		}		
	}


	/// <summary>
	/// Splits at the first "\n": the text before it stays on the current line and the rest starts a
	/// new one. Text without a break is measured against the width left on the line; the part that
	/// fits becomes one LabelSymbolInfo, and the remainder recurses onto a new line. Returns every
	/// run created, in order.
	/// </summary>
	private static List<LabelSymbolInfo> FormatTextLine(string str, TextContentInfo contentInfo, bool back = true, bool newLine = false, int index = 0)
	{
		List<LabelSymbolInfo> lst = new List<LabelSymbolInfo>();
		LabelSymbolInfo temp = new LabelSymbolInfo();

		// The index is relative to the string of the calling invocation, so offsets are not added
		// up across several wraps.
		temp.startIndex = index;
		TextLineInfo line = GetLine(contentInfo, back);
		if(line == null || newLine)
		{
			line = CreateLine();
		}
		
		if (line == null)
		{
			return lst;
		}
		if (!string.IsNullOrEmpty(str))
		{
			int n = str.IndexOf("\n");
			if (n == 0)
			{
				lst.AddRange(FormatTextLine(str.Substring(n + 1, str.Length - n - 1), contentInfo, back, true, 0));						
			}
			else if (n > 0)
			{
				lst.AddRange(FormatTextLine(str.Substring(0, n),contentInfo,back,newLine,0));								
				lst.AddRange(FormatTextLine(str.Substring(n + 1, str.Length - n - 1), contentInfo, back, true,n+1));				
			}
			else
			{
				UpdateNGUIText(true);
				NGUIText.fontSize = fontSize;
				NGUIText.regionWidth = contentInfo.MaxContentWidth - line.width;
				NGUIText.regionHeight = fontSize + labelTemp.spacingY;
				// When even one line of text is taller than the content area, nothing is added.
				if (contentInfo.MaxContentHeight < (NGUIText.regionHeight)) 
				{
					return lst;
				}
				NGUIText.Update(false);


				string movedStr;
				bool needCollect;
				// movedStr receives the part of str that fits the one-line region; the rest is
				// taken as everything after movedStr.Length.
				needCollect = NGUIText.WrapText(str, out movedStr, false);
				UpdateNGUIText(true);
				NGUIText.fontSize = fontSize;
				NGUIText.regionWidth = contentInfo.MaxContentWidth - line.width;
				NGUIText.regionHeight = fontSize + labelTemp.spacingY;
				if (string.IsNullOrEmpty(movedStr) && line.symbols.Length == 0)
				{
					// Nothing fits a fresh line: at least one character goes on it.
					movedStr = str.Substring(0, 1);
					needCollect = str.Length == 1;
				}
				if (!string.IsNullOrEmpty(movedStr))
				{
					NGUIText.dynamicFont = labelTemp.trueTypeFont;
					Vector2 vec = NGUIText.CalculatePrintedSize(movedStr);
					temp.width = Mathf.RoundToInt(vec.x);
					temp.height = Mathf.RoundToInt(vec.y);
					temp.spaceX = labelTemp.spacingX;
					temp.spaceY = labelTemp.spacingY;
					temp.fontSize = fontSize;
					temp.info = movedStr;

					// With needCollect true no remainder pass runs; otherwise the text after
					// movedStr continues on a new line.
					if (needCollect)
					{
						if (str != string.Empty)
						{
							line.AddSymbol(temp);
							contentInfo.AddLine(line,back);
							lst.Add(temp);

						}
					}
					else
					{
						line.AddSymbol(temp);
						contentInfo.AddLine(line,back);
						lst.Add(temp);
						lst.AddRange(FormatTextLine(str.Substring(movedStr.Length, str.Length - movedStr.Length), contentInfo, back, true, movedStr.Length));
					}
				}
				else
				{
					// Nothing fits beside the existing symbols, so the whole string moves to a new
					// line.
					lst.AddRange(FormatTextLine(str.Substring(movedStr.Length, str.Length - movedStr.Length), contentInfo, back, true, movedStr.Length));
				}
			}
		}
		else
		{
			// An empty string, such as what follows a trailing "\n", still registers its line;
			// with newLine set that is a fresh empty line, and later text appended at the back
			// starts there.
			contentInfo.AddLine(line,back);
		}
		return lst;
	}
}

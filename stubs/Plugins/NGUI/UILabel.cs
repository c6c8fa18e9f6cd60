// Stand-in for the NGUI package: UILabel, a text widget. It keeps its text and text settings;
// sizes that NGUI measures from the font come from NGUIText's simple metrics.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Outline8,
    }

    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] Effect mEffectStyle = Effect.None;
    [SerializeField] Color mEffectColor = Color.black;
    [SerializeField] Color mGradientTop = Color.white;
    [SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
    [SerializeField] int mSpacingX = 0;
    [SerializeField] int mSpacingY = 0;
    [SerializeField] Font mTrueTypeFont;

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = "";
            if (mText == value) return;
            mText = value;
            ProcessIfResizing();
            MarkAsChanged();
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set
        {
            value = Mathf.Clamp(value, 0, 256);
            if (mFontSize == value) return;
            mFontSize = value;
            ProcessIfResizing();
            MarkAsChanged();
        }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set
        {
            if (mOverflow == value) return;
            mOverflow = value;
            ProcessIfResizing();
            MarkAsChanged();
        }
    }

    public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
    public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; } }
    public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; } }

    public int spacingX
    {
        get { return mSpacingX; }
        // Changing the spacing does not mark the label as changed in this stub, unlike NGUI, which
        // calls MarkAsChanged.
        set { if (mSpacingX != value) { mSpacingX = value; ProcessIfResizing(); } }
    }

    public int spacingY
    {
        get { return mSpacingY; }
        set { if (mSpacingY != value) { mSpacingY = value; ProcessIfResizing(); } }
    }

    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }

    void ProcessIfResizing()
    {
        if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ProcessText();
    }

    /// <summary>
    /// Measures the text: a label that resizes freely takes the printed width and height, one that
    /// resizes its height takes the height of the text wrapped to its width.
    /// </summary>
    public void ProcessText()
    {
        UpdateNGUIText();
        if (mOverflow == Overflow.ResizeFreely)
        {
            NGUIText.rectWidth = NGUIText.regionWidth = 1000000;
            NGUIText.rectHeight = NGUIText.regionHeight = 1000000;
        }
        else if (mOverflow == Overflow.ResizeHeight)
        {
            NGUIText.rectHeight = NGUIText.regionHeight = 1000000;
        }
        string wrapped;
        NGUIText.WrapText(mText, out wrapped, true);
        Vector2 size = NGUIText.CalculatePrintedSize(wrapped);
        int w = Mathf.Max(2, Mathf.CeilToInt(size.x));
        int h = Mathf.Max(2, Mathf.CeilToInt(size.y));
        // Only ResizeFreely and ResizeHeight change the size here. A ShrinkContent label keeps its
        // font size in this stub, whereas NGUI's ProcessText lowers the printed size until the
        // text fits.
        if (mOverflow == Overflow.ResizeFreely)
        {
            mWidth = w;
            mHeight = h;
        }
        else if (mOverflow == Overflow.ResizeHeight)
        {
            mHeight = h;
        }
    }

    /// <summary>Puts this label's settings into NGUIText's shared state.</summary>
    public void UpdateNGUIText()
    {
        NGUIText.fontSize = mFontSize;
        NGUIText.spacingX = mSpacingX;
        NGUIText.spacingY = mSpacingY;
        NGUIText.dynamicFont = mTrueTypeFont;
        NGUIText.rectWidth = mWidth;
        NGUIText.rectHeight = mHeight;
        NGUIText.regionWidth = Mathf.RoundToInt(mWidth * (mDrawRegion.z - mDrawRegion.x));
        NGUIText.regionHeight = Mathf.RoundToInt(mHeight * (mDrawRegion.w - mDrawRegion.y));
        NGUIText.Update(false);
    }
}

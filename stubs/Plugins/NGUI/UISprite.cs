// Stand-in for the NGUI package: UISprite, a widget showing a sprite of an atlas by name.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (value == null) value = "";
            if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); }
        }
    }

    /// <summary>
    /// Resets the scale; a Simple or Filled sprite also takes the size of its atlas sprite
    /// (with padding) when the atlas has it.
    /// </summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mType != Type.Simple && mType != Type.Filled) return;
        UISpriteData sp = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (sp == null) return;
        width = sp.width + sp.paddingLeft + sp.paddingRight;
        height = sp.height + sp.paddingTop + sp.paddingBottom;
    }
}

/*
 * Renders marked-up text as an NGUI widget, creating scene objects only for the pieces that are
 * currently visible. Text enters through the text setter or ApplyString, which append or prepend
 * it to the stored mText. UpdateRichFormat copies this widget's settings into RichTextFormat's
 * static fields, and Format then adds the result to the content tree. LayoutContent positions the
 * tree and sets a flag so that the next OnUpdate draws. Drawing first returns the objects of lines
 * that have left the scroll view's clip to the pool, then spawns labels, sprites, textures and
 * custom or extern symbols for the visible ones. Clicks on symbols that carry a url reach
 * OnURLClickAction.
 */
using System.Collections.Generic;
using System;
using PathologicalGames;
using UnityEngine;

public class UIRichTextAdvanced : UIWidget
{
    public enum FloatType
    {
        Right,
        Left
    }

    /// <summary>
    /// Added to each spawned symbol object. NGUI's OnClick message passes the stored url to the
    /// owning widget, and a null data value makes the click do nothing.
    /// </summary>
    public class TextInfoClick : MonoBehaviour
    {
        public string data = null;
        public UIRichTextAdvanced richText = null;

        /// <summary>
        /// Reuses the component already on a pooled object, so repeated spawns never stack
        /// duplicate handlers.
        /// </summary>
        public static TextInfoClick Get(GameObject go)
        {
            TextInfoClick getor = go.GetComponent<TextInfoClick>();
            if (getor == null)
                getor = go.AddComponent<TextInfoClick>();
            return getor;
        }

        void OnClick()
        {
            if (data != null)
            {
                richText.LinkClickHandler(data);
            }
        }
    }

    [SerializeField, HideInInspector]
    RichTextFormat.Overflow mOverflow;

    [HideInInspector]


    [SerializeField]
    string mText = string.Empty;
    [SerializeField, HideInInspector]
    RichTextFormat.HorizontalAlignment hAlign = RichTextFormat.HorizontalAlignment.Left;
    [HideInInspector]
    [SerializeField]
    RichTextFormat.VerticalAlignment vAlign = RichTextFormat.VerticalAlignment.Bottom;
    [HideInInspector]
    [SerializeField]
    RichTextFormat.FormatType format = RichTextFormat.FormatType.BBCode;
    [SerializeField, HideInInspector]
    int marginTop = 5;
    [SerializeField, HideInInspector]
    int marginBottom = 5;
    [HideInInspector]
    [SerializeField]
    int marginLeft = 5;
    [HideInInspector]
    [SerializeField]
    int marginRight = 5;
    [HideInInspector]
    [SerializeField]
    int paddingTop = 5;
    [SerializeField, HideInInspector]
    int paddingBottom = 5;
    [SerializeField, HideInInspector]
    int paddingLeft = 5;
    [HideInInspector]
    [SerializeField]
    int paddingRight = 5;

    [HideInInspector]
    public bool RepostionScrollViewOnClear = true;

    [HideInInspector]
    [SerializeField]
    UIAtlas mAtlas;
    [SerializeField, HideInInspector]
    RichTextCustomData CustomData;


    /// <summary>
    /// Root of the laid-out tree: every content block, line and symbol added by Format lives under
    /// it, and drawing and clearing walk it.
    /// </summary>
    public RichTextFormat.TextRootInfo content = new RichTextFormat.TextRootInfo();
    public float spriteSizeScale;
    /// <summary>
    /// Per-instance spawn pool named by PoolName. It stays null outside play mode, and CreateSymbol
    /// then draws nothing.
    /// </summary>
    PathologicalGames.SpawnPool _pool;
    [SerializeField]
    bool UseScrollView = true;
    /// <summary>
    /// Hidden UISprite template, created on first sprite use and registered with the pool as its
    /// prefab.
    /// </summary>
    Transform spritePoolTemp;
    Transform texturePoolTemp;
    public UILabel labelTemp;
    public UIWidget bg;
    [System.NonSerialized]
    UIScrollView scrollView;
    [System.NonSerialized]
    UIPanel MPanel;
    [System.NonSerialized]
    bool hasDragScrollView = false;
    int rectWidth;
    int rectHeight;
    [System.NonSerialized]
    bool lastBack = false;
    public RichTextFormat.MaxLineCutType CutType;
    public int maxLine;
    public float CustomSizeScale = 1;

    /// <summary>
    /// 外部注册的额外的符号数组
    /// </summary>
    public BaseTextRichSymbolData[] extendSymbolDatas = new BaseTextRichSymbolData[0];
    /// <summary>
    /// Maps each drawn symbol to the object spawned for it. StoreLine removes entries as objects
    /// are recycled, so a symbol present here is currently on screen.
    /// </summary>
    private Dictionary<RichTextFormat.TextSymbolInfo, GameObject> symbolsGameObjects = new Dictionary<RichTextFormat.TextSymbolInfo, GameObject>();
    public event Action<string> OnURLClickAction;

    /// <summary>
    /// 标记是否存储Content
    /// </summary>
    public bool storageText = true;
    private bool drawVisableLabel = true;
    private bool inited = false;
    private bool formated = false;
    /// <summary>
    /// Lines whose symbols have been spawned; StoreAllActiveLines checks them on each redraw and
    /// recycles the ones no longer visible.
    /// </summary>
    List<RichTextFormat.TextLineInfo> ActiveLines = new List<RichTextFormat.TextLineInfo>();
    int i = 0;
    int testIndex = 0;
    /// <summary>
    /// Empty when storageText is off, because ApplyString then skips recording the text.
    /// </summary>
    public string text
    {
        get
        {

            if (!storageText)
            {
                return string.Empty;
            }
            return mText;
        }
        set
        {


            if (!storageText)
            {
                throw new Exception("use ApplyString  instead");
            }

            // Setting the same string is a no-op, so callers that want a forced re-parse empty
            // mText first, as AnalyzeContextMenu and OnStart do.
            if (mText == value)
            {
                return;
            }

            Init();

            // Clear recycles all spawned objects before the new string is parsed, so old symbols
            // never linger beside new ones.
            Clear();

            ApplyString(value);
            if (autoResizeBoxCollider)
            {
                ResizeCollider();
            }
        }
    }

    private GameObject GetSymbolsGameObject(RichTextFormat.TextSymbolInfo symbol)
    {
        if (symbolsGameObjects.ContainsKey(symbol))
        {
            return symbolsGameObjects[symbol];
        }
        return null;
    }

    /// <summary>
    /// Called only after CreateSymbol has an object, so failed spawns leave no entry.
    /// </summary>
    private void AddSymbolsGameObject(RichTextFormat.TextSymbolInfo symbol, GameObject go)
    {
        symbolsGameObjects.TryAddValue(symbol, go);
    }

    public void RemoveSymbolGameObject(RichTextFormat.TextSymbolInfo symbol)
    {
        if (symbolsGameObjects.ContainsKey(symbol))
        {
            symbolsGameObjects.Remove(symbol);
        }
    }

    public UIAtlas atlas
    {
        set
        {
            // Leaves the panel before swapping atlases, then MarkAsChanged triggers a fresh
            // layout.
            if (mAtlas != value)
            {
                RemoveFromPanel();
                mAtlas = value;
                MarkAsChanged();
            }
        }
        get
        {
            return mAtlas;
        }
    }

    public RichTextFormat.Overflow overflowMethod
    {
        get
        {
            return mOverflow;
        }
        set
        {
            if (mOverflow != value)
            {
                mOverflow = value;
                MarkAsChanged();
            }
        }
    }

    [UnityEngine.ContextMenu("Analyze")]
    void AnalyzeContextMenu()
    {
        // Empties mText so the setter's equality check passes and the whole string is parsed
        // again.
        var str = mText;
        mText = string.Empty;
        text = str;
    }

    [ContextMenu("DrawVisableSymbols")]
    void DrawVisableSymbolsMenu()
    {
        DrawVisableSymbols(content);
    }

    [UnityEngine.ContextMenu("Apply")]
    void ApplyContextMenu()
    {
        i++;
        sdolib.DebugerLog.Log(RichTextFormat.ReplaceBBCode("[t=color:ff0000]aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa[/p]", string.Empty));
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Parses the serialized text only if nothing was applied before start, so content added
        // through ApplyString before OnStart is not parsed a second time.
        if (!formated && storageText)
        {
            var str = mText;
            mText = string.Empty;
            text = str;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        Init();
    }

    /// <summary>
    /// Unique per instance. For example, an object named Chat with instance id -1234 gives
    /// UIRichTextAdvanced_Chat_-1234, so two widgets never share a pool.
    /// </summary>
    private string PoolName
    {
        get
        {
            return string.Format("{0}_{1}_{2}", "UIRichTextAdvanced", name, GetInstanceID());
        }
    }

    /// <summary>
    /// Play mode only. A SpawnPool component already on this object is destroyed, an existing pool
    /// with this name is reused, and otherwise a new one is created that does not reparent spawned
    /// objects.
    /// </summary>
    void InitPool()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        var _localPool = GetComponent<PathologicalGames.SpawnPool>();
        if (_localPool != null)
        {
            GameObject.Destroy(_localPool);
        }

        PoolManager.Pools.TryGetValue(PoolName, out _pool);

        if (_pool == null)
        {
            //开启独立的池
            _pool = PoolManager.Pools.Create(PoolName, this.gameObject);
            _pool.dontReparent = true;
        }
    }

    /// <summary>
    /// The body runs once. Because inited is set before the labelTemp check, a widget whose
    /// labelTemp is missing on the first call never sets up its pool, scroll view hook or margins
    /// later.
    /// </summary>
    protected void Init()
    {
        if (inited)
        {
            return;
        }
        inited = true;
        if (labelTemp == null)
        {
            return;
        }
        UpdateRichFormat();
        // Spawned labels are clones of this template, so a bottom-left pivot lets symbol positions
        // be used directly as their corner.
        labelTemp.pivot = UIWidget.Pivot.BottomLeft;
        labelTemp.transform.localScale = Vector3.one;
        InitPool();

        if (UseScrollView)
        {
            scrollView = NGUITools.FindInParents<UIScrollView>(cachedTransform);
            if (scrollView != null)
            {
                MPanel = scrollView.GetComponent<UIPanel>();
                // Redraws whenever the clipping panel scrolls, so symbols appear and disappear as
                // they enter and leave the view.
                MPanel.onClipMove += OnMove;
            }
            if (bg != null)
            {
                // Spawned clickable symbols get a UIDragScrollView only when the background has
                // one, so dragging on a link still scrolls the view.
                if (bg.GetComponent<UIDragScrollView>() == null)
                {
                    hasDragScrollView = false;
                }
                else
                {
                    hasDragScrollView = true;
                }
            }
        }

        // Copies the serialized margins and padding, and the size computed just above, into the
        // root so the first Format uses them.
        content.marginBottom = marginBottom;
        content.marginLeft = marginLeft;
        content.marginRight = marginRight;
        content.marginTop = marginTop;
        content.paddingLeft = paddingLeft;
        content.paddingRight = paddingRight;
        content.paddingTop = paddingTop;
        content.paddingBottom = paddingBottom;
        content.MaxWidth = rectWidth;
        content.MaxHeight = rectHeight;
        content.overFlow = overflowMethod;

    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected virtual void OnMove(UIPanel panel)
    {
        if (gameObject != null)
        {
            DrawVisableSymbols();
        }
    }

    /// <summary>
    /// 滚动到底部?
    /// </summary>
    /// <param name="top">If set to <c>true</c> top.</param>
    public bool IsScrollToTopAndBottom(bool top)
    {
        if (scrollView != null)
        {
            scrollView.InvalidateBounds();
            var bounds = scrollView.bounds;
            Vector3 constraint = panel.CalculateConstrainSide(bounds.min, bounds.max, top);
            int size = labelTemp.fontSize * 3;
            if (scrollView.canMoveHorizontally && System.Math.Abs(constraint.x) < size)
            {
                return true;
            }
            else if (scrollView.canMoveVertically && System.Math.Abs(constraint.y) < size)
            {
                return true;
            }
            return false;
        }
        return true;
    }

    public override void MarkAsChanged()
    {
        base.MarkAsChanged();
        // Width is kept at least 70, so a width of 50 becomes 70 before the layout below.
        if (mWidth <= 70)
        {
            mWidth = 70;
        }
        if (bg != null)
        {
            bg.pivot = pivot;

            // Resets the background's local transform so it stays aligned with this widget after
            // the pivot change.
            CSTransform.Reset(bg.transform);
        }

        UpdateRichFormat();
        content.MaxWidth = rectWidth;
        content.MaxHeight = rectHeight;
        content.overFlow = overflowMethod;

        LayoutContent();
    }

    protected override void OnAnchor()
    {
        base.OnAnchor();
        LayoutContent();
    }
    
    /// <summary>
    /// Lays out with the current settings. The draw argument only arms or disarms the redraw done
    /// in OnUpdate and does not spawn anything itself.
    /// </summary>
    void LayoutContent(bool draw = true)
    {
        UpdateRichFormat();
        RichTextFormat.Layout(content);

        drawVisableLabel = draw;


        if (bg != null)
        {
            // The background covers whichever is larger. With a width of 300 and content 420 wide,
            // bg becomes 420.
            bg.width = Math.Max(width, content.width);
            bg.height = Math.Max(height, content.height);
            bg.ResizeCollider();
        }
    }

    /// <summary>
    /// 清空所有信息；
    /// </summary>
    [UnityEngine.ContextMenu("Clear")]
    public void Clear()
    {
        if (UnityEngine.Application.isPlaying)
        {
            // Outside play mode the serialized text is kept.
            mText = string.Empty;
        }

        if (content != null)
        {
            // Objects are returned to their pools before the tree is emptied. Once content is
            // cleared, the line lists needed to find them are gone.
            StoreAllActiveLines(true);
            content.Clear();
        }
        ActiveLines.Clear();
        symbolsGameObjects.Clear();
        LayoutContent();
        if (scrollView != null && RepostionScrollViewOnClear)
        {
            scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// 判断可见性；
    /// </summary>
    /// <returns><c>true</c>, if visable was ised, <c>false</c> otherwise.</returns>
    /// <param name="symbo">Symbo.</param>
    public bool IsVisable(RichTextFormat.TextSymbolInfo symbo)
    {
        // Without a scroll view or panel there is no clip to test against, so everything counts as
        // visible.
        if (scrollView == null)
        {
            return true;
        }
        if (panel == null)
        {
            return true;
        }

        if (symbo.BeRemoved)
        {
            return false;
        }
        float left = symbo.position.x;
        float bottom = symbo.position.y;
        // Content blocks are placed by their top edge, so their bottom is position minus height.
        // Other symbols are placed by their bottom-left corner, matching the pivot set in
        // CreateSymbol.
        if (symbo is RichTextFormat.TextContentInfo)
        {
            bottom -= symbo.height;
        }
        float right = symbo.position.x + symbo.width;
        float top = symbo.position.y + symbo.height;
        var tranform = cachedTransform;
        // Transforms all four corners to world space because panel.IsVisible tests world points
        // against the clip region.
        Vector3 lb = tranform.TransformPoint(left, bottom, 0);
        Vector3 lt = tranform.TransformPoint(left, top, 0);
        Vector3 rt = tranform.TransformPoint(right, top, 0);
        Vector3 rb = tranform.TransformPoint(right, bottom, 0);
        return panel.IsVisible(lb, lt, rt, rb);
    }

    /// <summary>
    /// Returns each spawned object to wherever it came from: the spawn pool, the custom data
    /// provider, or the extern symbol's own data. It also drops the dictionary entry so the symbol
    /// is spawned again when it becomes visible.
    /// </summary>
    void StoreLine(RichTextFormat.TextLineInfo line)
    {
        foreach (var symbol in line.symbols)
        {
            var go = this.GetSymbolsGameObject(symbol);
            if (go != null)
            {
                switch (symbol.type)
                {
                    case RichTextFormat.SymbolType.Label:
                        {
                            if (_pool != null)
                                _pool.Despawn(go.transform);
                            break;
                        }
                    case RichTextFormat.SymbolType.Sprite:
                        {
                            // Sprites and textures go back to the pool only once their template
                            // exists. Otherwise the object is destroyed.
                            if (spritePoolTemp != null)
                                _pool.Despawn(go.transform);
                            else
                                NGUITools.Destroy(go);
                            break;
                        }
                    case RichTextFormat.SymbolType.Custom:
                        {
                            if (CustomData != null)
                                CustomData.RecoverySymbolInstance(symbol.info, go);
                            break;
                        }
                    case RichTextFormat.SymbolType.Texture:
                        {
                            if (texturePoolTemp != null)
                                _pool.Despawn(go.transform);
                            else
                                NGUITools.Destroy(go);
                            break;
                        }
                    case RichTextFormat.SymbolType.Extern:
                        {
                            var extendSymbol = (RichTextFormat.ExternSymbolInfo)symbol;
                            if (extendSymbol.symbolData != null)
                                extendSymbol.symbolData.RecoverySymbolInstance(symbol.info, go);
                            break;
                        }
                }
                RemoveSymbolGameObject(symbol);
            }
        }
    }


    /// <summary>
    /// Does nothing without a pool, which covers edit mode. A symbol that already has an object is
    /// only registered again, so repeated redraws of visible lines do not spawn duplicates.
    /// </summary>
    void CreateSymbol(RichTextFormat.TextSymbolInfo sym)
    {
        if (_pool == null)
        {
            return;
        }
        var go = this.GetSymbolsGameObject(sym);
        if (go == null)
        {
            switch (sym.type)
            {
                case RichTextFormat.SymbolType.Label:
                    {
                        var label = (RichTextFormat.LabelSymbolInfo)sym;
                        go = _pool.Spawn(labelTemp.transform).gameObject;
                        go.name = "Label";
                        var mlabel = go.GetComponent<UILabel>();
                        mlabel.text = sym.info;
                        mlabel.overflowMethod = UILabel.Overflow.ShrinkContent;
                        // The label's color string is parsed as a 24-bit hex color starting at
                        // index 0. Labels without one use the template's color.
                        if (label.color != null)
                            mlabel.color = NGUIText.ParseColor24(label.color, 0);
                        else
                            mlabel.color = labelTemp.color;
                        mlabel.fontSize = label.fontSize;
                    }
                    break;
                case RichTextFormat.SymbolType.Sprite:
                    {


                        if (spritePoolTemp == null)
                        {
                            // The template is added as a hidden child and pooled without an
                            // instance limit, so later sprites are cloned from it.
                            spritePoolTemp = NGUITools.AddWidget<UISprite>(gameObject).transform;

                            Utility.Hide(spritePoolTemp.gameObject);
                            var sprite = spritePoolTemp.GetComponent<UISprite>();
                            sprite.atlas = atlas;

                            var prefabPool = new PathologicalGames.PrefabPool(spritePoolTemp);
                            //由于单个图片数量大多在10个以内，所以不开启数量限制
                            prefabPool.limitInstances = false;
                            _pool.CreatePrefabPool(prefabPool);
                        }

                        var Sprite = (RichTextFormat.SpriteSymbolInfo)sym;
                        go = _pool.Spawn(spritePoolTemp).gameObject;

                        UISprite mSprite = go.GetComponent<UISprite>();
                        mSprite.spriteName = sym.info;
                        mSprite.type = Sprite.spriteType;
                    }
                    break;
                case RichTextFormat.SymbolType.Custom:
                    {
                        if (CustomData != null)
                            go = CustomData.GetSymbolInstance(sym.info, transform);
                    }
                    break;
                case RichTextFormat.SymbolType.Texture:
                    {
                        if (this.texturePoolTemp == null)
                        {
                            texturePoolTemp = NGUITools.AddWidget<UITexture>(gameObject).transform;

                            Utility.Hide(texturePoolTemp.gameObject);

                            var prefabPool2 = new PathologicalGames.PrefabPool(texturePoolTemp);
                            //由于单个图片数量大多在10个以内，所以不开启数量限制
                            prefabPool2.limitInstances = false;
                            _pool.CreatePrefabPool(prefabPool2);
                        }
                        go = _pool.Spawn(texturePoolTemp).gameObject;

                        var spriteC = go.GetComponent<UITexture>();
                        RichTextFormat.TextureSymbolInfo sprite = (RichTextFormat.TextureSymbolInfo)sym;
                        spriteC.type = sprite.spriteType;
                        // The texture is loaded by path through UISetUITexturePath, using the
                        // symbol's info string.
                        UISetUITexturePath reset = UISetUITexturePath.Get(spriteC.gameObject);
                        reset.SetPath(sym.info);
                    }
                    break;


                case RichTextFormat.SymbolType.Extern:
                    {
                        var extendSymbol = (RichTextFormat.ExternSymbolInfo)sym;
                        if (extendSymbol.symbolData != null)
                            go = extendSymbol.symbolData.GetSymbolInstance(extendSymbol.info, transform);
                    }
                    break;

            }

            if (go != null)
            {
                NGUITools.MarkParentAsChanged(go);
                var widget = go.GetComponent<UIWidget>();
                var boxCollder = go.GetComponent<BoxCollider>();

                if (widget != null)
                {
                    // Symbol depth is an offset from this widget's depth, so it layers above or
                    // below text as the layout decided.
                    widget.depth = this.depth + sym.showDepth;
                    widget.pivot = UIWidget.Pivot.BottomLeft;
                    widget.width = sym.showWidth;
                    widget.height = sym.showHeight;
                }

                // Resets scale and rotation before placing the object, because pooled objects may
                // carry values from an earlier use.
                CSTransform.Reset(go.transform);
                go.transform.localPosition = sym.position;
                Utility.Show(go);

                //处理OnClick事件

                if (sym.url != null)
                {
                    // A collider is added only once per object, and the widget resizes it
                    // automatically so the clickable area follows showWidth and showHeight.
                    if (boxCollder == null)
                    {
                        boxCollder = go.AddComponent<BoxCollider>();
                        if (widget != null)
                        {
                            widget.autoResizeBoxCollider = true;
                            widget.ResizeCollider();
                        }
                        if (hasDragScrollView)
                        {
                            //UIDragScrollView
                            if (go.GetComponent<UIDragScrollView>() == null)
                            {
                                go.AddComponent<UIDragScrollView>();
                            }
                        }
                    }
                    boxCollder.enabled = true;
                    TextInfoClick.Get(go).data = sym.url;
                    TextInfoClick.Get(go).richText = this;
                }
                else
                {
                    // Pooled objects are reused for other symbols, so the collider is disabled and
                    // the url cleared to stop an old link from firing.
                    if (boxCollder != null)
                    {
                        boxCollder.enabled = false;
                    }
                    TextInfoClick.Get(go).data = null;
                    TextInfoClick.Get(go).richText = this;
                }


            }
        }

        if (go != null)
        {
            AddSymbolsGameObject(sym, go);
        }

    }

    internal void LinkClickHandler(string data)
    {
        if (OnURLClickAction != null)
        {
            OnURLClickAction(data);
        }
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries not yet checked. With force set, every
    /// line is recycled regardless of visibility.
    /// </summary>
    void StoreAllActiveLines(bool force = false)
    {
        int Count = ActiveLines.Count;
        for (int i = Count - 1; i >= 0; --i)
        {
            if (force || !IsVisable(ActiveLines[i]))
            {
                StoreLine(ActiveLines[i]);
                ActiveLines.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// 绘制可见的符号
    /// </summary>
    void DrawVisableSymbols(RichTextFormat.TextSymbolInfo symbol)
    {
        // Content blocks and lines are tested before the general TextSymbolInfo branch, because
        // they are also TextSymbolInfo and would otherwise be treated as single symbols.
        if (symbol is RichTextFormat.TextContentInfo)
        {
            var content = (RichTextFormat.TextContentInfo)symbol;
            if (IsVisable(content))//如果都不在可见范围内，子范围就不可能可见，所以不检查
            {
                foreach (var line in content.lines)
                {
                    DrawVisableSymbols(line);
                }
            }
        }
        else if (symbol is RichTextFormat.TextLineInfo)
        {
            var line = (RichTextFormat.TextLineInfo)symbol;
            if (IsVisable(line))
            {
                foreach (var sym in line.symbols)
                {
                    DrawVisableSymbols(sym);
                }
                // A line is recorded once, so StoreAllActiveLines can recycle it when it scrolls
                // out.
                if (!ActiveLines.Contains(line))
                {
                    ActiveLines.Add(line);
                }
            }
        }
        else if (symbol is RichTextFormat.TextSymbolInfo)
        {
            var sym = symbol;
            CreateSymbol(sym);
        }
    }

    /// <summary>
    /// Recycles first, then draws, so objects freed by lines that left the view can be reused by
    /// lines that entered it.
    /// </summary>
    void DrawVisableSymbols()
    {
        if (Application.isPlaying)
        {
            StoreAllActiveLines();
            DrawVisableSymbols(content);
        }
    }

    /// <summary>
    /// RichTextFormat keeps its settings in static fields shared by all instances, so this must run
    /// right before any Format or Layout call that should use this widget's settings.
    /// </summary>
    void UpdateRichFormat(bool all = true)
    {
        RichTextFormat.labelTemp = labelTemp;
        RichTextFormat.atlas = atlas;
        RichTextFormat.spriteSizeScale = this.spriteSizeScale;
        RichTextFormat.customSizeScale = this.CustomSizeScale;
        RichTextFormat.hAlign = hAlign;
        RichTextFormat.vAlign = vAlign;
        RichTextFormat.CutType = CutType;
        RichTextFormat.pivot = this.pivot;
        RichTextFormat.customData = this.CustomData;
        RichTextFormat.maxLine = this.maxLine;
        RichTextFormat.defaultMarginLeft = this.marginLeft;
        RichTextFormat.defaultMarginRight = this.marginRight;
        RichTextFormat.defaultMarginTop = this.marginTop;
        RichTextFormat.defaultMarginBottom = this.marginBottom;
        RichTextFormat.defaultPaddingLeft = this.paddingLeft;
        RichTextFormat.defaultPaddingTop = this.paddingTop;
        RichTextFormat.defaultPaddingRight = this.paddingRight;
        RichTextFormat.defaultPaddingBottom = this.paddingBottom;
        RichTextFormat.externSymbolDatas = this.extendSymbolDatas;
        if (labelTemp != null)
        {
            // The template is scaled up only while ProcessText runs and is then shrunk to zero, so
            // the template itself never shows.
            labelTemp.transform.localScale = Vector3.one;
            labelTemp.ProcessText();
            labelTemp.transform.localScale = Vector3.zero;
            if (all)
            {
                labelTemp.overflowMethod = UILabel.Overflow.ResizeFreely;
                rectWidth = NGUIText.rectWidth = this.width;
                rectHeight = NGUIText.rectHeight = this.height;
                // Region size is the widget size times the draw region fraction. For example,
                // mWidth 200 with draw region x 0 and z 1 gives 200.
                NGUIText.regionWidth = Mathf.RoundToInt(mWidth * (mDrawRegion.z - mDrawRegion.x));
                NGUIText.regionHeight = Mathf.RoundToInt(mHeight * (mDrawRegion.w - mDrawRegion.y));

                //只重新计算宽度
                if (
                mOverflow == RichTextFormat.Overflow.ResizeFreely)
                {
                    rectWidth = NGUIText.rectWidth = 1000000;
                }
                //只重新计算高度
                if (mOverflow == RichTextFormat.Overflow.ResizeFreely ||
                mOverflow == RichTextFormat.Overflow.ResizeWidth)//宽度不固定
                {
                    rectHeight = NGUIText.rectHeight = 1000000;
                }

            }
            NGUIText.Update();
        }
    }

    public void Draw()
    {
        LayoutContent();
    }

    /// <summary>
    /// Merges a prebuilt content block at the end, or at the front when back is false, without
    /// touching the stored text.
    /// </summary>
    public void ApplyContentInfo(RichTextFormat.TextContentInfo subContent, bool back = true, bool draw = true)
    {
        RichTextFormat.Format(subContent, content, back);
        LayoutContent(draw);
        formated = true;
    }

    public void RemoveTextContentInfo(RichTextFormat.TextContentInfo content)
    {
        RemoveTextContent(this.content, content);
    }

    void RemoveTextContent(RichTextFormat.TextContentInfo content, RichTextFormat.TextContentInfo subContent)
    {
        content.RemoveSymbol(subContent);
        // Relayouts with drawing disarmed, so no redraw is requested from this call.
        LayoutContent(false);
        formated = true;
    }

    /// <summary>
    /// Returns the content block added for str; passing it to RemoveTextContentInfo later takes
    /// exactly that block out. With back false, the text is prepended both in mText and in the
    /// tree.
    /// </summary>
    public RichTextFormat.TextContentInfo ApplyString(string str, bool back = true, bool draw = true)
    {
        Init();
        if (storageText)
        {
            if (back)
                mText += str;
            else
                mText = str + mText;
        }
        UpdateRichFormat();
        var value = RichTextFormat.Format(str, content, format, back);

        LayoutContent(draw);
        // Marks content as present so OnStart does not parse the serialized text over it.
        formated = true;

        return value;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Waits for NGUI's start and draws once per request, since LayoutContent sets the flag and
        // it is cleared here.
        if (drawVisableLabel && mStarted)
        {
            DrawVisableSymbols();
            drawVisableLabel = false;
        }
    }

    /// <summary>
    /// 滚动到顶部
    /// </summary>
    /// <param name="smooth">If set to <c>true</c> smooth.</param>
    public void ScrollToTop(bool smooth = true)
    {
        ScrollViewToPos(true, smooth);
    }

    /// <summary>
    /// 滚动到底部
    /// </summary>
    /// <param name="smooth">If set to <c>true</c> smooth.</param>
    public void ScrollToBottom(bool smooth = true)
    {
        ScrollViewToPos(false, smooth);
    }

    /// <summary>
    /// Shifts the view by the amount needed to reach the edge, with axes the view cannot scroll
    /// zeroed out. Smooth mode springs to a target rounded to whole units at strength 15. Otherwise
    /// it moves at once.
    /// </summary>
    void ScrollViewToPos(bool top, bool smooth = true)
    {
        if (scrollView != null && panel != null)
        {
            scrollView.InvalidateBounds();
            var bounds = scrollView.bounds;
            Vector3 constraint = panel.CalculateConstrainSide(bounds.min, bounds.max, top);
            if (!scrollView.canMoveHorizontally) constraint.x = 0f;
            if (!scrollView.canMoveVertically) constraint.y = 0f;
            if (smooth)
            {
                Vector3 pos = scrollView.transform.localPosition + constraint;
                pos.x = Mathf.Round(pos.x);
                pos.y = Mathf.Round(pos.y);
                SpringPanel.Begin(panel.gameObject, pos, 15f);
            }
            else
            {
                scrollView.MoveRelative(constraint);
            }

        }
    }
    /// <summary>
    /// Unhooks the clip listener, recycles spawned objects, drops URL listeners and destroys this
    /// instance's named pool, in that order, so Clear still has a pool to return objects to.
    /// </summary>
    void OnDestroy()
    {
        if (MPanel != null)
        {
            MPanel.onClipMove -= OnMove;
        }
        Clear();
        OnURLClickAction = null;
        PathologicalGames.PoolManager.Pools.Destroy(PoolName);
        _pool = null;
    }
}

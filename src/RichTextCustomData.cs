/*
 * Turns a configured list of custom names into inline rich-text symbols. Each name is backed by a
 * same-named child GameObject, which serves as the template. ReplaceSimpleSymbol wraps each name
 * found in text in a custom tag. GetSize reports the template's widget size. GetSymbolInstance and
 * RecoverySymbolInstance lend and return copies through one pool per name. The template map and
 * the regex are each built once, on first use, from AllCustomNames and are not rebuilt afterward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// 自定义图片富文本支持
/// </summary>
public class RichTextCustomData : BaseTextRichSymbolData
{
    public UIAtlas	   expressAtlas; //表情图集（自定义图片支持从表情图集中取出）
    public GameObject  expressRoot;
    private Dictionary<string, GameObject> spriteDic;//自定义图片富文本, GameObject去掉了Sprite组件
    public string[]	   AllCustomNames;//需要屏蔽的关键字
    private Regex      customNameRegex;//替换关键字的正则

    private Dictionary<string, GameObjectPool> spritePoolDic = new Dictionary<string, GameObjectPool>();

    void Start()
    {
    }
    void Update()
    {

    }

    /// <summary>
    /// Returns zero when the name has no template or the template has no UIWidget; otherwise it
    /// returns the widget's width and height.
    /// </summary>
    public override Vector2 GetSize(string name)
    {
        var result = Vector2.zero;
        var sprite = GetCustomSprite(name);
        if (sprite != null)
        {
            var uiWidget = sprite.GetComponent<UIWidget>();
            if (uiWidget != null)
            {
                result.x = uiWidget.width;
                result.y = uiWidget.height;
            }
        }
        return result;
    }

    /// <summary>
    /// 是否包含名字
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public override bool HasSymbol(string key)
    {
        return (Array.IndexOf(AllCustomNames, key) != -1);
    }

    /// <summary>
    /// Tests whether any name appears in text starting at index, where textLength is the text's
    /// total usable length. Names are tried in array order and the first full match wins, so with
    /// "ab" listed before "abc", text "abcd" yields "ab". symbolName is left untouched when nothing
    /// matches.
    /// </summary>
    public bool IsSymbol(string text, int index, int textLength, ref string symbolName)
    {
        int nameLen = AllCustomNames.Length;
        if (nameLen == 0)
        {
            return false;
        }

        // Converts textLength into the number of characters left after index, so a name longer
        // than the remaining text is skipped before the character loop could read past the end.
        textLength -= index;
        for (int nameIndex = 0; nameIndex < nameLen; nameIndex++)
        {
            string name = AllCustomNames[nameIndex];

            int len = name.Length;
            // An empty name is skipped because it would match at every position.
            if (len == 0 || textLength < len)
            {
                continue;
            }
            bool success = true;
            for (int innerIndex = 0; innerIndex < len; innerIndex++)
            {
                if (text[index + innerIndex] != name[innerIndex])
                {
                    success = false;
                    break;
                }
            }
            if (success)
            {
                symbolName = name;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 获得特定名字的SPRITE
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject GetCustomSprite(string name)
    {
        // The map is built once from child objects. A name with no matching child never enters it,
        // so lookups for that name keep returning null.
        if (spriteDic == null)
        {
            spriteDic = new Dictionary<string, GameObject>();
            for (int i = 0; i < AllCustomNames.Length; i++)
            {
                var cName = AllCustomNames[i];
                var go = GameUtils.FindGameObjectInChildrenByName(gameObject, cName);
                if (go != null)
                {
                    Util.TryAddValue(spriteDic, cName, go);
                }
            }
        }

        if (spriteDic.ContainsKey(name))
        {
            return spriteDic[name];
        }

        return null;
    }

    /// <summary>
    /// 得到一个表情的gameObject
    /// </summary>
    /// <param name="name"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public override GameObject GetSymbolInstance(string name, Transform parent)
    {
        // A pool is only created when a template exists. An unknown name creates nothing and the
        // method returns null.
        if (!spritePoolDic.ContainsKey(name))
        {
            GameObject go = GetCustomSprite(name);
            if (go != null)
            {
                spritePoolDic[name] = new GameObjectPool(go);
                spritePoolDic[name].storeType = GameObjectPool.StoreType.Enable;
            }
        }
        if (spritePoolDic.ContainsKey(name))
        {
            GameObject symbol = spritePoolDic[name].New();
            if (symbol != null)
            {
                // Copies go under the caller's parent, or under this component's transform when
                // none is given.
                if (parent != null)
                {
                    symbol.transform.parent = parent;
                }
                else
                {
                    symbol.transform.parent = transform;
                }
                CSTransform.Reset(symbol.transform);
            }
            return symbol;
        }
        return null;
    }
    public override void RecoverySymbolInstance(string name, GameObject go)
    {
        // Objects handed back under a name with no pool are ignored.
        if (spritePoolDic.ContainsKey(name))
        {
            spritePoolDic[name].Store(go);
        }
    }

    /// <summary>
    /// 替换富文本
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public override string ReplaceSimpleSymbol(string str)
    {
        // Null and empty input both give an empty string.
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }
        if (customNameRegex == null)
        {
            List<string> allCustomNames = new List<string>();
            allCustomNames.AddRange(this.AllCustomNames);
            // Sorts longest names first, breaking ties alphabetically. Regex alternation takes the
            // first alternative that matches, so with "ab" and "abc", "abcd" becomes
            // "[custom=abc][/custom]d" instead of matching the shorter name.
            allCustomNames.Sort(
               delegate(string x, string y)
               {
                   int result = y.Length - x.Length;
                   if (result == 0)
                   {
                       result = x.CompareTo(y);
                   }
                   return result;
               }
           );
            // Names are joined unescaped, so regex metacharacters in a name act as pattern syntax.
            // An empty name list gives an empty pattern, and the text is left as it is.
            customNameRegex = new Regex(string.Join("|", allCustomNames.ToArray()));
        }
        // Example: with the name "smile", "hi smile" becomes "hi [custom=smile][/custom]".
        return customNameRegex.ToString().Length == 0 ? str : customNameRegex.Replace(str, (match) => { return string.Format("[custom={0}][/custom]", match.ToString()); });
    }
}

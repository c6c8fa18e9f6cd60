/*
 * Sets up the collection's main menu. Each numbered child under the grid becomes a button whose
 * click passes its category to the static Action_Poke, which PokedexMainProxy assigns when it
 * opens this panel. On start the panel refreshes its red-dot marker and switches it on when either
 * of two prize suit lists is non-empty.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 图鉴主面板
/// </summary>
public class PokedexMainPanel : BaseDialogPanel
{
    public GameObject m_PokedGrid;
    public static System.Action<PokedType> Action_Poke;

    static UIEventListener.VoidDelegate cms;

    Dictionary<PokedType, GameObject> m_pokeDic = new Dictionary<PokedType, GameObject>();

    private void Awake()
    {
        for (int i = 0; i < 10; ++i)
        {
            // Children are named 1 to 10, and the loop stops at the first missing name, so any
            // later children get no handler.
            Transform lable = m_PokedGrid.transform.Find((i + 1).ToString());
            if (lable == null)
            {
                return;
            }

            // The second child is grayed with its collider disabled, and this includes its
            // children.
            if ( i == 1 )
            {
                GameObject go = lable.gameObject;
                UIGrayWidget itemwidget = UIGrayWidget.Get( go );
                itemwidget.colliderDisable = true;
                itemwidget.includeChildren = true;
                itemwidget.mGray = true;
            }

            // Child n stores category n-1; for example, child 1 maps to PokedType value 0.
            UserData.Get(lable.gameObject).obj = (PokedType)i;

            UIEventListener.Get(lable.gameObject).onClick = delegate(GameObject go)
            {
                PokedType type = (PokedType)UserData.Get(go).obj;
                if (Action_Poke != null)
                    {
                        Action_Poke(type);

                    }
            };
        }
    }


    void Start()
    {
        //图鉴红点
        Singleton<RedpointProxy>.instance.UpdateAddUpRedPoint(PointTypeKey.PokedexWorld, 1003);
        
        //放在入口处
        if (Singleton<PokedexMainProxy>.instance.arrSuitID1.Count > 0 || Singleton<PokedexMainProxy>.instance.arrSuitID3.Count > 0)
        {
            Singleton<RedpointProxy>.instance.SetPointInfo(1003, 1, -1);
        }
    }
    void btnClick(PokedType type)
    {
        sdolib.DebugerLog.Log("type" + type);
    }

    public void InitWidgets()
    {
        

    }
}

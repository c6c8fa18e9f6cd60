/*
 * Runs the mission map screen. Arrow clicks and short horizontal swipes on the background raise
 * the static Action_StagePage event, and treasure clicks raise Action_StarAward. Subscribers
 * decide what happens next. Each stage's MissionLevel prefab is loaded on first use by
 * MoveStageIn, cached in m_Stages, slid in and made the current stage, which receives the entity
 * calls. The other stage setters work only on cached stages and do nothing for a stage not yet
 * loaded, so MoveStageIn must run for a stage before its level states can be set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionPanel : BaseDialogPanel
{
    public static event Action<int> Action_StagePage;
    public static event Action<int> Action_StarAward;  
    
    public GameObject m_ContentRoot;
    public UITexture m_BG;
    public UICamera m_Camera;

    public UILabel m_TotalStar;
    public UISlider m_StarBar;
    public GameObject[] m_Treasures;
    public GameObject[] m_TreasureTags;
    public TweenRotation[] m_TreasureRotation;
    public GameObject m_Left;
    public GameObject m_Right;


    private Vector2 m_StartDragPos;
    private float m_StartDragTime;
    private TopMenuTigger m_TopMenu;
    /// <summary>
    /// Stage views keyed by stage id. Only LoadMissionLevel adds entries, and nothing here removes
    /// them.
    /// </summary>
    private Dictionary<int, MissionLevel> m_Stages = new Dictionary<int, MissionLevel>();
    /// <summary>
    /// The stage most recently moved in. ShowEntityPosition and PlayEntityAnimation forward to it
    /// and do nothing while it is null.
    /// </summary>
    private MissionLevel m_CurStageCom;

    /// <summary>
    /// Awake calls this. The m_Inited guard matters because every listener is added with +=, so a
    /// second pass would fire each handler twice.
    /// </summary>
    public void InitWidgets()
    {
        if (m_Inited)
            return;

        // 底图添加拖拽侦听
		UIEventListener.Get(m_BG.gameObject).onDragStart += (GameObject go) => {
            m_StartDragPos = UICamera.lastEventPosition;
            m_StartDragTime = Time.time;
        };

        UIEventListener.Get(m_Left).onClick += (GameObject go) => {
           // The left arrow raises +1 and the right arrow raises -1, the same values a swipe
           // produces. The event is raised with no null check, so something must subscribe before
           // the first click.
           Action_StagePage( 1 );
        };

        UIEventListener.Get(m_Right).onClick += (GameObject go) => {
            Action_StagePage( -1  );
        };
		UIEventListener.Get(m_BG.gameObject).onDragEnd += (GameObject go) => {
            // A drag counts as a swipe only if it ends within 0.4 seconds and moves at least 50
            // units horizontally. Example: start x 300, end x 200 gives dis 100, so iDirection is
            // -1, the same as the right arrow.
            if (Time.time - m_StartDragTime > 0.4f)
                return;

            Vector2 endDragPos = UICamera.lastEventPosition;
            float dis = m_StartDragPos.x - endDragPos.x;
            if ( Mathf.Abs(dis) < 50.0f )
                return;
			
			int iDirection = dis > 0  ? -1 : 1;
			Action_StagePage( iDirection  );			
        };

        for ( int i = 0; i < m_Treasures.Length; ++i )
        {   
            // Each treasure stores its own index, so the shared click handler reads it back from
            // the clicked object.
            UserData.Get( m_Treasures[i] ).obj = i;
            UIEventListener.Get(m_Treasures[i]).onClick += (GameObject go) => {
                int iIndex = (int)UserData.Get(go).obj;
                Action_StarAward( iIndex );
            };
        }

        m_TopMenu = GetComponentInChildren<TopMenuTigger>();
        m_Inited = true;
    }

    public void SetQucikArrowVisiable(bool left, bool right)
    {
        m_Left.SetActive( left );
        m_Right.SetActive( right );
    }

    public void SetTeasureInfo( int index, bool enableTween, bool showTag )
    {
        // An index outside the rotation array changes nothing. Turning the tween off also resets
        // the rotation to zero, so the treasure stops level rather than at a random tilt.
        if ( index < 0 || index >= m_TreasureRotation.Length )
            return;
        m_TreasureRotation[index].enabled = enableTween;
        if ( !enableTween )
            m_TreasureRotation[index].transform.localRotation = Quaternion.Euler( 0, 0, 0 );

        // The tag array has its own bounds check. If there are fewer tags than rotations, the
        // tween is still updated but no tag changes.
        if ( index < 0 || index >= m_TreasureTags.Length )
            return;
        BoxCollider collider = m_TreasureRotation[index].GetComponent<BoxCollider>();

        m_TreasureTags[index].SetActive( showTag );
    }

    
    public void SetTotalStar(string star)
    {
        m_TotalStar.text = star;
    }

    public void SetStarBar( float value )
    {
        m_StarBar.value = value;
    }
	
	private void LoadMissionLevel( int iStage )
	{
		if ( !m_Stages.ContainsKey( iStage ) )
        {
            // Stage ids above 4 reuse the four prefabs. For example, 5 gives 5 % 4 + 1 = 2, so
            // MissionLevel2 is used, and 8 gives MissionLevel1.
            string levelName = "MissionLevel" + ( iStage <= 4 ? iStage : ( iStage % 4 + 1 ) );
            GameObject prefab = ResourceManager.instance.LoadForFile("assets/customassets/UI/Mission/"+levelName, levelName );
            // If the prefab fails to load, nothing is cached and m_CurStageCom keeps its previous
            // stage.
            if ( prefab == null )
                return;
			GameObject child = NGUITools.AddChild(m_ContentRoot, prefab );
			child.name = levelName;
			MissionLevel missionLevel = child.GetComponent<MissionLevel>();
			missionLevel.InitWidgets( m_Camera );
			m_Stages.Add( iStage, missionLevel);
		}
        
		// 移动关卡
		if ( m_Stages.ContainsKey( iStage ) )
		{
			// The new stage is first placed almost instantly with a 0.01 duration. MoveStageIn
			// then moves it again with the caller's direction and duration.
			m_Stages[iStage].MoveIn(1, 0.01f);
            m_CurStageCom = m_Stages[iStage];
		}
        else
            m_CurStageCom = null;
	}

    //显示实体
    public void ShowEntityPosition(int level)
    {
        if (m_CurStageCom == null)
            return;

        m_CurStageCom.SetEntity(level);
    }

    public void PlayEntityAnimation( string anim )
    {
        if (m_CurStageCom == null)
            return;

        m_CurStageCom.PlayEntityAnimation(anim);
    }

    public void ResetLevels( int iStage )
    {
        if ( !m_Stages.ContainsKey( iStage ) )
            return;

        m_Stages[iStage].ResetLevels();
    }

    public void SetLevelState( int iStage, int iLevelIndex, int starCount, bool enable, string bkSprite, string namex )
    {
        if ( !m_Stages.ContainsKey( iStage ) )
            return;

        m_Stages[iStage].SetLevel( iLevelIndex, starCount, enable, bkSprite, namex );

    }

	public void MoveStageOut( int iStage, int iDirection, float duration = 0.3f )
	{
		if ( !m_Stages.ContainsKey( iStage ) )
			return;
		
		m_Stages[iStage].MoveOut(iDirection, duration);
	}

	public void MoveStageIn( int iStage, int iDirection, float duration = 0.3f )
	{
		if ( !m_Stages.ContainsKey( iStage ) )
            LoadMissionLevel( iStage );

		// 移动关卡
		if ( !m_Stages.ContainsKey( iStage ) )
			return;
		
		m_Stages[iStage].MoveIn(iDirection, duration);
        m_CurStageCom = m_Stages[iStage];

        StageInfoReader.TInfo td = Singleton<StageInfoReader>.instance.GetItem( iStage );
        // The title is the StageInfoReader name, or "UnKnown" when the stage has no entry. It is
        // applied after 0.1 seconds through a coroutine.
        StartCoroutine( SetTopMenuName( td != null ? td.name : "UnKnown", 0.1f ) );
	}

    private IEnumerator SetTopMenuName( string name, float delay )
    {
        // Waits out the delay, then sets the second name on the top menu found in InitWidgets.
        yield return new WaitForSeconds( delay );
        m_TopMenu.SetDialogName2( name );
    }


	#region 系统函数
	protected override void Awake() 
	{ 
		base.Awake();
		InitWidgets();
	}
	#endregion
}

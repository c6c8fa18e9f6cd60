/*
 * Defines the stage list entry and its data. StageItemVO carries the text, icon, lock and
 * selection flags and stage id. StageItem displays them and reports icon clicks through the static
 * Action_ClickStage, passing the stage id stored on the icon.
 */
using System;
using UnityEngine;

public class StageItemVO : WrapVo
{
	public string icon;
	public string name;
	public string nameIndex;
    public string lockCondition;
	public string starValue;
    public bool locked;
    public bool selected;

	public int stageId;
}

public class StageItem : WrapItem
{
    public static Action<int> Action_ClickStage;

	public GameObject go;
	public UITexture icon;
	public UILabel namex;
	public UILabel nameIndex;
	public UILabel starValue;
    public UILabel lockCondition;
    public UISprite locked;
    public UISprite selected;
    public UISprite mask;
    public TweenPosition tweenPos;
    public UIPlayTween tweenPlay;

	void Start()
	{
		UIEventListener.Get (icon.gameObject).onClick = (GameObject go1) => {
			ItemFilterType type = (ItemFilterType)UserData.Get(icon.gameObject).obj;
			if( Action_ClickStage != null ){
				// The stage id stored by SetItem is read back from the icon. The click is dropped
				// when no handler is registered.
				int vo = (int)UserData.Get(icon.gameObject).obj;
                Action_ClickStage ( vo );
			}
		};
	}

	public override void SetItem (WrapVo vo_)
	{
		// A null vo hides the entry, which leaves an unused slot blank.
		go.SetActive (  vo_ != null  );
		if ( vo_ == null  )
			return;

		StageItemVO vo = vo_ as StageItemVO;

		namex.text = vo.name ;
		nameIndex.text = vo.nameIndex ;
		starValue.text = vo.starValue ;
		
        locked.gameObject.SetActive( vo.locked );
        selected.gameObject.SetActive( vo.selected );
        // A locked stage shows both the lock sprite and the mask.
        mask.gameObject.SetActive( vo.locked );
        lockCondition.text = vo.lockCondition;

        NGUIUtil.SetUITexturePath(icon, vo.icon ).IsTemp = true;
		UserData.Get (icon.gameObject).obj = vo.stageId ;
	}
}

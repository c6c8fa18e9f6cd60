/*
 * Moves the player's own role in a 3D room with a joystick. Awake adds a Room3DProxy with position
 * sync off, and Start forwards joystick moves to MyRoleMove with 1 as the second argument and
 * stops to MyRoleStop. Close sends the game manager back to its previous state.
 */
using UnityEngine;

public class PalacePanel : BaseDialogPanel,IRoom3DProxy  {

    Room3DProxy room3DProxy;
    public JoyStickEx joyStick;
    void IRoom3DProxy.SitDown(bool sit)
    {
    }
    protected override void Awake()
    {
        room3DProxy = gameObject.AddComponent<Room3DProxy>();
        room3DProxy.SynchroPosition = false;
    }
	void Start () {
        joyStick.OnMoveAction += OnMoveAction;
        joyStick.OnStopAction += OnMoveStop;
	}
    void OnMoveAction(Vector3 dir)
    {
        room3DProxy.MyRoleMove(dir, 1f);
    }
    void OnMoveStop()
    {
        room3DProxy.MyRoleStop();
    } 

	public override void Close(){
        SingletonBehaviour<GameManager>.instance.PreState();
	}
	void Update () {
	
	}
}

/*
 * Offers a four-button dialog in which each button press raises its own static event for
 * subscribers to handle. SetInfo writes a name onto the login button's label.
 */
using SDO;
using UnityEngine;
using System;

public class ChangeChanel : BaseDialogPanel
{
    /// <summary>
    /// These events are static and raised only when a handler is attached; with none attached, a
    /// click does nothing.
    /// </summary>
    public static event Action Action_GameRecmmend;
    public static event Action Action_GameLive;
    public static event Action Action_GameOnline;
    public static event Action Action_GameLogin;
    GameObject Recmmend;
    GameObject Live;
    GameObject Online;
    GameObject Login;
    UILabel lbllastlogin;

	protected override void Awake()
    {
        base.Awake();
        Recmmend = transform.Find("ChangeChanel/selectchanel").gameObject;
        Live = transform.Find("ChangeChanel/btnlive").gameObject;
        Online = transform.Find("ChangeChanel/btnonline").gameObject;
        Login = transform.Find("ChangeChanel/longin").gameObject;
        lbllastlogin = transform.Find("ChangeChanel/longin/Label").GetComponent<UILabel>();
        UIEventListener.Get(Recmmend).onClick = GameRecmmend;
        UIEventListener.Get(Live).onClick = GameLive;
        UIEventListener.Get(Online).onClick = GameOnline;
        UIEventListener.Get(Login).onClick = GameLogin;

    }
    private void GameRecmmend(GameObject go)
    {
        if (Action_GameRecmmend != null)
        {
            Action_GameRecmmend();
        }
    }
    private void GameLive(GameObject go)
    {
        if (Action_GameLive != null)
        {
            Action_GameLive();
        }
    }
    private void GameOnline(GameObject go)
    {
        if (Action_GameOnline != null)
        {
            Action_GameOnline();
        }
    }
    private void GameLogin(GameObject go)
    {
        if (Action_GameLogin != null)
        {
            Action_GameLogin();
        }
    }
    /// <summary>
    /// Sets the text shown on the login button.
    /// </summary>
    public void SetInfo(string name)
    {
        lbllastlogin.text = name;
    }

	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}
}

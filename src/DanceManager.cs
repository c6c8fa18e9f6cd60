using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MoonSharp.Interpreter;
using UnityEngine;

/// <summary>
/// Plays a song's dance: the song's dance script (LuaFile, a Lua script in Resources/Dance/) gives
/// the steps of the dance, and Play runs them on the dancers added with AddActor, in time with
/// the music. The script's function GetSteps returns the steps in order, each a table with
/// time (seconds from the start of the music) and any of anim (a dance move, an actor animation
/// id), face (a face animation id), camera (a camera animation name) and showtime (true where the
/// show time begins, false where it ends).
/// </summary>
public class DanceManager : SingletonMonoBehaviour<DanceManager>
{
    public const string ScriptFolder = "Dance/";
    public const string StepsFunction = "GetSteps";

    /// <summary>
    /// Called as the dance begins, to announce the song.
    /// </summary>
    public List<Action> AnnounceMusicInfoAction = new List<Action>();

    /// <summary>
    /// Called as the dance and its music start.
    /// </summary>
    public List<Action> StartGameAction = new List<Action>();

    class Step
    {
        public float time;
        public int anim;
        public int face;
        public string camera = string.Empty;
        public bool? showTime;
    }

    readonly List<Step> m_Steps = new List<Step>();
    readonly List<GameObject> m_Actors = new List<GameObject>();
    UnityEngine.Coroutine m_Playing;

    /// <summary>
    /// The dance script of the song to dance; Init reads it.
    /// </summary>
    public string LuaFile { get; set; }

    /// <summary>
    /// Reads the dance script of LuaFile, in place of the dance before, and forgets the dancers.
    /// A missing script leaves a dance without steps.
    /// </summary>
    public void Init()
    {
        Stop();
        m_Steps.Clear();
        m_Actors.Clear();
        if (string.IsNullOrEmpty(LuaFile))
        {
            return;
        }
        TextAsset script = Resources.Load<TextAsset>(ScriptFolder + LuaFile);
        if (script == null)
        {
            sdolib.DebugerLog.LogWarning("Dance script not found: " + ScriptFolder + LuaFile);
            return;
        }
        LuaComponet lua = GetComponent<LuaComponet>();
        if (lua == null)
        {
            lua = gameObject.AddComponent<LuaComponet>();
        }
        lua.SetLuaString(script.text);
        Table steps = lua.CallSelfLuaFunction(StepsFunction) as Table;
        if (steps == null)
        {
            return;
        }
        List<Step> read = new List<Step>();
        foreach (DynValue value in steps.Values)
        {
            if (value.Type != DataType.Table)
            {
                continue;
            }
            Table t = value.Table;
            Step step = new Step();
            step.time = (float)(t.Get("time").CastToNumber() ?? 0);
            step.anim = (int)(t.Get("anim").CastToNumber() ?? 0);
            step.face = (int)(t.Get("face").CastToNumber() ?? 0);
            step.camera = t.Get("camera").CastToString() ?? string.Empty;
            DynValue showTime = t.Get("showtime");
            if (showTime.Type == DataType.Boolean)
            {
                step.showTime = showTime.Boolean;
            }
            read.Add(step);
        }
        // Steps play in time order; steps at the same time keep the script's order.
        m_Steps.AddRange(read.OrderBy(step => step.time));
    }

    /// <summary>
    /// The dance moves of the dance, each once.
    /// </summary>
    public int[] GetAllAnimIds()
    {
        List<int> ids = new List<int>();
        foreach (Step step in m_Steps)
        {
            if (step.anim > 0 && !ids.Contains(step.anim))
            {
                ids.Add(step.anim);
            }
        }
        return ids.ToArray();
    }

    /// <summary>
    /// The face animations of the dance, each once.
    /// </summary>
    public int[] GetAllFaceAnimIds()
    {
        List<int> ids = new List<int>();
        foreach (Step step in m_Steps)
        {
            if (step.face > 0 && !ids.Contains(step.face))
            {
                ids.Add(step.face);
            }
        }
        return ids.ToArray();
    }

    /// <summary>
    /// The camera animations of the dance, each once.
    /// </summary>
    public string[] GetAllCameraNames()
    {
        List<string> names = new List<string>();
        foreach (Step step in m_Steps)
        {
            if (!string.IsNullOrEmpty(step.camera) && !names.Contains(step.camera))
            {
                names.Add(step.camera);
            }
        }
        return names.ToArray();
    }

    /// <summary>
    /// Adds a dancer (a GameObject with an Actor) to the dance.
    /// </summary>
    public void AddActor(GameObject actor)
    {
        if (actor != null && !m_Actors.Contains(actor))
        {
            m_Actors.Add(actor);
        }
    }

    /// <summary>
    /// Starts the dance from its first step: the song is announced, the start is told (the music
    /// starts with it), then the steps play at their times.
    /// </summary>
    public void Play()
    {
        Stop();
        WeakAction.Execute(AnnounceMusicInfoAction);
        WeakAction.Execute(StartGameAction);
        m_Playing = StartCoroutine(PlaySteps());
    }

    /// <summary>
    /// Ends the dance where it is.
    /// </summary>
    public void Stop()
    {
        if (m_Playing != null)
        {
            StopCoroutine(m_Playing);
            m_Playing = null;
        }
    }

    IEnumerator PlaySteps()
    {
        float start = Time.time;
        foreach (Step step in m_Steps)
        {
            float wait = step.time - (Time.time - start);
            if (wait > 0)
            {
                yield return new WaitForSeconds(wait);
            }
            PlayStep(step);
        }
        m_Playing = null;
    }

    void PlayStep(Step step)
    {
        m_Actors.RemoveAll(actor => actor == null);
        foreach (GameObject go in m_Actors)
        {
            Actor actor = go.GetComponent<Actor>();
            if (actor == null)
            {
                continue;
            }
            if (step.anim > 0 && actor.actorAnimation != null)
            {
                actor.actorAnimation.PlayAnimation(step.anim, 0, true, 0.0f, PlayMode.StopSameLayer, 0.3f);
            }
            if (step.face > 0 && actor.faceAnimation != null)
            {
                actor.faceAnimation.PlayAnimation(step.face, 1, true, 0.0f, PlayMode.StopSameLayer, 0.1f);
            }
        }
        if (!string.IsNullOrEmpty(step.camera))
        {
            SingletonBehaviour<CameraManager>.instance.PlayAnim(step.camera);
        }
        if (step.showTime.HasValue)
        {
            SingletonMonoBehaviour<GamePlayManager>.instance.OnShowTime(step.showTime.Value);
        }
    }
}

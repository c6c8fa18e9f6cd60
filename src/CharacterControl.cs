using UnityEngine;

/// <summary>
/// Drives what a character does (idle, walk, work) and remembers it, so the same action can be
/// played again when something about it changes. An object has one control at a time: Get swaps
/// it for another kind, which carries on from where the old one was.
/// </summary>
public class CharacterControl : ObserverMonoBehaviour
{
    protected enum CharacterAction
    {
        None,
        Idle,
        Walk,
        Work,
    }

    protected CharacterAction mAction = CharacterAction.None;

    protected virtual void Init()
    {
    }

    public virtual void Idle()
    {
        mAction = CharacterAction.Idle;
    }

    public virtual void Walk()
    {
        mAction = CharacterAction.Walk;
    }

    public virtual void Work()
    {
        mAction = CharacterAction.Work;
    }

    /// <summary>
    /// Stops every action: nothing is replayed until the next Idle, Walk or Work.
    /// </summary>
    public virtual void Stop()
    {
        mAction = CharacterAction.None;
        StopAllCoroutines();
    }

    /// <summary>
    /// Plays the current action again.
    /// </summary>
    protected void ResetState()
    {
        switch (mAction)
        {
            case CharacterAction.Idle:
                Idle();
                break;
            case CharacterAction.Walk:
                Walk();
                break;
            case CharacterAction.Work:
                Work();
                break;
        }
    }

    /// <summary>
    /// Takes over the state of the control it replaces.
    /// </summary>
    protected virtual void CopyFrom(CharacterControl source)
    {
        mAction = source.mAction;
    }

    /// <summary>
    /// The object's control of kind T. When the object is driven by a control of another kind, a
    /// new T takes its state over and replaces it.
    /// </summary>
    public static T Get<T>(GameObject go) where T : CharacterControl
    {
        if (go == null)
        {
            return null;
        }

        T control = go.GetComponent<T>();
        if (control != null)
        {
            return control;
        }

        CharacterControl current = go.GetComponent<CharacterControl>();
        control = go.AddComponent<T>();
        if (current != null)
        {
            control.CopyFrom(current);
            DestroyImmediate(current);
            control.ResetState();
        }
        return control;
    }
}

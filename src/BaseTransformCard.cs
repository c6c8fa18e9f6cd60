/*
 * Base for cards attached to an actor's object. Init takes the Actor from the given object and
 * reparents and resets this transform under it. It stores the user data, runs ParseUserData and
 * then Refresh, and hides the card. Subclasses fill in the empty hooks.
 */
using UnityEngine;

public class BaseTransformCard : ObserverMonoBehaviour, ICharacter
{
    protected Actor mPlayer = null;
    protected string mUserData = string.Empty;
    public virtual void Init(GameObject go, string userData)
    {
        mPlayer = go.GetComponent<Actor>();
        transform.parent = go.transform;
        CSTransform.Reset(transform);
        this.mUserData = userData;
        // Parsing runs before Refresh, so overrides of Refresh can already use the parsed values.
        ParseUserData();
        Refresh();
        Utility.Hide(gameObject);
    }

    protected virtual void ParseUserData()
    { 
    }

    public virtual void Refresh()
    { 
    }

    public virtual void Run()
    {
        Walk();
    }

    public virtual void Walk()
    { 
    }

    public virtual void Idle()
    { 
    }

    public virtual void Stop()
    { 
    }

    public virtual void Play()
    { 
    }

    public virtual void Work() { }

    protected override void OnDestroy()
    {
        // Stop runs on destruction, so any undo work a subclass puts in Stop also happens when the
        // card is destroyed without an explicit Stop.
        Stop();
        base.OnDestroy();
    }
}

using System.Collections;
using System.Collections.Generic;
using sdolib;
using UnityEngine;

/// <summary>
/// Plays the effects of EffectReader by id. An effect is the prefab "Effect/&lt;id&gt;", loaded
/// through ResourceManager once and kept; each play spawns a copy under its user (so it follows
/// the user), or under this manager when it has none, tells the copy's Effect script its index,
/// user, target(s) and script, and gives back an index that names that copy. A copy plays while
/// any of its particle systems, animations or sounds still runs (a copy holding none of them plays
/// for its first frame only) or until it is stopped, and is removed once it is done.
/// </summary>
public class EffectManager : SingletonMonoBehaviour<EffectManager>
{
    /// <summary>
    /// The effect id that names no effect.
    /// </summary>
    public const int InvalidId = -1;

    /// <summary>
    /// The index PlayEffect gives when nothing was played; indices of played effects start at 1.
    /// </summary>
    public const int InvalidIndex = 0;

    const string EffectPathFormat = "Effect/{0}";

    class PlayingEffect
    {
        public int index;
        public int effectId;
        public GameObject instance;
        public int startFrame;
        public bool stopped;
    }

    readonly Dictionary<int, GameObject> m_Prefabs = new Dictionary<int, GameObject>();
    readonly Dictionary<int, PlayingEffect> m_Playing = new Dictionary<int, PlayingEffect>();
    int m_LastIndex = InvalidIndex;

    /// <summary>
    /// Loads the effect's prefab ahead of its first play.
    /// </summary>
    public void PreLoadEffect(int effectId)
    {
        GetPrefab(effectId);
    }

    /// <summary>
    /// Plays the effect on user toward target (and targets). layer is the layer the copy is put
    /// on; 0 leaves it on its user's layer (its own without a user). script is run by the copy's
    /// Effect script after it is set up. Gives InvalidIndex for an effect the table lacks.
    /// </summary>
    public int PlayEffect(int effectId, GameObject user = null, GameObject target = null, int layer = 0, string script = null, GameObject[] targets = null)
    {
        GameObject prefab = GetPrefab(effectId);
        if (prefab == null)
        {
            return InvalidIndex;
        }

        Transform parent = user != null ? user.transform : transform;
        GameObject go = (GameObject)Instantiate(prefab, parent, false);
        go.name = prefab.name;
        if (layer != 0)
        {
            CSTransform.SetLayer(go, layer, true);
        }
        else if (user != null)
        {
            CSTransform.SetLayer(go, user.layer, true);
        }

        PlayingEffect effect = new PlayingEffect();
        effect.index = ++m_LastIndex;
        effect.effectId = effectId;
        effect.instance = go;
        effect.startFrame = Time.frameCount;
        m_Playing[effect.index] = effect;

        // The Effect script (Lua driven) is told through messages, so a copy without one plays as
        // it is.
        go.SendMessage("SetIndex", effect.index, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("SetUser", user, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("SetTarget", target, SendMessageOptions.DontRequireReceiver);
        if (targets != null)
        {
            go.SendMessage("SetTargets", targets, SendMessageOptions.DontRequireReceiver);
        }
        go.SendMessage("AddAssets", SendMessageOptions.DontRequireReceiver);
        if (!string.IsNullOrEmpty(script))
        {
            go.SendMessage("DoScript", script, SendMessageOptions.DontRequireReceiver);
        }
        return effect.index;
    }

    /// <summary>
    /// Plays the effect for as long as it lasts, with no index to stop it by.
    /// </summary>
    public void PlayEffectWithoutIndex(int effectId, GameObject user, GameObject target)
    {
        PlayEffect(effectId, user, target);
    }

    /// <summary>
    /// Plays the effect and ends when it is done. index (when given) holds the effect's index
    /// while it plays, so the caller can stop it.
    /// </summary>
    public IEnumerator WaitForPlayEffect(int effectId, GameObject user, GameObject target, string script, RefData<int> index, int layer = 0)
    {
        int effectIndex = PlayEffect(effectId, user, target, layer, script);
        if (index != null)
        {
            index.data = effectIndex;
        }
        while (EffectIsPlaying(effectIndex))
        {
            yield return null;
        }
    }

    public bool EffectIsPlaying(int index)
    {
        PlayingEffect effect;
        if (!m_Playing.TryGetValue(index, out effect))
        {
            return false;
        }
        return IsPlaying(effect);
    }

    /// <summary>
    /// Stops the effect: its particles stop emitting, its animations and sounds stop, and the copy
    /// is removed once the particles already out have died (at the end of the frame at the
    /// earliest). An index that names no playing effect is ignored.
    /// </summary>
    public void StopEffect(int index)
    {
        PlayingEffect effect;
        if (!m_Playing.TryGetValue(index, out effect) || effect.stopped)
        {
            return;
        }
        effect.stopped = true;
        if (effect.instance == null)
        {
            return;
        }
        foreach (ParticleSystem ps in effect.instance.GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.Stop();
        }
        foreach (Animation anim in effect.instance.GetComponentsInChildren<Animation>(true))
        {
            anim.Stop();
        }
        foreach (AudioSource audio in effect.instance.GetComponentsInChildren<AudioSource>(true))
        {
            audio.Stop();
        }
    }

    /// <summary>
    /// Removes the effect's copy now: with immediate it is gone before this returns, else at the
    /// end of the frame.
    /// </summary>
    public void RemoveEffect(int index, bool immediate)
    {
        PlayingEffect effect;
        if (!m_Playing.TryGetValue(index, out effect))
        {
            return;
        }
        m_Playing.Remove(index);
        if (effect.instance != null)
        {
            if (immediate)
            {
                DestroyImmediate(effect.instance);
            }
            else
            {
                Destroy(effect.instance);
            }
        }
    }

    void Update()
    {
        List<int> done = null;
        foreach (PlayingEffect effect in m_Playing.Values)
        {
            if (effect.startFrame == Time.frameCount)
            {
                continue;
            }
            if (effect.instance == null || !HasLivingPart(effect.instance, !effect.stopped))
            {
                if (done == null)
                {
                    done = new List<int>();
                }
                done.Add(effect.index);
            }
        }
        if (done != null)
        {
            foreach (int index in done)
            {
                RemoveEffect(index, false);
            }
        }
    }

    bool IsPlaying(PlayingEffect effect)
    {
        if (effect.stopped || effect.instance == null)
        {
            return false;
        }
        return effect.startFrame == Time.frameCount || HasLivingPart(effect.instance, true);
    }

    /// <summary>
    /// Whether a part of the copy still runs: a particle system with particles alive (or still
    /// emitting), and unless the copy was stopped, an animation or a sound that plays.
    /// </summary>
    static bool HasLivingPart(GameObject go, bool countAnimations)
    {
        foreach (ParticleSystem ps in go.GetComponentsInChildren<ParticleSystem>())
        {
            if (ps.IsAlive(false))
            {
                return true;
            }
        }
        if (!countAnimations)
        {
            return false;
        }
        foreach (Animation anim in go.GetComponentsInChildren<Animation>())
        {
            if (anim.isPlaying)
            {
                return true;
            }
        }
        foreach (AudioSource audio in go.GetComponentsInChildren<AudioSource>())
        {
            if (audio.isPlaying)
            {
                return true;
            }
        }
        return false;
    }

    GameObject GetPrefab(int effectId)
    {
        GameObject prefab;
        if (m_Prefabs.TryGetValue(effectId, out prefab) && prefab != null)
        {
            return prefab;
        }
        if (!Singleton<EffectReader>.instance.HasItem(effectId))
        {
            DebugerLog.LogWarning("EffectManager: no effect " + effectId);
            return null;
        }
        prefab = Singleton<ResourceManager>.instance.LoadForFile(string.Format(EffectPathFormat, effectId));
        if (prefab != null)
        {
            m_Prefabs[effectId] = prefab;
        }
        return prefab;
    }
}

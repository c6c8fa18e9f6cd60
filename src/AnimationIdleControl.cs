/*
 * Plays named idle, walk and special idle clips on a legacy Animation component, adding clips from
 * its own clip list when the component lacks them. AnimationIdleData holds name format strings
 * whose {0} takes a postfix, so one data set can serve several model variants. SetAnimation must
 * be called first: it stores the Animation and postfix and builds a CharacterIdleControl with the
 * formatted names, and the control's Idle and Walk hand clip playing to it. While idling, a
 * coroutine plays a random special idle on layer 1 every 7 to 10 seconds until Walk or Stop. Clips
 * from the list are removed from the Animation on destroy.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 动画数据
/// </summary>
[Serializable]
public class AnimationIdleData
{
    [SerializeField]
    private string idleAnimName;
    [SerializeField]
    private string walkAnimName;
    [SerializeField]
    private string[] speIdleAnims;

    /// <summary>
    /// 变量,后缀
    /// </summary>
    public string postfix = String.Empty;

    /// <summary>
    /// A null or empty name is returned as is, since string.Format cannot take a null format. For
    /// example, "idle{0}" with postfix "_b" gives "idle_b".
    /// </summary>
    public string IdleAnimName
    {
        get
        {
            if (string.IsNullOrEmpty(idleAnimName))
            {
                return idleAnimName;
            }
            return string.Format(idleAnimName, postfix);
        }
    }

    public string WalkAnimName
    {
        get
        {
            if (string.IsNullOrEmpty(walkAnimName))
            {
                return walkAnimName;
            }
            return string.Format(walkAnimName, postfix);
        }
    }

    /// <summary>
    /// Builds a new formatted array on each read; with no names it returns an empty array.
    /// </summary>
    public string[] SpeIdleAnims
    {
        get
        {
            List<string> list = new List<string>();

            if (speIdleAnims != null)
            {
                foreach (string sd in speIdleAnims)
                {
                    list.Add(string.Format(sd, postfix));
                }
            }

            return list.ToArray();
        }
    }

    public bool HasSpeIdle
    {
        get
        {
            return speIdleAnims.Length > 0;
        }
    }
    /// <summary>
    /// Returns an empty string when there are no special idle names.
    /// </summary>
    public string GetRandomSpeIdleAnimName()
    {
        if (speIdleAnims.Length > 0)
        {
            string animName = speIdleAnims[UnityEngine.Random.Range(0, speIdleAnims.Length)];
            return string.Format(animName, postfix);
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns -1 when there are none; PlaySpeIdleAnim ignores that index.
    /// </summary>
    public int GetRandomSpeIdleIndex()
    {
        if (speIdleAnims.Length > 0)
        {
            return UnityEngine.Random.Range(0, speIdleAnims.Length);
        }
        return -1;
    }
}

public class AnimationIdleControl : MonoBehaviour
{
    public AnimationIdleData animData;

    protected Animation mAnim;
    public AnimationClip[] clips;
    private Dictionary<string, AnimationClip> clipMaps = new Dictionary<string, AnimationClip>();
    /// <summary>
    /// The name map is built once on the first lookup, so clips added to the array afterwards are
    /// not found.
    /// </summary>
    private bool cached = false;

    public void SetAnimation(Animation anim, string postfix)
    {
        this.mAnim = anim;
        this.animData.postfix = postfix;
        CreateCharacterIdleControl();
    }

    protected AnimationClip GetClip(string animName)
    {
        CheckCaches();
        if (clipMaps.ContainsKey(animName))
        {
            return clipMaps[animName];
        }

        return null;
    }

    private void CheckCaches()
    {
        if (!cached)
        {
            cached = true;
            foreach (AnimationClip clip in clips)
            {
                clipMaps.TryAddValue(clip.name, clip);
            }
        }
    }

    /// <summary>
    /// When the Animation lacks the clip, it is looked up in the list by exact name and added under
    /// that name; a name found in neither place plays nothing. The layer is set before the
    /// crossfade.
    /// </summary>
    internal void TryPlayAnim(Animation anim, string animName, int layer = 0, float fadeLen = 0.25f)
    {
        if (string.IsNullOrEmpty(animName)) return;
        if (anim != null)
        {
            if (anim.GetClip(animName) == null)
            {
                AnimationClip clip = GetClip(animName);

                if (clip != null)
                {
                    anim.AddClip(clip, animName);
                }
            }

            if (anim.GetClip(animName) != null)
            {
                anim[animName].layer = layer;
                anim.CrossFade(animName, fadeLen);
            }
        }
    }

    public bool enableStandby = true;


    private Coroutine speIdleCoroutine;

    /// <summary>
    /// Names are formatted now, so a later postfix change needs a new call.
    /// </summary>
    protected virtual void CreateCharacterIdleControl()
    {
        actorIdleControl = new CharacterIdleControl();
        actorIdleControl.anim = this.mAnim;
        actorIdleControl.animControl = this;
        actorIdleControl.IdleName = animData.IdleAnimName;
        actorIdleControl.WalkName = animData.WalkAnimName;
        actorIdleControl.SpeIdleNames = animData.SpeIdleAnims;
    }

    public class CharacterIdleControl : ICharacter
    {
        public Animation anim;
        public AnimationIdleControl animControl;

        public string IdleName;
        public string WalkName;
        public string[] SpeIdleNames;

        /// <summary>
        /// Kept so StopSpeIdleAnim stops the special clip started last.
        /// </summary>
        private string currentSpeIdleName;

        public void Idle()
        {

        }

        /// <summary>
        /// A fade length of 0 switches to the idle clip at once.
        /// </summary>
        public void PlayIdle()
        {
            // 播放待机动作;
            if (!string.IsNullOrEmpty(IdleName))
            {
                animControl.TryPlayAnim(anim, IdleName, 0, 0f);
            }
        }

        public void Walk()
        {

        }

        public void PlayWalk()
        {
            // 播放行走动作;
            if (!string.IsNullOrEmpty(WalkName))
            {
                animControl.TryPlayAnim(anim, WalkName, 0, 0f);
            }
        }

        /// <summary>
        /// Out-of-range indices, including -1, are ignored.
        /// </summary>
        public void PlaySpeIdleAnim(int index)
        {
            // 播放特征动作;
            if (index >= 0 && index < SpeIdleNames.Length)
            {
                currentSpeIdleName = SpeIdleNames[index];
                animControl.TryPlayAnim(anim, currentSpeIdleName, layer: 1, fadeLen: 0.25f);
            }
        }

        public void StopSpeIdleAnim()
        {
            anim.Stop(currentSpeIdleName);
        }

        public void Stop()
        {
            StopSpeIdleAnim();
        }

        public void Work()
        {
        }
    }

    protected CharacterIdleControl actorIdleControl;

    protected IEnumerator SpeIdleCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(7f, 10f));
            this.PlaySpeIdleAnimation();
        }
    }

    /// <summary>
    /// The clip is stopped only when the loop was running.
    /// </summary>
    protected virtual void StopSpeIdle()
    {
        if (speIdleCoroutine != null)
        {
            this.StopCoroutine(speIdleCoroutine);
            speIdleCoroutine = null;

            if (actorIdleControl != null)
            {
                actorIdleControl.StopSpeIdleAnim();
            }
        }
    }

    /// <summary>
    /// Returns the chosen index so overrides can play the same index on other models.
    /// </summary>
    protected virtual int PlaySpeIdleAnimation()
    {
        if (actorIdleControl != null)
        {
            int index = animData.GetRandomSpeIdleIndex();
            actorIdleControl.PlaySpeIdleAnim(index);
            return index;
        }

        return -1;
    }

    /// <summary>
    /// A running loop is stopped before a new one starts, so repeated Idle calls keep a single
    /// loop.
    /// </summary>
    public void Idle()
    {
        PlayIdleAnimations();

        if (animData.HasSpeIdle)
        {
            //播放特征动作;
            if (speIdleCoroutine != null) this.StopCoroutine(speIdleCoroutine);
            this.speIdleCoroutine = this.StartCoroutine(this.SpeIdleCoroutine());
        }
    }

    protected virtual void PlayIdleAnimations()
    {
        if (actorIdleControl != null)
        {
            actorIdleControl.PlayIdle();
        }
    }

    protected virtual void PlayWalkAnimation()
    {
        if (actorIdleControl != null)
        {
            actorIdleControl.PlayWalk();
        }
    }

    /// <summary>
    /// With no walk name nothing happens, and a running special idle loop keeps going.
    /// </summary>
    public void Walk()
    {
        if (!string.IsNullOrEmpty(animData.WalkAnimName))
        {
            //停止特征动作;
            StopSpeIdle();

            PlayWalkAnimation();
        }
    }

    public void Stop()
    {
        // Unity's equality treats a destroyed component as null, so a destroyed control skips the
        // stop.
        if (this != null)
        {
            this.StopSpeIdle();
        }
    }

    public void Work()
    {
    }

    /// <summary>
    /// Removes each listed clip the Animation still holds, including ones added by TryPlayAnim.
    /// </summary>
    void OnDestroy()
    {
        //移除动画clip;
        if (mAnim != null)
        {
            foreach (AnimationClip clip in clips)
            {
                if (mAnim.GetClip(clip.name) != null)
                {
                    mAnim.RemoveClip(clip);
                }
            }
        }
    }
}

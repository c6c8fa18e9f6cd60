/*
 * Turns the actor to stone by setting the main texture of every material under its entity root to
 * stoneTexture, disabling its animations and hiding particles. Stop puts back the remembered
 * textures, re-enables the animations and shows particles again. Refresh rebuilds the material
 * list and reapplies the stone look whenever the actor's avatar changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoneCard : BaseTransformCard
{
    public Texture stoneTexture;
    private List<Material> mats = new List<Material>();
    private Dictionary<Material, Texture> defaultTexture = new Dictionary<Material, Texture>();
    private Animation[] anims;

    public override void Init(GameObject go, string userData)
    {
        base.Init(go, userData);
        
        // Refresh reruns on each avatar change, so newly worn materials are turned to stone too.
        observer.Add(mPlayer.AvatarChangedAction, Refresh);
    }

    public override void Refresh()
    {
        base.Refresh();

        mats.Clear();
        Renderer[] rs = mPlayer.EntityRoot.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in rs)
        {
            foreach (Material m in r.materials)
            {
                // A material's texture is recorded only the first time that material is seen, so a
                // later Refresh does not save the stone texture as its default.
                if (!defaultTexture.ContainsKey(m))
                {
                    Util.TryAddValue(defaultTexture, m, m.mainTexture);
                }
                mats.Add(m);
            }
        }

        // Saved textures for materials no longer under the entity root are dropped. A copy of the
        // keys is iterated because the dictionary is changed inside the loop.
        List<Material> tempKeys = new List<Material>();
        tempKeys.AddRange(defaultTexture.Keys);
        foreach (Material m in tempKeys)
        {
            if (!mats.Contains(m))
            {
                defaultTexture.Remove(m);
            }
        }

        anims = mPlayer.EntityRoot.GetComponentsInChildren<Animation>(true);
        Stone();
    }

    private void Stone()
    {
        foreach (Material m in mats)
        {
            m.mainTexture = stoneTexture;
        }
        foreach (Animation a in anims)
        {
            a.enabled = false;
        }
        mPlayer.HideParticle();
    }

    public override void Play()
    {
        base.Play();
        Stone();
        mPlayer.InStone = true;
    }

    public override void Stop()
    {
        base.Stop();
        foreach (Material m in mats)
        {
            Texture t = null;
            if (defaultTexture.TryGetValue(m, out t))
            {
                m.mainTexture = t;
            }
        }
        foreach (Animation a in anims)
        {
            a.enabled = true;
        }
        mPlayer.ShowParticle();
        mPlayer.InStone = false;
    }
}

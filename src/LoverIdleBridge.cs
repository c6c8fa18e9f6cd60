using UnityEngine;

/// <summary>
/// Plays the idle of a couple on its two bodies: the pair effect idleEffectId (which poses both and
/// plays between them) and, when the couple has one, the effect of its love token.
/// </summary>
public class LoverIdleBridge : MonoBehaviour
{
    public Player player1;
    public Player player2;

    /// <summary>
    /// The couple's idle effect.
    /// </summary>
    public int idleEffectId = 102;

    /// <summary>
    /// The love token's effect, 0 for none.
    /// </summary>
    public int loverTokenEffectId;

    private int mIdleIndex = EffectManager.InvalidIndex;
    private int mTokenIndex = EffectManager.InvalidIndex;

    /// <summary>
    /// Plays the idle effect and the token effect on the pair, in place of those playing; nothing
    /// plays until both bodies are set.
    /// </summary>
    public void Play()
    {
        StopEffect();
        if (player1 == null || player2 == null)
        {
            return;
        }
        mIdleIndex = SingletonMonoBehaviour<EffectManager>.instance.PlayEffect(idleEffectId, player1.gameObject, player2.gameObject);
        PlayLoverTokenEffect();
    }

    public void PlayLoverTokenEffect()
    {
        Stop(ref mTokenIndex);
        if (player1 == null || player2 == null || loverTokenEffectId <= 0)
        {
            return;
        }
        mTokenIndex = SingletonMonoBehaviour<EffectManager>.instance.PlayEffect(loverTokenEffectId, player1.gameObject, player2.gameObject);
    }

    public void StopEffect()
    {
        Stop(ref mIdleIndex);
        Stop(ref mTokenIndex);
    }

    private static void Stop(ref int index)
    {
        if (index != EffectManager.InvalidIndex && SingletonMonoBehaviour<EffectManager>.hasInstance())
        {
            SingletonMonoBehaviour<EffectManager>.instance.StopEffect(index);
        }
        index = EffectManager.InvalidIndex;
    }

    void OnDestroy()
    {
        StopEffect();
    }
}

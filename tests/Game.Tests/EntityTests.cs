using UnityEngine;
using Xunit;

public class EntityTests
{
    [Fact]
    public void AvatarIdleWalkAndStopReachItsAnimationController()
    {
        GameBoot.Start();
        Player player = EntityManager.instance.CreatePlayer(GenderPolicy.MALE);
        EngineStandIn.Run(0.5f);
        AvatarCharacterControl control = player.GetComponent<AvatarCharacterControl>();
        ActorAnimationController animation = player.actorAnimation;
        Assert.True(animation.IsPlaying(0));

        control.Walk();
        EngineStandIn.Run(0.5f);
        Assert.True(animation.IsPlaying(10));
        Assert.False(animation.IsPlaying(0));

        control.Idle();
        EngineStandIn.Run(0.5f);
        Assert.True(animation.IsPlaying(0));

        control.Stop();
        EngineStandIn.Run(0.5f);
        Assert.False(animation.IsPlaying(0));
        Assert.False(animation.IsPlaying(10));
    }

    [Fact]
    public void StoneCardTakesOverTheActorAndGivesItBack()
    {
        GameBoot.Start();
        Player player = EntityManager.instance.CreatePlayer(GenderPolicy.FEMALE);
        EngineStandIn.Run(0.5f);
        StoneCard card = new GameObject("StoneCard").AddComponent<StoneCard>();
        card.stoneTexture = new Texture2D(4, 4);

        card.Init(player.gameObject, string.Empty);
        card.Play();
        Assert.True(player.InStone);
        Assert.All(player.EntityRoot.GetComponentsInChildren<Animation>(true), a => Assert.False(a.enabled));

        Object.Destroy(card.gameObject);
        EngineStandIn.Run(0.1f);
        Assert.False(player.InStone);
        Assert.All(player.EntityRoot.GetComponentsInChildren<Animation>(true), a => Assert.True(a.enabled));
    }
}

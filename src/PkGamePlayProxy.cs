/*
 * Tracks PK match values from score events. Start subscribes to GamePlayManager's ScoreChange and
 * OnDestroy unsubscribes. Each event moves health and adds mana and special power, and Update
 * pushes the values to view while dataChanged is set.
 */
using System;
using SDO;
using UnityEngine;
using Random = UnityEngine.Random;

public class PKGamePlayProxy : BaseProxy<IPKGamePlayProxy>
{
    public static int sp1Skill1 = 1;
    public static int sp1Skill2 = 2;
    public static int sp2Skill1 = 3;
    public static int sp2Skill2 = 4;
    int MaxHealth = 9999;
    float sp;
    float blueMana;
    float redMana;
    int redHealth;
    int blueHeath;
    int neutralHealth;
    bool dataChanged = true;
    // Use this for initialization
    void Start()
    {
        SingletonMonoBehaviour<GamePlayManager>.instance.ScoreChange += ScoreChangeHandler;
        neutralHealth = MaxHealth;
    }

    void ScoreChangeHandler(int score)
    {
        // Each point scored moves from neutral to red health. Mana and sp grow 0.03 per event
        // whatever the score, so sp reaches 1 after about 34 events.
        redHealth += score;
        neutralHealth -= score;
        redMana += 0.03f;
        sp += 0.03f;
        if (sp >= 1) {
            view.ShowSpTip(true);
        } else {
            view.ShowSpTip(false);
        }
        dataChanged = true;
    }

    public void UseSp()
    {
        // At 2 or more the stronger effect plays, and at 1 or more the other one. Below 1 nothing
        // plays, but sp is still reset to 0.
        if (sp >= 2)
            SingletonMonoBehaviour<EffectManager>.instance.PlayEffect(2, null, null, 0, "Gcard.level = 10", null);
        else if (sp >= 1)
            SingletonMonoBehaviour<EffectManager>.instance.PlayEffect(1, null, null, 0, "Gcard.level = 20", null);

        sp = 0;
        view.SetSp(sp);

    }

    void OnDestroy()
    {
        SingletonMonoBehaviour<GamePlayManager>.instance.ScoreChange -= ScoreChangeHandler;
    }

    // Update is called once per frame
    void Update()
    {
       
        if (dataChanged)
        {
            view.SetHeath(redHealth, blueHeath, neutralHealth, MaxHealth);
            view.SetMana(redMana, blueMana);
            view.SetSp(sp);
        }
    }
}

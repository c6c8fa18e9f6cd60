using System.Collections.Generic;

/// <summary>
/// Messenger bottles waiting to be shown to the player, one after another, by what is to be done
/// with them. Begin shows the first one waiting for that operation in its panel (a mood bottle or
/// a bottle asking for a friend, to reply to); the next Begin shows the next.
/// </summary>
public class ShowBottleQueue
{
    public enum OperateType
    {
        Reply = 0,
    }

    readonly Dictionary<OperateType, Queue<TBBottleInfo>> m_Queues = new Dictionary<OperateType, Queue<TBBottleInfo>>();

    public void Add(OperateType type, TBBottleInfo bottle)
    {
        Queue<TBBottleInfo> queue;
        if (!m_Queues.TryGetValue(type, out queue))
        {
            queue = new Queue<TBBottleInfo>();
            m_Queues.Add(type, queue);
        }
        queue.Enqueue(bottle);
    }

    public void Begin(OperateType type)
    {
        Queue<TBBottleInfo> queue;
        if (!m_Queues.TryGetValue(type, out queue) || queue.Count == 0)
        {
            return;
        }
        TBBottleInfo bottle = queue.Dequeue();
        string path = bottle.bottleType == TBBottleInfo.BottleType.Relation ? UIPath.ReplyRelationBottle : UIPath.ReplyMoodBottle;
        SingletonBehaviour<UIManager>.instance.AddPanelAsync<TBBottleInfo>(path, new UIData<TBBottleInfo>(bottle));
    }
}

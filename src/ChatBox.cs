using UnityEngine;

/// <summary>
/// The box of one chat line in a chat list; it keeps the chat it shows.
/// </summary>
public class ChatBox : MonoBehaviour
{
    public ChatVO chat;
}

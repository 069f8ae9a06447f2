/*
 * Holds one public MessageSender field and defines no behavior.
 */
using UnityEngine;

public class GameChooseMessageSender : MonoBehaviour
{
    public MessageSender mMessageSender;
}

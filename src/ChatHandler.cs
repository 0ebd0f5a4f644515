/// <summary>
/// The game's side of the chat: the user name, the private room of the current match and whether
/// the chat window shows. Made on first use.
/// </summary>
public class ChatHandler
{
    private static ChatHandler s_Instance;

    string m_UserName;
    string m_PrivateRoomName;
    bool m_IsChatWindowVisible = false;

    public static ChatHandler GetInstance
    {
        get
        {
            if(s_Instance == null)
            {
                s_Instance = new ChatHandler();
            }
            return s_Instance;
        }
    }

    public void ResetUserName(string userName)
    {
        m_UserName = userName;
    }

    public void SignalChatWindowVisible()
    {
        m_IsChatWindowVisible = true;
    }

    public void SignalChatWindowHidden()
    {
        m_IsChatWindowVisible = false;
    }

    public void JoinPrivateChatRoom(string roomName)
    {
        m_PrivateRoomName = roomName;
    }

    public void LeavePrivateChatRoom()
    {
        m_PrivateRoomName = null;
    }
}

/// <summary>A friend, at the level he has reached.</summary>
public class FriendData
{
    public int m_totalLevel;
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stands in for the sign-in service, which is not rebuilt: it starts signed out with no friends.
/// Whoever stands in for a sign-in sets IsFullLogin, the player's photo and the friends.
/// </summary>
public class LoginManager
{
    public static LoginManager Instance = new LoginManager();
    public bool IsFullLogin;
    public Texture2D m_headPhoto;
    public List<FriendData> m_kiiFriends = new List<FriendData>();

    public void GetMySelfHeadPhoto(Action<Texture2D> callback)
    {
        callback(m_headPhoto);
    }
}

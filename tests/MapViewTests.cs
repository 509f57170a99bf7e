/*
 * Checks the 3D map's display through MapHost's status text and scene objects. The cases are the
 * head icon and friend lists, the help particle on the furthest stage, and hiding and showing the
 * map. The last test also covers stage highlights and a raycast from the map camera.
 */
using System;
using UnityEngine;
using Xunit;

public class MapViewTests
{
    [Fact]
    public void HeadIconsShowPhotoAndOneFriendListPerStage()
    {
        // Without friends the head uses the default icon and the list is empty; with friends at
        // stages 3,3,5,0,31 the list is expected as 3:2 and 5:1, with no entry for 0 or 31.
        Assert.EndsWith(" icon=MapPoint_UserIcon friends=", MapHost.Open("total=30", "available=5", "head=5"));
        Assert.EndsWith(" icon=SelfPhoto friends=3:2,5:1", MapHost.Open("total=30", "available=5", "head=5", "friends=3,3,5,0,31"));
        // Tapping friend list 3 opens it and a second tap closes it; a refresh leaves it closed.
        Assert.EndsWith(" friends=3:2open,5:1", MapHost.Act("friend=3"));
        Assert.EndsWith(" friends=3:2,5:1", MapHost.Act("friend=3"));
        Assert.EndsWith(" friends=3:2,5:1", MapHost.Act("refresh"));
    }

    [Fact]
    public void HelpEffectPlaysOnFurthestStageWhileStageInfoIsClosed()
    {
        // The help effect sits on stage 5, the furthest available, turns off while a stage window
        // is open, and comes back when UIStageInfo closes.
        Assert.Contains(" help=5 ", MapHost.Open("total=30", "available=5", "head=5"));
        GameObject help = MapController.Instance.m_helpParticle;
        Assert.True(help.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(help.transform.Find("REF_064").gameObject.activeSelf);
        Assert.Contains(" help=off ", MapHost.Act("tap=3"));
        Assert.Contains(" help=5 ", MapHost.Act("close=UIStageInfo"));

        MapHost.Open("total=30", "available=9", "head=9");
        Assert.Equal(-0.6f, MapController.Instance.m_helpParticle.transform.localPosition.z);
        // Stage 90 lies outside the map camera's view.
        MapHost.Open("total=99", "available=90", "head=90");
        Assert.False(MapController.Instance.m_helpParticle.transform.Find("REF_064").gameObject.activeSelf);
    }

    [Fact]
    public void HideShowRefreshHighlightAndCameraHits()
    {
        MapHost.Open("total=30", "available=5", "head=5");
        MapController map = MapController.Instance;
        // Hiding leaves only UIMainMenu and turns off the help effect, yet the object named Camera
        // stays enabled; showing brings UIMapHeart back.
        Assert.Contains(" windows=UIMainMenu stage=0 headPos=5 help=off ", MapHost.Act("hide"));
        Assert.False(map.IsMapShown());
        Assert.True(GameObject.Find("Camera").GetComponent<Camera>().enabled);
        Assert.Contains(" windows=UIMapHeart,UIMainMenu ", MapHost.Act("show"));
        Assert.True(map.IsMapShown());

        // Refresh picks up progress changed in GlobalVars without reopening, so head and the
        // tappable range follow the new value of 7.
        GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 7;
        Assert.StartsWith("state=free head=7 shown=1-20 tappable=1-7 ", MapHost.Act("refresh"));

        map.SetStageHighLight("Stage4", true);
        Assert.True(MapHost.Stage(4).Find("HighLight").gameObject.activeSelf);
        map.SetStageHighLight("Stage4", false);
        Assert.False(MapHost.Stage(4).Find("HighLight").gameObject.activeSelf);
        // With no number after Stage the call is expected to throw FormatException.
        Assert.Throws<FormatException>(() => map.SetStageHighLight("Stage", true));

        // Projects stage 3's world position through the map camera and casts back from that screen
        // point; since the ray runs along +z in this engine, exactly one collider, stage 3's, is
        // expected to be hit.
        Camera camera = GameObject.Find("camera3DAnchor").transform.GetChild(0).GetComponent<Camera>();
        RaycastHit[] hits = map.GetCameraAllHit(camera.WorldToScreenPoint(MapHost.Stage(3).position));
        Assert.Equal("Stage3", Assert.Single(hits).collider.name);
    }
}

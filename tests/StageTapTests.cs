/*
 * Taps stages through MapHost and checks which windows open and which stage they are for. The
 * cases are stage info with the friend window, nothing on locked stages or while busy or masked,
 * the no-hearts and unlock windows, and the 2D UIMap.
 */
using Xunit;

public class StageTapTests
{
    [Fact]
    public void TapOpensStageWindowsAndMovesCamera()
    {
        MapHost.Open("total=30", "available=5", "head=5");
        // Tapping stage 3 opens its windows, hands stage 3 to UIFriendStageInfo and moves the
        // camera to stage 3's z.
        Assert.StartsWith("state=free head=5 shown=1-20 tappable=1-5 windows=UIStageInfo,UIMapHeart,UIMainMenu,UIFriendStageInfo stage=3 ", MapHost.Act("tap=3"));
        Assert.Equal(3, UIWindowManager.Singleton.GetUIWindow<UIFriendStageInfo>().mCurrentStage);
        Assert.Equal(MapHost.Stage(3).localPosition.z, MapController.Instance.GetCameraPositionZ());
    }

    [Fact]
    public void TapsAreIgnoredOnLockedStagesWhileBusyOrMasked()
    {
        MapHost.Open("total=30", "available=5", "head=5");
        // Stage 6 lies beyond available=5; the cameraMove state and UIMask.Block each also make a
        // tap on an open stage open nothing.
        Assert.Contains("windows=UIMapHeart,UIMainMenu stage=0 ", MapHost.Act("tap=6"));
        MapController.Instance.CurState = MapState.cameraMove;
        Assert.Contains("windows=UIMapHeart,UIMainMenu stage=0 ", MapHost.Act("tap=3"));
        MapController.Instance.CurState = MapState.free;
        UIMask.Block = true;
        Assert.Contains("windows=UIMapHeart,UIMainMenu stage=0 ", MapHost.Act("tap=3"));
    }

    [Fact]
    public void NoHeartsOpensNoMoreHeartsThenStageInfoOnClose()
    {
        MapHost.Open("total=30", "available=5", "head=5", "hearts=0");
        // With no hearts the tap opens UINoMoreHearts first, and closing it opens UIStageInfo,
        // without UIFriendStageInfo.
        Assert.Contains("windows=UIMapHeart,UIMainMenu,UINoMoreHearts stage=3 ", MapHost.Act("tap=3"));
        Assert.Contains("windows=UIStageInfo,UIMapHeart,UIMainMenu stage=3 ", MapHost.Act("close=UINoMoreHearts"));
    }

    [Fact]
    public void StoryStageBeyondUnlockedCountOpensUnlockWindow()
    {
        MapHost.Open("total=30", "available=10", "head=10");
        // With 10 available, stage 4 is expected to need unlocking and puts 4 in m_unlockData;
        // opening with unlocked=4 lets stage 4 open normally.
        Assert.Contains("windows=UIMapHeart,UIMainMenu,UIUnlockStage stage=4 ", MapHost.Act("tap=4"));
        Assert.Equal(4, GlobalVars.m_unlockData.m_stageNum);
        // Stage 9 is a story stage that is fully open.
        Assert.Contains("windows=UIStageInfo,", MapHost.Act("tap=9"));

        MapHost.Open("total=30", "available=10", "head=10", "unlocked=4");
        Assert.Contains("windows=UIStageInfo,", MapHost.Act("tap=4"));
    }

    [Fact]
    public void UIMapOpensAndAnswersTaps()
    {
        // map=2d adds UIMap, and SetBlockInput(true) on it makes a tap open no stage.
        Assert.StartsWith("state=free head=5 shown=1-20 tappable=1-5 windows=UIMapHeart,UIMainMenu,UIMap ", MapHost.Open("map=2d", "total=30", "available=5", "head=5"));
        Assert.Contains("windows=UIStageInfo,UIMapHeart,UIMainMenu,UIFriendStageInfo,UIMap stage=3 ", MapHost.Act("tap=3"));

        MapHost.Open("map=2d", "total=30", "available=5", "head=5");
        UIWindowManager.Singleton.GetUIWindow<UIMap>().SetBlockInput(true);
        Assert.Contains(" stage=0 ", MapHost.Act("tap=3"));
    }
}

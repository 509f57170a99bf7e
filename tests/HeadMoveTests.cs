/*
 * Opens the map through MapHost with set progress and checks the status text it returns, the save
 * file and scene objects. The cases are the head icon moving to a new stage, a tutorial tap, a
 * sweep after winning a key stage, and the map data's key-stage and limit rules. The tests also
 * write static GlobalVars and MapController fields directly, so they rely on running one at a
 * time.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class HeadMoveTests
{
    [Fact]
    public void HeadGlidesToNewStageSavesItAndOpensItsWindows()
    {
        // With head=5 and available=6 the head is expected to end on stage 6 once the map opens:
        // the status shows head=6 and stage 6's windows, and the next lines check that 6 was saved
        // to SaveData.json and that stage 6's opened effect plays.
        Assert.StartsWith("state=free head=6 shown=1-20 tappable=1-6 windows=UIStageInfo,UIMapHeart,UIMainMenu,UIFriendStageInfo stage=6 headPos=6 ",
            MapHost.Open("total=30", "available=6", "head=5"));
        Assert.Contains("\"HeadStagePos\":6", File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveData.json")));
        Assert.True(MapHost.Stage(6).Find("LevelOpenedEffect").GetComponent<ParticleSystem>().isPlaying);

        // Unlocks stage 7 by hand and forces the headMove state, so after half a second of frames
        // the camera's z is expected to have moved into 61..69.
        GlobalVars.AvailabeStageCount = 7;
        MapController.Instance.OpenNewButton(7);
        MapController.m_headNeedMove = true;
        MapController.Instance.CurState = MapState.headMove;
        MapHost.Act("wait=0.5");
        Assert.InRange(MapController.Instance.GetCameraPositionZ(), 61, 69);
    }

    [Fact]
    public void ReachingStage2ShowsTutorialThatGrantsOneTap()
    {
        // Reaching stage 2 from head 1 opens the tutorial window instead of stage info (stage=0)
        // and lights stage 2; a tap on stage 1 meanwhile is expected to open nothing.
        Assert.Contains("windows=UIMapHeart,UIMainMenu,UIFTUE stage=0 headPos=2 ", MapHost.Open("total=30", "available=2", "head=1"));
        Assert.True(MapHost.Stage(2).Find("HighLight").gameObject.activeSelf);
        Assert.Contains(" stage=0 ", MapHost.Act("tap=1"));

        // After the tutorial step stage 2's windows open, its highlight goes off and InMapFTUE
        // clears, so a later tap on stage 1 opens stage 1 normally.
        Assert.Contains("windows=UIStageInfo,UIMapHeart,UIMainMenu,UIFriendStageInfo stage=2 ", MapHost.Act("tutorial"));
        Assert.False(MapHost.Stage(2).Find("HighLight").gameObject.activeSelf);
        Assert.False(GlobalVars.InMapFTUE);
        Assert.Contains(" stage=1 ", MapHost.Act("tap=1"));
    }

    [Fact]
    public void WinningKeyStageSweepsToNextKeyStageThenHeadMovesOn()
    {
        // won=20 with head 20 starts the map animation: the state is animation, stages up to 40
        // are shown, and the camera is expected to rest on stage 20 once UIMapAnim has played its
        // middle and finished.
        Assert.StartsWith("state=animation head=20 shown=1-40 tappable=1-20 windows=UIMapHeart,UIMainMenu,UIMapAnim ",
            MapHost.Open("total=50", "available=21", "head=20", "won=20"));
        Assert.True(UIMapAnim.Instance.m_playedMid && UIMapAnim.Instance.m_finished);
        Assert.Equal(MapHost.Stage(20).localPosition.z, MapController.Instance.GetCameraPositionZ());

        Assert.StartsWith("state=free head=21 shown=1-40 tappable=1-21 windows=UIStageInfo,UIMapHeart,UIMainMenu,UIFriendStageInfo stage=21 ",
            MapHost.Act("close=UIMapAnim"));

        // By contrast won=19 gives no animation state: the head goes straight on to 20 and only
        // stages 1-20 are shown.
        Assert.StartsWith("state=free head=20 shown=1-20 tappable=1-20 windows=UIStageInfo,UIMapHeart,UIMainMenu,UIFriendStageInfo stage=20 ",
            MapHost.Open("total=50", "available=20", "head=19", "won=19"));
    }

    [Fact]
    public void KeyStageAndLimitLevelFollowTheMapData()
    {
        // isKeyStage reads GlobalVars.CurStageNum, expected to give 1 for 40 and -1 for 21;
        // getLimitLevel is expected to give 20 with 20 stages available and the total of 50 with
        // 41.
        MapDatas datas = DataManager.Instance.m_mapDatas;
        GlobalVars.CurStageNum = 40;
        Assert.Equal(1, datas.isKeyStage());
        GlobalVars.CurStageNum = 21;
        Assert.Equal(-1, datas.isKeyStage());

        GlobalVars.TotalStageCount = 50;
        GlobalVars.AvailabeStageCount = 20;
        Assert.Equal(20, datas.getLimitLevel());
        GlobalVars.AvailabeStageCount = 41;
        Assert.Equal(50, datas.getLimitLevel());
    }
}

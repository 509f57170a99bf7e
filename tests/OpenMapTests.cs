/*
 * Opens the 3D map and checks its stars and total star count, and how the loaded progress is
 * limited and purchases read from PlayerPrefs.
 */
using UnityEngine;
using Xunit;

// The map's state is static, as in the game: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OpenMapTests
{
    [Fact]
    public void Opens3DMapWithStarsHeadAndWindows()
    {
        string status = MapHost.Open("total=30", "available=5", "head=5", "stars=3,2,1,3");

        // Stars 3,2,1,3 for stages 1-4 sum to 9, and stage 3 with one star shows Star1 but not
        // Star2.
        Assert.StartsWith("state=free head=5 shown=1-20 tappable=1-5 windows=UIMapHeart,UIMainMenu ", status);
        Assert.Equal(9, GlobalVars.StarInTotal);
        Assert.True(UIToolkits.FindChild(MapHost.Stage(3), "Star1").gameObject.activeSelf);
        Assert.False(UIToolkits.FindChild(MapHost.Stage(3), "Star2").gameObject.activeSelf);
    }

    [Fact]
    public void LoadDataClampsProgressAndReadsPurchasesFromPrefs()
    {
        PlayerPrefs.SetString("PurchasedItemArray", "2,1");
        // Head and available of 99 are cut to the total of 30, while 0 is raised to 1; without a
        // saved PurchasedItemArray the array is expected as two zeros.
        Assert.Contains("head=30 shown=1-30 tappable=1-30 ", MapHost.Open("total=30", "available=99", "head=99"));
        Assert.Equal(new[] { 2, 1 }, GlobalVars.PurchasedItemArray);

        PlayerPrefs.DeleteAll();
        Assert.Contains("head=1 shown=1-20 tappable=1 ", MapHost.Open("total=30", "available=0", "head=0"));
        Assert.Equal(new[] { 0, 0 }, GlobalVars.PurchasedItemArray);
    }
}
